/*
 * Renders a video element with browser controls when the field has a value. Its source comes from
 * UrlHelper.ContentUrl applied to the media's public URL.
 */
using Tallabex.Cms.Fields;
using Tallabex.GuestPortal.Shared.Helpers;

namespace Tallabex.GuestPortal.Shared.ContentManagement.Fields;

/// <summary>Renders a CMS video field as a video player.</summary>
public sealed class VideoField : BaseDomComponent
{
    [Inject] private UrlHelper UrlHelper { get; set; } = default!;

    [Parameter] public VideoFieldDto? Model { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // A null Model makes this test true as well, so a missing model and an empty field both
        // render nothing. Below this point Model.Media is used without null checks.
        if (Model?.HasValue != true)
        {
            return;
        }

        builder.OpenElement(0, "video");
        builder.AddMultipleAttributes(1, Attributes);
        builder.AddAttribute(2, "class", ClassNames);
        builder.AddAttribute(3, "src", UrlHelper.ContentUrl(Model.Media.PublicUrl));
        builder.AddAttribute(4, "title", Model.Media.Title);
        builder.AddAttribute(5, "controls", true);
        // Only the video's metadata is fetched up front; the media itself loads once the guest
        // plays it.
        builder.AddAttribute(6, "preload", "metadata");
        builder.CloseElement();
    }
}
