/*
 * Renders any CMS block by finding a component type from the block DTO's class name and passing
 * the DTO to that component through DynamicComponent. A block with no mapped component renders
 * nothing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Tallabex.AspNetCore.Components;
using Tallabex.Cms.Blocks;

namespace Tallabex.GuestPortal.Shared.ContentManagement.Blocks;

public sealed class BlockWrapper : ComponentBase
{
    [Inject]
    public IComponentMapper ComponentMapper { get; set; } = default!;
    [Parameter]
    public BlockDto Model { get; set; } = default!;

    private Type? Component { get; set; }

    protected override void OnInitialized()
    {
        // Every "Dto" is removed from the type name, so HtmlBlockDto looks up "HtmlBlock". The
        // lookup runs once, at initialization.
        Component = ComponentMapper.GetImplementation(Model.GetType().Name.Replace("Dto", ""));

        base.OnInitialized();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Component is null)
            return;

        builder.OpenComponent<DynamicComponent>(0);
        builder.AddAttribute(1, "Type", Component);
        builder.AddAttribute(2, "Parameters", new Dictionary<string, object> { ["Model"] = Model });
        builder.CloseComponent();
    }
}
