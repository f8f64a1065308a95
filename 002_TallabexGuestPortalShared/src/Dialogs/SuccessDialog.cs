/*
 * Shows a message box as a Dialog whose body is a success banner Alert, faded in over 500 ms, with
 * the message text inside it. BuildDialogActions builds the footer, which offers up to two
 * buttons. Each button appears only when its text is non-blank and is wired to the base class's
 * cancel or yes handler.
 */
namespace Tallabex.GuestPortal.Shared.Dialogs;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using global::Tallabex.AspNetCore.WebAssembly.Animation;
using global::Tallabex.AspNetCore.Components.Alerts;
using global::Tallabex.AspNetCore.WebAssembly.Theming.Components;

public class SuccessDialog : MessageBox
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<Dialog>(0);
        __builder.AddAttribute(1, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<global::Tallabex.AspNetCore.WebAssembly.Animation.Animation>(2);
            content.AddAttribute(3, "Effect", (AnimationEffect)Effect.FadeIn);
            content.AddAttribute(4, "Speed", TimeSpan.FromMilliseconds(500));
            content.AddAttribute(5, "ChildContent", (RenderFragment)(animated =>
            {
                animated.OpenComponent<Alert>(6);
                animated.AddAttribute(7, "Banner", true);
                animated.AddAttribute(8, "Type", (AlertType?)AlertType.Success);
                animated.AddAttribute(9, "ChildContent", (RenderFragment)(alert =>
                {
                    // Both forms of the message are added, markup first, so whichever one the
                    // caller set is shown, and both show when both are set.
                    alert.AddContent(10, MarkupMessage);
                    alert.AddContent(11, Message);
                }));
                animated.CloseComponent();
            }));
            content.CloseComponent();
        }));
        __builder.AddAttribute(12, "DialogActions", (RenderFragment)BuildDialogActions);
        __builder.CloseComponent();
    }

    private void BuildDialogActions(RenderTreeBuilder actions)
    {
        actions.OpenElement(13, "div");
        actions.AddAttribute(14, "class", "flex justify-between flex-wrap gap-6 items-center");

        // Blank or whitespace-only text leaves the button out; when both texts are blank, the
        // footer is an empty div.
        if (!string.IsNullOrWhiteSpace(CancelText))
        {
            actions.OpenElement(15, "button");
            actions.AddAttribute(16, "type", "button");
            actions.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancelClicked));
            // Both buttons are full width below md. The order classes place cancel below the
            // confirm button on narrow screens and to its left from md up.
            actions.AddAttribute(18, "class", "btn-action w-full order-2 md:order-1 md:w-auto");
            actions.AddContent(19, CancelText);
            actions.CloseElement();
        }

        if (!string.IsNullOrWhiteSpace(YesText))
        {
            actions.OpenElement(20, "button");
            actions.AddAttribute(21, "type", "button");
            actions.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnYesClicked));
            actions.AddAttribute(23, "class", "btn btn-secondary order-1 md:order-2 btn-md w-full md:w-auto lg:ml-auto");
            actions.AddContent(24, YesText);
            actions.CloseElement();
        }

        actions.CloseElement();
    }
}
