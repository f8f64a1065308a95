/*
 * Renders a CMS image block as a picture element. It has two width-limited sources for narrow
 * viewports and an Image component as the fallback. The fallback's source is the media resized to
 * 1110, computed once at initialization. A block without media renders nothing.
 */
using Flurl;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Tallabex.Cms.Blocks;
using Tallabex.GuestPortal.Shared.Helpers;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;

namespace Tallabex.GuestPortal.Shared.ContentManagement.Blocks;

public sealed class ImageBlock : ComponentBase
{
    [Inject] public MediaHelper MediaHelper { get; set; } = default!;
    [Inject] private UrlHelper UrlHelper { get; set; } = default!;

    [Parameter] public ImageBlockDto Model { get; set; } = default!;
    [Parameter] public bool Lazy { get; set; }

    private string Url { get; set; } = default!;

    protected override void OnInitialized()
    {
        Url = UrlHelper.ToImageUrl(MediaHelper.ResizeImage(Model, 1110));
        base.OnInitialized();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!Model.Body.HasValue)
            return;

        var media = Model.Body.Media;

        builder.OpenElement(0, "picture");
        builder.AddAttribute(1, "class", "image-block block order-1 xl:order-none");

        // Browsers use the first source whose media query matches, so order matters. A 400px-wide
        // viewport matches both queries and gets the width=440 URL.
        builder.OpenElement(2, "source");
        builder.AddAttribute(3, "srcset", UrlHelper.ToImageUrl(media.PublicUrl).SetQueryParams(new { width = 440 }).ToString());
        builder.AddAttribute(4, "media", "(max-width: 440px)");
        builder.CloseElement();

        builder.OpenElement(6, "source");
        // Viewports from 441 to 800px fall through to this width=800 URL. Wider viewports use the
        // Image fallback.
        builder.AddAttribute(7, "srcset", UrlHelper.ToImageUrl(media.PublicUrl).SetQueryParams(new { width = 800 }).ToString());
        builder.AddAttribute(8, "media", "(max-width: 800px)");
        builder.CloseElement();

        // order-1 below xl puts the image ahead of an HtmlBlock, which uses order-2, in the same
        // grid.
        builder.OpenComponent<Image>(10);
        builder.AddAttribute(11, "Class", "min-h-[198px] w-full h-full lg:w-auto xl:w-full");
        builder.AddAttribute(12, "Src", Url);
        builder.AddAttribute(13, "Lazy", Lazy);
        builder.AddAttribute(14, "Title", media.Title);
        builder.AddAttribute(15, "ObjectFit", ObjectFit.Cover);
        builder.AddAttribute(16, "ObjectPosition", ObjectPosition.Top);
        builder.AddAttribute(17, "Alt", media.AltText);
        builder.CloseComponent();

        builder.CloseElement();
    }
}
