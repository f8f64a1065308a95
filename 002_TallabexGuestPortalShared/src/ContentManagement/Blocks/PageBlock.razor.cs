/*
 * Renders a linked page as an article card: an optional image that links to the page, followed by
 * the page title. When the block refers to no page, nothing is rendered, so callers get an empty
 * fragment rather than an empty card.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Tallabex.Cms.Blocks;
using Tallabex.GuestPortal.Shared.ContentManagement.Fields;
using Tallabex.GuestPortal.Shared.Helpers;

namespace Tallabex.GuestPortal.Shared.ContentManagement.Blocks;

public sealed class PageBlock : ComponentBase
{
    [Inject] private UrlHelper UrlHelper { get; set; } = default!;
    
    [Parameter] public PageBlockDto Model { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var page = Model.Body.Page;

        if (page == null)
        {
            return;
        }

        builder.OpenElement(0, "article");
        builder.AddAttribute(1, "class", "flex-1 flex flex-col bg-surface text-surface-text group shadow");
        builder.OpenElement(2, "header");
        builder.AddAttribute(3, "class", "flex flex-col flex-1");

        // The anchor wraps only the image, so without a primary image the card shows just the
        // title and has no link to the page.
        if (page.PrimaryImage.HasValue)
        {
            builder.OpenElement(4, "a");
            builder.AddAttribute(5, "class", "relative after:duration-500 after:transition-all lg:min-h-80 after:absolute after:opacity-0 after:inset-0 after:bg-secondary/50 group-hover:after:opacity-100");
            // UrlHelper.Url builds the page's address. The after: classes lay a tinted overlay
            // over the image that fades in when the card is hovered.
            builder.AddAttribute(6, "href", UrlHelper.Url(page));
            builder.OpenComponent<ImageField>(7);
            builder.AddAttribute(8, "Class", "w-full h-full");
            builder.AddAttribute(9, "Model", page.PrimaryImage);
            builder.AddAttribute(10, "Width", (int?)800);
            builder.AddAttribute(11, "Height", (int?)400);
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "flex flex-1 flex-col p-4 lg:px-6 lg:pb-8 lg:pt-6 gap-4");
        builder.OpenElement(14, "h3");
        builder.AddAttribute(15, "class", "text-lg lg:text-h3 line-clamp-2 transition group-hover:text-secondary");
        builder.AddContent(16, page.Title);
        builder.CloseElement();
        // These three calls close the text div, the header and the article, in that order.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
