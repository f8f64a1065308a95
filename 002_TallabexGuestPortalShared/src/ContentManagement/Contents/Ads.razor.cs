/*
 * Renders a rotating banner carousel from the Items parameter, keeping only entries that carry an
 * image and only one entry per image id. OnInitAsync sets up two subscriptions whose disposal is
 * tied to the component. Window resizes update IsMobile, which chooses between bullets and arrows.
 * Changes of the selected slide set AlreadySlided once the carousel has moved off the first slide.
 * BuildRenderTree binds the carousel's selected index both ways through SelectedSlide and emits
 * one keyed CarouselItem per banner, holding an image, a heading, a subheading and an optional
 * link button. When no banner has an image, only the empty outer div is rendered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Flurl;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Logging;
using Reactive.Bindings;
using Tallabex.AspNetCore.Components;
using Tallabex.AspNetCore.Components.Web.BrowserWindowSize;
using Tallabex.AspNetCore.WebAssembly.Animation;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.Cms.Regions;
using Tallabex.GuestPortal.Shared.Helpers;

namespace Tallabex.GuestPortal.Shared.ContentManagement.Contents;

public sealed class Ads : BaseView
{
    [Parameter] public List<BannerRegionDto> Items { get; set; } = new();
    [Parameter] public int Height { get; set; } = 280;
    [Parameter] public int VisibleItemsCount { get; set; } = 1;

    /// <summary>
    /// Working list that is actually rendered; it is filled only in OnInitAsync from Items, so its
    /// order follows Items and each image id appears in it at most once.
    /// </summary>
    List<BannerRegionDto> _banners = new();

    /// <summary>
    /// Current slide index, starting at 0; DistinctUntilChanged means setting the same index again
    /// raises no notification, so the latch subscription only sees real changes.
    /// </summary>
    private ReactiveProperty<int> SelectedSlide;
    /// <summary>
    /// Latch that starts false and becomes true the first time a slide index above 0 is selected;
    /// nothing sets it back to false, so a later return to slide 0 still animates.
    /// </summary>
    private bool AlreadySlided { get; set; }
    private bool IsMobile { get; set; }

    public Ads()
    {
        SelectedSlide = new ReactiveProperty<int>(0, ReactivePropertyMode.DistinctUntilChanged);
    }

    protected override async Task OnInitAsync()
    {
        ResizeListener.OnResize()
            .Subscribe(x =>
            {
                // Viewports up to 767.98px wide count as mobile; StateHasChanged is needed because
                // this callback is not a Blazor event handler, so without it the carousel would
                // keep its old bullet/arrow choice until some other render.
                IsMobile = x.MatchMedia("(max-width: 767.98px)");
                StateHasChanged();
            })
            .DisposeWith(this);


        // Banners without an image are dropped and only the first entry per image id is kept; for
        // example items with image ids A, B, A plus one without an image give two slides, A then
        // B. The uniqueness also keeps the SetKey values in the render loop distinct, which Blazor
        // requires.
        _banners = Items.Where(w => w.Image.HasValue)
            .DistinctBy(x => x.Image.Id)
            .ToList();

        await base.OnInitAsync();

        SelectedSlide
            .Subscribe(x =>
            {
                // Only the first move to an index above 0 matters; e.g. 0 → 2 sets the latch, and
                // a later 2 → 0 leaves it true.
                if (!AlreadySlided)
                {
                    AlreadySlided = x > 0;
                }
            })
            .DisposeWith(this);
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "h-96 lg:h-80 hero");

        // With an empty list only the outer div is emitted and no carousel component is created.
        if (_banners.Count > 0)
        {
            __builder.OpenComponent<Carousel<string>>(3);
            __builder.AddAttribute(4, "Class", "text-white h-96 lg:h-70");
            __builder.AddAttribute(5, "AutoCycle", true);
            __builder.AddAttribute(6, "AutoCycleTime", TimeSpan.FromSeconds(5));
            // Navigation controls appear only with two or more banners, and exactly one kind is
            // shown: bullets on mobile widths, arrows otherwise; with 3 banners in a 500px window,
            // bullets show and arrows are hidden.
            __builder.AddAttribute(7, "ShowBullets", _banners.Count > 1 && IsMobile);
            __builder.AddAttribute(8, "ShowArrows", _banners.Count > 1 && !IsMobile);
            // Together with SelectedIndexChanged this is a two-way binding: the carousel reads
            // SelectedSlide.Value and writes each new index back into it, which feeds the
            // AlreadySlided latch.
            __builder.AddAttribute(9, "SelectedIndex",
                SelectedSlide.Value);
            __builder.AddAttribute(10, "SelectedIndexChanged",
                EventCallback.Factory.Create<int>(this, __value => SelectedSlide.Value = __value));
            // The previous-button template is an empty fragment; only the next-button template
            // below supplies visible markup.
            __builder.AddAttribute(11, "PreviousButtonTemplate", (RenderFragment)((__builder2) => { }));
            __builder.AddAttribute(12, "NextButtonTemplate",
                (RenderFragment)((__builder2) =>
                {
                    __builder2.AddMarkupContent(13,
                        "<button type=\"button\" class=\"bg-background text-text-primary rounded-full transition hover:opacity-70 w-9 h-9 shadow-brand-md z-10\"><i class=\"fa-solid fa-chevron-right\"></i></button>");
                }));
            __builder.AddAttribute(14, "BulletTemplate",
                (RenderFragment<bool>)((context) =>
                    (__builder2) =>
                    {
                        __builder2.OpenElement(15, "div");
                        // The bool supplied by the carousel picks the styling: true gives the
                        // larger white 3-unit dot, false the smaller grey 2.5-unit dot.
                        __builder2.AddAttribute(16, "class",
                            $"mx-0.5 rounded-full {(context ? "w-3 h-3 bg-white text-black" : "w-2.5 h-2.5 bg-grey")}");
                        __builder2.CloseElement();
                    }));
            // The bool context passed to ChildContent sets the animation direction of every item
            // in the loop below.
            __builder.AddAttribute(18, "ChildContent",
                (RenderFragment<bool>)((bool context) => (__builder2) =>
                {
                    for (var index = 0; index < _banners.Count; index++)
                    {
                        // Copies the loop counter so the closures below capture this iteration's
                        // value rather than the final one.
                        var __index = index;
                        var promotion = _banners[__index];

                        __builder2.OpenComponent<CarouselItem>(19);
                        __builder2.AddAttribute(20, "Color", "transparent");
                        __builder2.AddAttribute(21, "Class", "h-full w-full flex");
                        __builder2.AddAttribute(22, "Style", "--animate-duration: 300ms");
                        __builder2.AddAttribute(23, "Transition", CarouselTransition.CustomTransition);
                        // The first slide gets no entrance animation until the latch is set, so on
                        // initial load it appears without a fade; after that, and for any other
                        // slide, context true fades in from the right and false from the left.
                        __builder2.AddAttribute(24,
                            "CustomTransitionEnter",
                            !AlreadySlided && __index == 0
                                ? string.Empty
                                : context
                                    ? AnimateBook.Build(AnimateBook.FadingEntrances.FadeInRight)
                                    : AnimateBook.Build(AnimateBook.FadingEntrances.FadeInLeft));
                        // Exit direction mirrors the entrance: true fades out to the left, false
                        // to the right, whatever the latch state.
                        __builder2.AddAttribute(25,
                            "CustomTransitionExit",
                            context
                                ? AnimateBook.Build(AnimateBook.FadingExits.FadeOutLeft)
                                : AnimateBook.Build(AnimateBook.FadingExits.FadeOutRight));
                        __builder2.AddAttribute(26, "ChildContent", (RenderFragment)((__builder3) =>
                        {
                            if (promotion.Image.HasValue)
                            {
                                __builder3.OpenComponent<Image>(27);
                                __builder3.AddAttribute(28, "Class", "w-full rounded-default");
                                __builder3.AddAttribute(29, "Lazy", true);
                                __builder3.AddAttribute(30, "Fluid", true);
                                // The media's public URL becomes an image URL with a w=1920 query
                                // parameter added through Flurl, then is converted to the string
                                // that Src takes.
                                __builder3.AddAttribute(31, "Src",
                                    (string)UrlHelper.ToImageUrl(promotion.Image.Media.PublicUrl)!
                                        .SetQueryParams(new { w = 1920 }));
                                __builder3.AddAttribute(32, "ObjectFit", ObjectFit.Contain);
                                __builder3.AddAttribute(33, "Title", promotion.Image.Media.Title);
                                __builder3.AddAttribute(34, "Alt", promotion.Image.Media.AltText);
                                __builder3.CloseComponent();
                            }

                            __builder3.OpenElement(35, "div");
                            __builder3.AddAttribute(36, "class",
                                "h-full w-full grid items-center absolute rounded-default inset-0 px-4 lg:px-6 py-8");
                            __builder3.OpenElement(38, "div");
                            __builder3.AddAttribute(39, "class", "space-y-6");

                            __builder3.OpenElement(41, "h1");
                            __builder3.AddAttribute(42, "class",
                                "text-6xl font-heading leading-6xl xl:text-8xl xl:leading-8xl lg:w-2/3 drop-shadow");
                            // The ?. means a missing title or subtitle object passes null to
                            // BaseDomComponent.Html instead of throwing.
                            __builder3.AddContent(44, BaseDomComponent.Html(promotion.Title?.Value));
                            __builder3.CloseElement();

                            __builder3.AddMarkupContent(45,
                                "\r\n                                ");
                            __builder3.OpenElement(46, "h5");
                            __builder3.AddAttribute(47, "class", "text-xl typography-body1 leading-5 drop-shadow");
                            __builder3.AddContent(49, BaseDomComponent.Html(promotion.SubTitle?.Value));
                            __builder3.CloseElement();

                            if (promotion.Content.HasValue)
                            {
                                var url = UrlHelper.Url(promotion.Content.Post);
                                // Links that IsExternalLink reports as external open in a new tab;
                                // all others open in the same tab.
                                var target = url.IsExternalLink() ? "_blank" : "_self";

                                __builder3.OpenElement(50, "a");
                                __builder3.AddAttribute(51, "class", "typography-button btn btn-secondary btn-md");
                                __builder3.AddAttribute(52, "href", url);
                                __builder3.AddAttribute(53, "target", target);
                                // Falls back to "Shop Now" when the button title object or its
                                // value is null.
                                __builder3.AddContent(55, promotion.ButtonTitle?.Value ?? "Shop Now");
                                __builder3.CloseElement();
                            }

                            __builder3.CloseElement();
                            __builder3.CloseElement();
                        }));
                        // Keys each carousel item by image id so Blazor matches items across
                        // renders by banner rather than by position.
                        __builder2.SetKey(promotion.Image.Id);
                        __builder2.CloseComponent();
                    }
                }));
            __builder.CloseComponent();
        }

        __builder.CloseElement();
    }
}
