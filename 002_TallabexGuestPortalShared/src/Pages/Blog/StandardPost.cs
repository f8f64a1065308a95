/*
 * Renders one blog post page for the /blog/{slug} route. LoadPostAsync fetches the post, hands it
 * to the content store and then loads an archive filtered by the post's category. BuildRenderTree
 * reads the Page and Archive properties that loading sets, and still emits the outer layout and
 * archive section when Page is null. The body holds a header, then title and publish date, a hero
 * banner, each content block in its own wrapper, and finally the archive history view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Logging;

using Tallabex.AspNetCore.Components;
using Tallabex.Cms.Blocks;
using Tallabex.Cms.Models;
using Tallabex.Cms.Pages;
using Tallabex.Cms.Posts;
using Tallabex.Cms.Regions;
using Tallabex.GuestPortal.Shared.ContentManagement.Blocks;
using Tallabex.GuestPortal.Shared.Components;
using Tallabex.GuestPortal.Shared.ContentManagement.Contents;
using Tallabex.ExceptionHandling;

namespace Tallabex.GuestPortal.Shared.Pages.Blog
{
    [Route("/blog/{slug}")]
    public sealed class StandardPost : ContentPost<StandardPostDto>
    {
        private string _pageSlug = "blog";

        public override string PageSlug
        {
            get => _pageSlug;
            // Assigning null falls back to "blog", so the loader always gets a non-null parent
            // slug.
            set => _pageSlug = value ?? "blog";
        }

        private PostArchiveDto<PostInfoDto>? Archive { get; set; }

        protected override async Task LoadPostAsync()
        {
            Page = await PageLoader.LoadPostAsync<StandardPostDto>(PageSlug, Slug, TokenSource.Token);
            ContentStore.SetPage(Page);

            // A loaded page with an empty id counts as not found, the same as a null result.
            if (Page == null || Page.Id == Guid.Empty)
            {
                Logger.LogWarning($"Page not found: {PageSlug}/{Slug}");
                throw new NotFoundException();
            }

            // The archive is filtered by the post's category slug, which is null when the post has
            // no category.
            var archiveResult =
                await PageLoader.LoadArchiveAsync<BlogPageDto>(PageSlug, TokenSource.Token,
                    new Dictionary<string, string?>{{"category", Page.Category?.Slug}});
            
            // Archive stays null when the loader returns no result.
            Archive = archiveResult?.Archive;

        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals per call site so Blazor's diffing can match
            // frames between renders; keep them unique and constant when editing.
            builder.OpenComponent<PageHeader>(0);
            builder.AddAttribute(1, "Page", (RoutedContentBaseDto?)Page);
            builder.CloseComponent();
            builder.AddMarkupContent(2, "\r\n\r\n");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "pb-20");

            builder.OpenElement(5, "section");
            builder.AddAttribute(6, "class", "container 2xl:min-h-screen");

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "rounded-default mx-auto bg-surface text-surface-text");

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "flex flex-col gap-y-8 p-6 lg:p-8");

            if (Page != null)
            {
                builder.OpenElement(11, "div");
                builder.AddAttribute(12, "class", "block md:flex flex-col space-y-2");

                builder.OpenElement(13, "h1");
                builder.AddAttribute(14, "class", "text-lg lg:text-h1");
                builder.AddContent(15, Page?.Title);
                builder.CloseElement();

                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "class", "typography-body1 text-sm");
                // The format gives an abbreviated weekday, two-digit day, abbreviated month and
                // four-digit year; a null Published date adds null content and shows no date.
                builder.AddContent(18, Page?.Published?.ToString("ddd dd MMM yyyy"));
                builder.CloseElement();

                builder.CloseElement();
            }

            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "h-[188px] md:h-auto xl:h-[540px]");
            if (Page != null)
            {
                builder.OpenComponent<HeroBanners<SimpleHeroRegionDto>>(21);
                builder.AddAttribute(22, "ImageClass", "h-full w-full");
                builder.AddAttribute(23, "Hero", Page.Hero);
                builder.AddAttribute(24, "PrimaryImage", Page.PrimaryImage);
                builder.AddAttribute(25, "PixelWidth", (int?)1024);
                // Keying on the post id makes Blazor create a fresh hero component when the route
                // moves to a different post, rather than reusing the old one.
                builder.SetKey(Page.Id);
                builder.CloseComponent();
            }
            builder.CloseElement();

            builder.CloseElement();

            // The block container is only emitted when the post has at least one block.
            if (Page is {Blocks: not null} && Page.Blocks.Any())
            {
                builder.OpenElement(27, "div");
                builder.AddAttribute(28, "class", "content bg-surface text-surface-text pt-2 pb-10 px-6 lg:px-8");
                foreach (var block in Page.Blocks)
                {
                    builder.OpenElement(29, "div");
                    // HTML and text blocks are narrowed to three quarters width on large screens;
                    // every other block type keeps full width.
                    builder.AddAttribute(30, "class",
                        "content-block " + (block is HtmlBlockDto or TextBlockDto ? "lg:w-3/4" : ""));
                    builder.OpenComponent<BlockWrapper>(31);
                    builder.AddAttribute(32, "Model", (BlockDto)block);
                    // Keying each wrapper by block id keeps component state attached to the right
                    // block if blocks are reordered, added or removed.
                    builder.SetKey(block.Id);
                    builder.CloseComponent();
                    builder.CloseElement();
                }
                builder.CloseElement();
            }

            // These two closes end the rounded surface div and the container section; the final
            // close ends the outer padded div.
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(33, "\r\n\r\n    ");

            builder.OpenElement(34, "section");
            builder.AddAttribute(35, "class", "mt-12");
            builder.OpenComponent<ArchiveHistoryView>(36);
            builder.AddAttribute(37, "Page", (PostBaseDto?)Page);
            builder.AddAttribute(38, "Archive", Archive);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }
    }
}
