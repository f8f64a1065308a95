/*
 * Renders a "Related News" carousel of archive posts, leaving out the current page, by building
 * the Blazor render tree by hand. The Archive and Page parameters feed the filtered list
 * ShownArchive, and a window-resize subscription sets how many cards the Banners component shows
 * at once. BuildRenderTree passes each item to BuildPost through a RenderFragment, which builds a
 * linked card with an optional image, a date, a title and an excerpt. OnInitAsync sets up both
 * subscriptions and passes them to DisposeWith(this).
 */
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Threading.Tasks;
using System.ReactiveExtensions;
using Tallabex.AspNetCore.Components.Web.BrowserWindowSize;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.Cms.Models;
using Tallabex.GuestPortal.Shared.ContentManagement.Fields;

namespace Tallabex.GuestPortal.Shared.Pages.Blog;

public class ArchiveHistoryView : BaseView
{
    [Parameter]
    public PostArchiveDto<PostInfoDto>? Archive { get; set; }

    [Parameter]
    public PostBaseDto? Page{ get; set; }

    /// <summary>
    /// Holds 2 until the first resize event arrives. After that the resize handler sets it to 1 or
    /// 2.
    /// </summary>
    int VisibleCount = 2;

    /// <summary>
    /// Stays null until both parameters are non-null. While it is null, only the empty container
    /// div renders.
    /// </summary>
    List<PostInfoDto>? ShownArchive { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "container space-y-8");

        // An empty list still renders Banners, but without the heading.
        if (ShownArchive is not null)
        {
            if (ShownArchive.Count > 0)
            {
                builder.AddMarkupContent(2, "<h2 class=\"text-xl xl:text-h2\">Related News</h2>");
            }

            builder.OpenComponent<Banners<PostInfoDto>>(3);
            builder.AddAttribute(4, "ShowNavigation", true);
            builder.AddAttribute(5, "Items", ShownArchive);
            builder.AddAttribute(6, "VisibleItemsCount", VisibleCount);
            // Each item becomes a fragment that calls BuildPost with its own builder. The sequence
            // numbers in BuildPost therefore count within that fragment.
            builder.AddAttribute(7, "ChildContent", (RenderFragment<PostInfoDto>)(post => postBuilder => BuildPost(postBuilder, post)));
            builder.CloseComponent();
        }

        builder.CloseElement();
    }

    void BuildPost(RenderTreeBuilder builder, PostInfoDto post)
    {
        builder.OpenElement(8, "article");
        builder.AddAttribute(9, "class", "rounded-default flex w-full flex-col bg-surface text-surface-text lg:h-49 grow-0 sm:h-max group");
        // Keying by post Id lets the diff match cards by post rather than by position when the
        // list changes.
        builder.SetKey(post.Id);

        builder.OpenElement(10, "header");
        builder.AddAttribute(11, "class", "h-full w-full");

        builder.OpenElement(12, "a");
        builder.AddAttribute(13, "class", "flex h-full flex-col lg:flex-row");
        builder.AddAttribute(14, "href", UrlHelper.Url(post));

        // Without a primary image, the text column is the only child of the link.
        if (post.PrimaryImage.HasValue)
        {
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "overflow-hidden h-50 flex-none lg:min-h-max lg:h-auto lg:w-64 relative after:duration-500 after:transition-all after:absolute after:opacity-0 after:inset-0 after:bg-secondary/50 group-hover:after:opacity-100");
            builder.OpenComponent<ImageField>(17);
            builder.AddAttribute(18, "Model", post.PrimaryImage);
            builder.AddAttribute(19, "Class", "rounded-l-default absolute inset-0 w-full h-full object-cover duration-500 group-hover:scale-105");
            builder.AddAttribute(20, "Width", (int?)600);
            builder.AddAttribute(21, "Height", (int?)400);
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "class", "flex-auto flex justify-center flex-col px-4 lg:px-6 py-5 lg:py-4 gap-4");

        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "space-y-4");

        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "typography-caption text-sm lg:text-xs");
        // An unpublished post shows an empty caption. The format gives the abbreviated weekday,
        // two-digit day, abbreviated month and four-digit year, using names from the current
        // culture.
        builder.AddContent(28, post.Published.HasValue ? post.Published.Value.ToString("ddd dd MMM yyyy") : string.Empty);
        builder.CloseElement();
        builder.AddMarkupContent(29, "\r\n                                ");

        builder.OpenElement(30, "h4");
        builder.AddAttribute(31, "class", "line-clamp-2 text-md");
        builder.AddContent(32, post.Title);
        builder.CloseElement();
        builder.AddMarkupContent(33, "\r\n                                ");

        builder.OpenElement(34, "p");
        builder.AddAttribute(35, "class", "line-clamp-3 lg:line-clamp-2");
        builder.AddContent(36, BaseDomComponent.Html(post.Excerpt));
        builder.CloseElement();

        builder.CloseElement();
        builder.AddMarkupContent(37, "\r\n\r\n                            ");
        builder.AddMarkupContent(38, "<div class=\"btn btn-secondary w-full lg:w-fit typography-button no-underline mt-auto ml-auto\">Read More</div>");

        // These close the text column, the link, the header and the article in that order. The
        // inner space-y-4 div was already closed above.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    protected override async Task OnInitAsync()
    {
        ResizeListener.OnResize().Subscribe((x) =>
        {
            // Widths up to 1199.98px show one card at a time; wider windows show two.
            VisibleCount = x.MatchMedia("(max-width: 1199.98px)") ? 1 : 2;
            StateHasChanged();
        })
        .DisposeWith(this);

        // Fires when either parameter changes. The Where step skips values until both are set.
        this.ObserveParameter(() => (Archive, Page))
           .Where((w) => w.Page is not null && w.Archive is not null)
           .SubscribeAsync(async (x) =>
           {
               // Removes the current page by Id and keeps at most 15 in archive order. For
               // example, 20 posts that include the page leave 19, and the first 15 are shown.
               ShownArchive = Archive!.Posts.Where((a) => a.Id != Page!.Id).Take(15).ToList();

               await InvokeStateHasChanged();
           }).DisposeWith(this);

        // The base initialisation runs only after both subscriptions are registered.
        await base.OnInitAsync();
    }
}
