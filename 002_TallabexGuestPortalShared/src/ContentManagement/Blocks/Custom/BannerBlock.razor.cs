/*
 * Renders a CMS banner as a responsive picture with an optional title overlay. OnInitialized
 * computes the fallback image URL once from the whole model, and each render reuses it.
 * BuildRenderTree reads the media from Model.Body and builds a picture with two width-limited
 * sources ahead of the Image component, so browsers on small screens load narrower files. Nothing
 * is rendered when the body holds no value.
 */
using Flurl;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.Cms.Blocks;
using Tallabex.GuestPortal.Shared.Helpers;

namespace Tallabex.GuestPortal.Shared.ContentManagement.Blocks.Custom;

public sealed class BannerBlock : ComponentBase
{
    [Inject] private UrlHelper UrlHelper { get; set; } = default!;

    [Inject] public MediaHelper MediaHelper { get; set; } = default!;

    [Parameter] public BannerBlockDto Model { get; set; } = default!;

    [Parameter] public bool Lazy { get; set; }

    /// <summary>
    /// Fallback source for the Image component, set once in OnInitialized and reused on each
    /// render.
    /// </summary>
    private string Url { get; set; } = default!;

    protected override void OnInitialized()
    {
        // This runs before BuildRenderTree checks Body.HasValue, so it runs even for banners that
        // end up rendering nothing.
        Url = UrlHelper.ToImageUrl(MediaHelper.ResizeImage(Model, 1110));
        
        base.OnInitialized();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!Model.Body.HasValue)
        {
            return;
        }

        var media = Model.Body.Media;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "relative block banner-block order-1 xl:order-none");
        builder.OpenElement(2, "picture");
        builder.AddAttribute(3, "class", "block");
        builder.OpenElement(4, "source");
        // The browser uses the first source whose media query matches. A 600px-wide viewport skips
        // this one and takes the width=800 source below, and a viewport wider than 800px matches
        // neither and falls back to Url. Flurl's SetQueryParams adds the width to the image URL as
        // a query parameter.
        builder.AddAttribute(5, "srcset", UrlHelper.ToImageUrl(media.PublicUrl).SetQueryParams(new { width = 440 }).ToString());
        builder.AddAttribute(6, "media", "(max-width: 440px)");
        builder.CloseElement();
        builder.AddMarkupContent(7, "\r\n            ");
        builder.OpenElement(8, "source");
        builder.AddAttribute(9, "srcset", UrlHelper.ToImageUrl(media.PublicUrl).SetQueryParams(new { width = 800 }).ToString());
        builder.AddAttribute(10, "media", "(max-width: 800px)");
        builder.CloseElement();
        builder.AddMarkupContent(11, "\r\n            ");
        builder.OpenComponent<Image>(12);
        builder.AddAttribute(13, "Class", "min-h-[198px] w-full h-full lg:w-auto xl:w-full");
        builder.AddAttribute(14, "Src", Url);
        builder.AddAttribute(15, "Lazy", Lazy);
        builder.AddAttribute(16, "ObjectFit", ObjectFit.Cover);
        builder.AddAttribute(17, "ObjectPosition", ObjectPosition.Center);
        builder.AddAttribute(18, "Title", media.Title);
        builder.AddAttribute(19, "Alt", media.AltText);
        builder.CloseComponent();
        builder.CloseElement();

        // The overlay, with sequence numbers 20 to 28, is emitted only when the title is not null,
        // empty or whitespace. Either way, the outer div stays open until the final CloseElement.
        if (!string.IsNullOrWhiteSpace(Model.Body.Title))
        {
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "flex absolute container inset-0 z-10 w-full h-full");
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "mt-auto min-w-1/2 pb-10 lg:p-8");
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "p-2 lg:p-4 bg-black/20 text-white flex flex-col gap-y-1");
            builder.OpenElement(26, "h4");
            builder.AddAttribute(27, "class", "text-xs md:text-sm xl:text-h4 line-clamp-1");
            builder.AddContent(28, Model.Body.Title);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
