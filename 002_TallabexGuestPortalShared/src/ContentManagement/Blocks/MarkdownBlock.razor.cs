/*
 * Writes Model.Body.Value into the page as raw markup through a MarkupString cast, so no encoding
 * or conversion happens here.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Tallabex.Cms.Blocks;

namespace Tallabex.GuestPortal.Shared.ContentManagement.Blocks;

public sealed class MarkdownBlock : ComponentBase
{
    [Parameter] public MarkdownBlockDto Model { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddContent(0, (MarkupString)Model.Body.Value);
    }
}
