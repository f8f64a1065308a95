/*
 * Renders a content block by looking up a component for the referenced content's TypeId. That
 * content, not the block itself, is passed as the component's Model. If no component is mapped,
 * nothing renders.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Tallabex.AspNetCore.Components;
using Tallabex.Cms.Blocks;
using Tallabex.Cms.Models;

namespace Tallabex.GuestPortal.Shared.ContentManagement.Blocks;

public sealed class ContentBlock : ComponentBase
{
    [Inject]
    public IComponentMapper ComponentMapper { get; set; } = default!;
    [Parameter]
    public ContentBlockDto Model { get; set; } = default!;

    private Type? Component { get; set; }

    protected override void OnInitialized()
    {
        // TypeId is asserted to be non-null. The lookup runs only once, during initialization.
        Component = ComponentMapper.GetImplementation(Model.Body.Content.TypeId!);

        base.OnInitialized();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Component is null)
            return;

        builder.OpenComponent<DynamicComponent>(0);
        builder.AddAttribute(1, "Type", Component);
        builder.AddAttribute(2, "Parameters", new Dictionary<string, object> { ["Model"] = Model.Body.Content });
        builder.CloseComponent();
    }
}
