/*
 * Renders an audio player for a CMS audio block. A block without media renders nothing; otherwise
 * it gets an audio element with controls and one source that points at the media's public URL,
 * passed through UrlHelper.ToImageUrl.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Tallabex.Cms.Blocks;
using Tallabex.GuestPortal.Shared.Helpers;

namespace Tallabex.GuestPortal.Shared.ContentManagement.Blocks;

public sealed class AudioBlock : ComponentBase
{
    [Inject]
    public UrlHelper UrlHelper { get; set; } = default!;
    [Parameter]
    public AudioBlockDto Model { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!Model.Body.HasValue)
            return;

        builder.OpenElement(0, "audio");
        builder.AddAttribute(1, "width", "100%");
        builder.AddAttribute(2, "controls");
        builder.OpenElement(3, "source");
        builder.AddAttribute(4, "src", UrlHelper.ToImageUrl(Model.Body.Media.PublicUrl));
        builder.AddAttribute(5, "type");
        builder.CloseElement();
        // Fallback text, shown only by browsers that cannot play the audio element.
        builder.AddContent(6, "Your browser does not support the audio tag.");
        builder.CloseElement();
    }
}
