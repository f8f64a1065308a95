/*
 * Inserts Model.Body.Value unchanged as raw HTML through a MarkupString cast, without wrapping or
 * encoding it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Tallabex.Cms.Blocks;

namespace Tallabex.GuestPortal.Shared.ContentManagement.Blocks;

public sealed class TextBlock : ComponentBase
{
    [Parameter] public TextBlockDto Model { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddContent(0, (MarkupString)Model.Body.Value);
    }
}
