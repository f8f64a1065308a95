/*
 * Shows an external page inside a dialog. An iframe pointed at Source fills a wrapper that is 80%
 * of the viewport height. Below it is one Close button that uses the base dialog's Close.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;

namespace Tallabex.GuestPortal.Shared.Dialogs;

public class IFrameDialog : BaseDialogView
{
    [Parameter]
    public string Source { get; set; }

    protected override void OnInitialized()
    {
        base.OnInitialized();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Dialog>(0);
        builder.AddAttribute(1, "ChildContent", new RenderFragment(RenderDialogContent));
        builder.AddAttribute(10, "DialogActions", new RenderFragment(RenderDialogActions));
        builder.CloseComponent();
    }

    private void RenderDialogContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(2, "div");
        // The fixed viewport height on the wrapper gives the iframe's 100% height something to
        // resolve against.
        builder.AddAttribute(3, "class", "h-[80vh]");
        builder.OpenElement(4, "iframe");
        // Source is passed through unchanged as the iframe's src.
        builder.AddAttribute(5, "src", Source);
        builder.AddAttribute(6, "frameborder", "0");
        builder.AddAttribute(7, "style", "overflow:hidden;height:100%;width:100%");
        builder.AddAttribute(8, "height", "100%");
        builder.AddAttribute(9, "width", "100%");
        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderDialogActions(RenderTreeBuilder builder)
    {
        builder.OpenElement(11, "button");
        builder.AddAttribute(12, "type", "button");
        // Close comes from BaseDialogView and dismisses the dialog.
        builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
        builder.AddAttribute(14, "class", "btn-action w-fit ml-auto");
        builder.AddContent(15, "Close");
        builder.CloseElement();
    }
}
