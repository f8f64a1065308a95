/*
 * Renders a block's HTML body as raw markup, not text-encoded, in a div whose classes depend on
 * whether it sits inside a ColumnBlock.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Tallabex.Cms.Blocks;

namespace Tallabex.GuestPortal.Shared.ContentManagement.Blocks;

public sealed class HtmlBlock : ComponentBase
{
    [CascadingParameter(Name = "ColumnBlock")]
    public ColumnBlock Column { get; set; } = default!;
    [Parameter]
    public HtmlBlockDto Model { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Column is null outside a ColumnBlock. Inside one, extra padding is added, plus a left
        // auto margin when the column's first item is an HTML block.
        var paddingClass = Column is not null ? "xl:px-2 xl:py-6" : "";
        var alignClass = Column is not null && Column.Model.Items.FirstOrDefault() is HtmlBlockDto ? "xl:ml-auto" : "";

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "h-full html-block " + paddingClass + " " + alignClass + " order-2 xl:order-none");
        builder.AddContent(2, (MarkupString)Model.Body.Value);
        builder.CloseElement();
    }
}
