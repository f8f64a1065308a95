/*
 * Renders a video block by passing its body to VideoField.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Tallabex.Cms.Blocks;
using Tallabex.GuestPortal.Shared.ContentManagement.Fields;
using Tallabex.GuestPortal.Shared.Helpers;

namespace Tallabex.GuestPortal.Shared.ContentManagement.Blocks;

public sealed class VideoBlock : ComponentBase
{
    [Inject] private UrlHelper UrlHelper { get; set; } = default!;

    [Parameter] public VideoBlockDto Model { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // When the body has no value, nothing is rendered and no placeholder is left, so
        // VideoField only receives a body that holds a value.
        if (Model.Body.HasValue)
        {
            builder.OpenComponent<VideoField>(0);
            builder.AddAttribute(1, "Model", Model.Body);
            builder.CloseComponent();
        }
    }
}
