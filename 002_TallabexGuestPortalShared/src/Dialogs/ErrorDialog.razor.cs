/*
 * Shows a modal error message: an error-coloured warning icon animated with a rubber-band effect,
 * the cascaded dialog's Title faded in beneath it, and one Confirm button. The render tree is
 * written by hand, and the Dialog component receives the body and the action row as two separate
 * fragments. Pressing Confirm closes the cascaded dialog instance without passing a result.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Tallabex.AspNetCore.WebAssembly.Animation;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.AspNetCore.WebAssembly.Theming.Navigation;

namespace Tallabex.GuestPortal.Shared.Dialogs;

public class ErrorDialog : BaseView
{
    /// <summary>
    /// Supplied by the enclosing dialog host. Its Title becomes the heading in the body, and its
    /// CloseAsync runs when Confirm is pressed.
    /// </summary>
    [CascadingParameter]
    private DialogInstance Dialog { get; set; }

    [Inject]
    private IMenuManager MenuManager { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Dialog>(0);
        builder.AddAttribute(1, "Class", "flex items-center justify-center flex-col");
        // An empty fragment goes to the title slot, because the title text is rendered inside the
        // body under the icon.
        builder.AddAttribute(2, "TitleContent", (RenderFragment)(_ => { }));
        builder.AddAttribute(3, "ChildContent", new RenderFragment(RenderDialogContent));
        // Sequence 23 continues after the numbers used in RenderDialogContent (4–22), so the
        // numbers keep increasing across the component.
        builder.AddAttribute(23, "DialogActions", new RenderFragment(RenderDialogActions));
        builder.CloseComponent();
    }

    private void RenderDialogContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "py-8 w-full h-full flex justify-center items-center flex-col");

        builder.OpenComponent<Animation>(6);
        builder.AddAttribute(7, "Effect", Effect.RubberBand);
        builder.AddAttribute(8, "Speed", TimeSpan.FromMilliseconds(500));
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(icon =>
        {
            icon.OpenComponent<Icon>(10);
            icon.AddAttribute(11, "Path", "fa-solid fa-triangle-exclamation");
            icon.AddAttribute(12, "Style", "font-size: 12em");
            icon.AddAttribute(13, "Color", "error");
            icon.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<Animation>(15);
        builder.AddAttribute(16, "Effect", Effect.FadeIn);
        // The 300 ms delay makes the title fade in after the icon's rubber-band effect has
        // started.
        builder.AddAttribute(17, "Delay", TimeSpan.FromMilliseconds(300));
        builder.AddAttribute(18, "Speed", TimeSpan.FromMilliseconds(500));
        builder.AddAttribute(19, "ChildContent", (RenderFragment)(title =>
        {
            title.OpenElement(20, "h4");
            title.AddAttribute(21, "class", "text-center mt-4");
            title.AddContent(22, Dialog.Title);
            title.CloseElement();
        }));
        builder.CloseComponent();

        builder.CloseElement();
    }

    private void RenderDialogActions(RenderTreeBuilder builder)
    {
        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "flex justify-center flex-wrap p-4 gap-4");
        builder.OpenElement(26, "button");
        builder.AddAttribute(27, "class", "btn btn-md btn-secondary w-full md:w-fit");
        // No result is passed to CloseAsync. Confirm only dismisses the dialog.
        builder.AddAttribute(28, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Dialog.CloseAsync()));
        builder.AddContent(29, "Confirm");
        builder.CloseElement();
        builder.CloseElement();
    }
}
