/*
 * Shows a message inside a Dialog component: the body holds MarkupMessage and then Message, and
 * the actions slot holds up to two buttons. Each button appears only when its caption is
 * non-blank, and clicks go to the inherited OnCancelClicked or OnYesClicked handlers.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;

namespace Tallabex.GuestPortal.Shared.Dialogs;

public class MessageDialog : MessageBox
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Dialog>(0);
        // Both messages are added as content in a fixed order, with a literal whitespace run
        // between them.
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(content =>
        {
            content.AddContent(2, MarkupMessage);
            content.AddMarkupContent(3, "\r\n        ");
            content.AddContent(4, Message);
        }));
        // The method group becomes a RenderFragment, so the buttons are built only when Dialog
        // renders this slot.
        builder.AddAttribute(5, "DialogActions", (RenderFragment)BuildDialogActions);
        builder.CloseComponent();
    }

    private void BuildDialogActions(RenderTreeBuilder actions)
    {
        actions.OpenElement(6, "div");
        actions.AddAttribute(7, "class", "flex justify-between flex-wrap gap-6 items-center");

        // A null or whitespace-only CancelText drops this button. If YesText is blank too, only
        // the empty div remains.
        if (!string.IsNullOrWhiteSpace(CancelText))
        {
            actions.OpenElement(8, "button");
            actions.AddAttribute(9, "type", "button");
            actions.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancelClicked));
            // The order classes place cancel below yes on narrow screens and before it from the md
            // breakpoint up.
            actions.AddAttribute(11, "class", "btn-action w-full order-2 max-md:mx-auto md:order-1 md:w-auto");
            actions.AddContent(12, CancelText);
            actions.CloseElement();
        }

        if (!string.IsNullOrWhiteSpace(YesText))
        {
            actions.OpenElement(13, "button");
            actions.AddAttribute(14, "type", "button");
            actions.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnYesClicked));
            actions.AddAttribute(16, "class", "btn btn-secondary order-1 md:order-2 btn-md w-full md:ml-auto md:w-auto");
            actions.AddContent(17, YesText);
            actions.CloseElement();
        }

        actions.CloseElement();
    }
}
