/*
 * Renders a modal with its own title bar, scrolling body and optional footer in place of the
 * header the dialog host would draw. OnInitialized saves the caller's NoHeader option, then forces
 * the host's NoHeader to true. The host header is therefore always hidden, and this component uses
 * the saved value to decide whether to draw its own header. The header and body sit inside a fixed
 * cascading flag named IsNested, while the DialogActions footer is placed after it, outside that
 * cascade.
 */
#nullable enable
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Tallabex.AspNetCore.WebAssembly.Helpers;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;

namespace Tallabex.GuestPortal.Shared.Dialogs;

public class ModalDialog : Dialog
{
    /// <summary>
    /// The caller's original NoHeader option, captured before it is overwritten; null and false
    /// both mean the header is drawn.
    /// </summary>
    private bool? noHeader = null;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        if (IsInline)
            return;

        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "flex flex-col h-full w-full");

        __builder.OpenComponent<CascadingValue<bool>>(2);
        __builder.AddAttribute(3, "Value", true);
        // IsFixed makes descendants receive the value once with no change tracking, which suits a
        // constant true.
        __builder.AddAttribute(4, "IsFixed", true);
        __builder.AddAttribute(5, "Name", "IsNested");
        __builder.AddAttribute(6, "ChildContent", (RenderFragment)(nested =>
        {
            if (noHeader is not true)
            {
                nested.OpenElement(7, "div");
                nested.AddAttribute(8, "class", "px-4 lg:px-8 pt-6 mb-6");

                nested.OpenElement(9, "div");
                nested.AddAttribute(10, "class", "flex justify-between items-center");

                nested.OpenElement(11, "h2");
                nested.AddAttribute(12, "class", "text-2xl lg:text-h2");
                nested.AddContent(13, DialogInstance.Title);
                nested.CloseElement();

                nested.OpenElement(14, "button");
                nested.AddAttribute(15, "type", "button");
                // The close icon cancels the dialog instance rather than closing it with a result.
                nested.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
                nested.AddMarkupContent(17, "<i class=\"fas fa-times cursor-pointer text-3xl hover:opacity-50 transition\"></i>");
                nested.CloseElement();

                nested.CloseElement();

                nested.AddMarkupContent(18, "<hr class=\"mt-5 mb-2 bg-surface-text/70\">");
                nested.CloseElement();
            }

            nested.OpenElement(19, "div");
            nested.AddAttribute(20, "class", ClassNames);
            nested.AddAttribute(21, "style", StyleNames);
            nested.AddContent(22, ChildContent);
            nested.CloseElement();
        }));
        __builder.CloseComponent();

        if (DialogActions is not null)
        {
            __builder.OpenElement(23, "div");
            __builder.AddAttribute(24, "class", "border-t border-lines-default grid px-4 lg:px-8 py-6");
            __builder.AddContent(25, DialogActions);
            __builder.CloseElement();
        }

        __builder.CloseElement();
    }

    protected override void BuildClasses(ClassBuilder builder)
    {
        // From the md breakpoint up, this caps the body at the viewport height minus 245px so it
        // scrolls; the underscores stand for spaces inside the Tailwind arbitrary value.
        builder.Add("px-4 pb-8 lg:mx-4 flex-1 overflow-y-auto tiny-scroll md:max-h-[calc(100vh_-_245px)]");
            
        base.BuildClasses(builder);
    }


    protected override void OnInitialized()
    {
        // Order matters here: the option must be read before SetOptions replaces it, or the saved
        // value would always be true and the custom header would never appear.
        noHeader = DialogInstance.Options.NoHeader;
        DialogInstance.SetOptions(DialogInstance.Options with { NoHeader = true });

        base.OnInitialized();
    }

    private async Task Close()
    {
        await DialogInstance.CancelAsync();
    }

}
