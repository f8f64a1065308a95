/*
 * Renders a linked post as an article card shaped like the page card, but with the title above the
 * image. When the block refers to no post, nothing is rendered.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Tallabex.Cms.Blocks;
using Tallabex.GuestPortal.Shared.ContentManagement.Fields;
using Tallabex.GuestPortal.Shared.Helpers;

namespace Tallabex.GuestPortal.Shared.ContentManagement.Blocks;

public sealed class PostBlock : ComponentBase
{
    [Inject] private UrlHelper UrlHelper { get; set; } = default!;

    [Parameter] public PostBlockDto Model { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var post = Model.Body.Post;

        if (post == null)
        {
            return;
        }

        // Sequence numbers differ from the page card because the title comes first here; the image
        // branch uses 9 to 16.
        builder.OpenElement(0, "article");
        builder.AddAttribute(1, "class", "flex-1 flex flex-col bg-surface text-surface-text group shadow");
        builder.OpenElement(2, "header");
        builder.AddAttribute(3, "class", "flex flex-col flex-1");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "flex flex-1 flex-col p-4 lg:px-6 lg:pb-8 lg:pt-6 gap-4");
        builder.OpenElement(6, "h3");
        builder.AddAttribute(7, "class", "text-lg lg:text-h3 line-clamp-1");
        builder.AddContent(8, post.Title);
        builder.CloseElement();
        builder.CloseElement();

        // Only this image links to the post. When PrimaryImage has no value, the card shows the
        // title alone with no link.
        if (post.PrimaryImage.HasValue)
        {
            builder.OpenElement(9, "a");
            builder.AddAttribute(10, "class", "relative after:duration-500 after:transition-all lg:min-h-80 after:absolute after:opacity-0 after:inset-0 after:bg-secondary/50 group-hover:after:opacity-100");
            builder.AddAttribute(11, "href", UrlHelper.Url(post));
            builder.OpenComponent<ImageField>(12);
            builder.AddAttribute(13, "Class", "w-full h-full");
            builder.AddAttribute(14, "Model", post.PrimaryImage);
            builder.AddAttribute(15, "Width", (int?)800);
            builder.AddAttribute(16, "Height", (int?)400);
            builder.CloseComponent();
            builder.CloseElement();
        }

        // The title div is already closed, so these two calls end the header and then the article.
        builder.CloseElement();
        builder.CloseElement();
    }
}
