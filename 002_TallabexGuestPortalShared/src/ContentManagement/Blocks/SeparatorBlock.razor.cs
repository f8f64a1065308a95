/*
 * Emits one fixed hr element on every render, whatever the model holds, with no wrapper element
 * around it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Tallabex.Cms.Blocks;

namespace Tallabex.GuestPortal.Shared.ContentManagement.Blocks;

public sealed class SeparatorBlock : ComponentBase
{
    [Parameter] public SeparatorBlockDto Model { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<hr>");
    }
}
