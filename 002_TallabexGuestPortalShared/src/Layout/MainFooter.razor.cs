using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using System;
using System.Linq;
using System.Reactive.Disposables;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.Cms.Dtos;
using Tallabex.Cms.Models;
using Tallabex.Cms.Pages;
using Tallabex.Cms.Sites;
using Tallabex.GuestPortal.Shared.Components;
using Tallabex.GuestPortal.Shared.Helpers;
using Tallabex.GuestPortal.Shared.Stores;
using static Tallabex.Cms.Pages.AboutDto;

namespace Tallabex.GuestPortal.Shared.Layout
{
    public class MainFooter : BaseAuthenticationStateChangedComponent
    {
        [Inject]
        private UrlHelper UrlHelper { get; set; } = default!;

        [Inject]
        private IContentStore ContentStore { get; set; } = default!;

        private HospitalitySiteDto Site { get; set; } = default!;

        /// <summary>
        /// Starts as an empty instance, but OnInitialized overwrites it with the store's value,
        /// which may be null, so the render checks for null.
        /// </summary>
        private NavigationDto ContentMenu { get; set; } = new NavigationDto();

        protected override void OnInitialized()
        {
            ContentMenu = ContentStore.Menu.Value;
            Site = ContentStore.Site.Value;

            // Each emitted menu replaces the field and requests a re-render. DisposeWith(this)
            // ties the subscription's disposal to this component.
            ContentStore.Menu.Subscribe(x =>
            {
                ContentMenu = x;
                InvokeStateHasChanged();
            }).DisposeWith(this);

            base.OnInitialized();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The sequence numbers are fixed literals that Blazor uses to match output between
            // renders. Elements inside loops reuse the same numbers on every pass, so a new
            // element needs a new literal rather than a computed one.
            builder.OpenElement(0, "footer");
            builder.AddAttribute(1, "class", "main-footer bg-footer text-footer-text");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "footer-links");
            builder.OpenElement(4, "section");
            builder.AddAttribute(5, "class", "container flex flex-col lg:flex-row lg:items-center gap-y-8 py-8");

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "flex-1");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "space-y-6");
            // The social icons appear only when site content exists. SocialIcons receives no
            // parameters from here.
            if (Site?.Content != null)
            {
                builder.OpenComponent<SocialIcons>(10);
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(11, "\r\n\r\n            ");

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "flex-1");
            builder.OpenElement(14, "nav");
            builder.AddAttribute(15, "class", "flex flex-col lg:flex-row flex-wrap lg:items-center lg:justify-end py-2 gap-y-6 gap-x-10");
            if (ContentMenu != null)
            {
                // About pages come first, then FAQs, each in store order. Concat throws if either
                // list is null, so the menu must supply both lists.
                foreach (var page in ContentMenu.Abouts.Concat<PageListDto>(ContentMenu.Faqs))
                {
                    builder.OpenComponent<NavLink>(16);
                    builder.AddAttribute(17, "class", "typography-action text-base header-link");
                    builder.AddAttribute(18, "href", UrlHelper.Url(page));
                    builder.AddAttribute(19, "ChildContent", (RenderFragment)(child => child.AddContent(20, page.Title)));
                    // Keying by page Id lets the diff keep each link when the menu changes.
                    // Duplicate Ids would make the renderer reject the keys.
                    builder.SetKey(page.Id);
                    builder.CloseComponent();
                }
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();

            if (Site != null && Site.Content != null && Site.Content.Sponsors != null && Site.Content.Sponsors.Any())
            {
                // Sponsors without ShowOnRow fall back to int.MaxValue, so they gather in a last
                // row. For example, row values 2, null, 1, 2 give rows [1, 2, int.MaxValue].
                var rows = Site.Content.Sponsors
                    .Select(s => s.ShowOnRow?.Value ?? int.MaxValue)
                    .Distinct()
                    .OrderBy(i => i)
                    .ToArray();

                builder.AddMarkupContent(21, "<div class=\"container footer-sponsors-separator\"><hr class=\"m-0\"></div>");
                builder.OpenElement(22, "div");
                builder.AddAttribute(23, "class", "footer-sponsors py-8");
                builder.OpenElement(24, "section");
                builder.AddAttribute(25, "class", "container gap-6");

                // Each distinct row value yields one div. A row whose sponsors all lack images
                // still renders as an empty div.
                foreach (var rowNumber in rows)
                {
                    builder.OpenElement(26, "div");
                    builder.AddAttribute(27, "class", "flex flex-row flex-wrap items-center gap-8 justify-center py-2");

                    // The filter must use the same fallback as the row list, or sponsors without a
                    // row would match no row and never render.
                    foreach (var sponsor in Site.Content.Sponsors.Where(s => (s.ShowOnRow?.Value ?? int.MaxValue) == rowNumber))
                    {
                        // Sponsors without an image are skipped entirely, including their link.
                        if (!sponsor.Image.HasValue)
                        {
                            continue;
                        }

                        var media = sponsor.Image.Media;

                        builder.OpenElement(28, "a");
                        builder.AddAttribute(29, "href", sponsor.Link?.Value);
                        builder.AddAttribute(30, "target", "_blank");
                        // The tooltip uses the media title first, then the sponsor title.
                        builder.AddAttribute(31, "title", media.Title ?? sponsor.Title?.Value);

                        builder.OpenComponent<Image>(32);
                        builder.AddAttribute(33, "Src", UrlHelper.ToImageUrl(media.PublicUrl));
                        builder.AddAttribute(34, "Alt", media.AltText ?? sponsor.Title?.Value);
                        builder.AddAttribute(35, "title", media.Title ?? sponsor.Title?.Value);
                        builder.AddAttribute(36, "Fluid", true);
                        builder.AddAttribute(37, "Lazy", true);
                        // Logos on row 1 are wider on large screens (lg:w-32) than on other rows
                        // (lg:w-24).
                        builder.AddAttribute(38, "Class", (rowNumber == 1 ? "w-16 lg:w-32" : "w-16 lg:w-24") + " opacity-30 transition hover:opacity-100 px-1");
                        builder.CloseComponent();

                        builder.CloseElement();
                    }

                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
            }

            if (Site != null && Site.Content != null && Site.Content.TermsLinks != null && Site.Content.TermsLinks.Any())
            {
                builder.AddMarkupContent(39, "<div class=\"footer-terms-separator\"><hr class=\"m-0\"></div>");
                builder.OpenElement(40, "section");
                builder.AddAttribute(41, "class", "footer-terms flex flex-wrap items-center justify-center gap-y-4 gap-x-4 py-8");

                builder.OpenElement(42, "div");
                builder.AddAttribute(43, "class", "typography-body1 text-xs");
                builder.AddMarkupContent(44, "<span class=\"mr-1\">&copy;</span>");
                builder.AddContent(45, Site?.Title);
                builder.AddContent(46, " ");
                // The year comes from the local clock at render time. It changes only when the
                // footer re-renders.
                builder.AddContent(47, DateTime.Now.Year);
                builder.CloseElement();

                foreach (var externalLink in Site.Content.TermsLinks)
                {
                    builder.OpenComponent<NavLink>(48);
                    builder.AddAttribute(49, "class", "typography-body1 text-xs hover:opacity-50");
                    builder.AddAttribute(50, "target", "_blank");
                    builder.AddAttribute(51, "href", externalLink.Link?.Value);
                    // The link text is the link title. A missing title leaves the link with no
                    // text.
                    builder.AddAttribute(52, "ChildContent", (RenderFragment)(child => child.AddContent(53, externalLink.Title?.Value)));
                    builder.CloseComponent();
                }

                builder.CloseElement();
            }

            builder.CloseElement();
        }
    }
}
