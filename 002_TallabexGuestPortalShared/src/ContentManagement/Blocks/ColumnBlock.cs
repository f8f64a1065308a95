/*
 * Lays out a column block's child items in a CSS grid. Each item's component is found from its
 * Type string and rendered through DynamicComponent inside a cascading value of this ColumnBlock,
 * so children such as HtmlBlock can read the column's items and adjust their own classes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Tallabex.AspNetCore.Components;
using Tallabex.Cms.Blocks;

namespace Tallabex.GuestPortal.Shared.ContentManagement.Blocks;

public sealed class ColumnBlock : ComponentBase
{
    [Inject]
    public IComponentMapper ComponentMapper { get; set; } = default!;
    [Parameter]
    public ColumnBlockDto Model { get; set; } = default!;

    private Type? GetComponent(string name)
    {
        return ComponentMapper.GetImplementation(name);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Exactly two items, at least one of them an HtmlBlockDto, give a side-by-side flow at xl,
        // for example an image and an HTML block. Any other count gets auto-filled columns at
        // least 186px wide.
        var layoutClass = Model.Items.Count == 2 && Model.Items.Any(x => x is HtmlBlockDto)
            ? "xl:grid-flow-col two-sections"
            : "grid-cols-[repeat(auto-fill,_minmax(186px,_1fr))]";

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "grid gax-x-6 gap-y-8 xl:gap-x-6 " + layoutClass);

        foreach (var item in Model.Items)
        {
            var component = GetComponent(item.Type);
            // An item whose Type has no mapped component is skipped.
            if (component is null)
                continue;

            builder.OpenComponent<CascadingValue<ColumnBlock>>(3);
            builder.AddAttribute(4, "Value", this);
            builder.AddAttribute(5, "Name", "ColumnBlock");
            // Because IsFixed is true, children receive the value once and are not subscribed to
            // later changes of it.
            builder.AddAttribute(6, "IsFixed", true);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<DynamicComponent>(8);
                content.AddAttribute(9, "Type", component);
                content.AddAttribute(10, "Parameters", new Dictionary<string, object> { ["Model"] = item });
                // Keying by item Id lets Blazor match each component instance to its item across
                // re-renders.
                content.SetKey(item.Id);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        builder.CloseElement();
    }
}
