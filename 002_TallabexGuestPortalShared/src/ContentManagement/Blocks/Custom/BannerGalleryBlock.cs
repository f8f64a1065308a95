/*
 * Renders a content-managed gallery as a carousel of full-width images, some with a title and
 * description overlay. At initialization the model's items are narrowed to image and banner blocks
 * that have a body, and two subscriptions are attached. One flags the first move off slide 0; the
 * other tracks viewport width to choose between arrows and bullets. Each render reads that shared
 * state, and the carousel's index changes flow back into the selected-slide property, which drives
 * the first-move flag.
 */
using Flurl;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Reactive.Bindings;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Tallabex.AspNetCore.Components;
using Tallabex.AspNetCore.Components.Web.BrowserWindowSize;
using Tallabex.AspNetCore.WebAssembly.Animation;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.Cms.Blocks;
using Tallabex.Cms.Models;
using Tallabex.GuestPortal.Shared.Helpers;
using static Tallabex.AspNetCore.WebAssembly.Animation.AnimateBook;

namespace Tallabex.GuestPortal.Shared.ContentManagement.Blocks.Custom;

public sealed class BannerGalleryBlock :
    BaseDomComponent
{
    public BannerGalleryBlock()
    {
        // DistinctUntilChanged means assigning the index already held raises no notification, so
        // the subscription below only sees real slide changes.
        this.SelectedSlide = new ReactiveProperty<int>(0, ReactivePropertyMode.DistinctUntilChanged);
    }

    [Inject]
    private UrlHelper UrlHelper { get; set; }

    [Parameter]
    public BannerGalleryBlockDto Model { get; set; }

    /// <summary>
    /// Becomes true the first time a slide other than 0 is selected and is never reset; while it is
    /// false, slide 0 renders without an entrance animation.
    /// </summary>
    private bool AlreadySlided { get; set; }

    private List<BlockDto> Items { get; set; }
        = new List<BlockDto>();

    private ReactiveProperty<int> SelectedSlide;

    /// <summary>
    /// True on narrow viewports, where the carousel shows bullets instead of arrows; set by the
    /// resize subscription.
    /// </summary>
    private bool showBullets = false;

    protected override async Task OnInitAsync()
    {
        await base.OnInitAsync();

        this.SelectedSlide
            .Subscribe(x =>
            {
                // The flag latches. Example: moving 0 → 2 sets it true; moving 2 → 0 leaves it
                // true, so from then on slide 0 fades in like the others.
                if (!this.AlreadySlided)
                {
                    this.AlreadySlided = x > 0;
                }
            })
            .DisposeWith(this);

        // Keeps only image and banner blocks whose body has a value; any other block type, or one
        // with no body, is dropped, and if nothing remains the component renders nothing at all.
        var media = this.Model.Items
            .Where(w => w is ImageBlockDto i && i.Body.HasValue || w is BannerBlockDto b && b.Body.HasValue)
            .ToArray();

        this.Items.AddRange(media);

        // Each resize event recomputes showBullets from the media query; the explicit re-render is
        // needed because the change happens inside a subscription rather than a Blazor event
        // handler. DisposeWith ties both subscriptions to the component's lifetime.
        this.ResizeListener.OnResize()
            .Subscribe(x =>
            {
                this.showBullets = x.MatchMedia("(max-width: 767.98px)");
                this.InvokeStateHasChanged();
            })
            .DisposeWith(this);
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        if (this.Items.Count > 0)
        {
            __builder.OpenComponent<Carousel<string>>(0);
            __builder.AddAttribute(1, "class", "h-full text-white grid");
            __builder.AddAttribute(2, "ArrowsMargin", "2em");
            __builder.AddAttribute(3, "BulletsClass", "mt-4");
            __builder.AddAttribute(4, "AutoCycle", false);
            __builder.AddAttribute(5, "AutoCycleTime", TimeSpan.FromSeconds(5d));
            // Arrows and bullets never show together and both need more than one item. Example: 3
            // items at 500px wide gives bullets only, 3 items on a wide screen gives arrows only,
            // and 1 item gives neither.
            __builder.AddAttribute(6, "ShowArrows", this.Items.Count > 1 && !this.showBullets);
            __builder.AddAttribute(7, "ShowBullets", this.Items.Count > 1 && this.showBullets);
            // Two-way binding: the carousel gets the current index and reports changes through the
            // callback, which writes SelectedSlide and so feeds the AlreadySlided subscription.
            __builder.AddAttribute(8, "SelectedIndex", this.SelectedSlide.Value);
            __builder.AddAttribute(9, "SelectedIndexChanged", EventCallback.Factory.Create<int>(this, __value => this.SelectedSlide.Value = __value));
            __builder.AddAttribute(10, "PreviousButtonTemplate", (RenderFragment)(__builder2 =>
            {
                __builder2.AddMarkupContent(11, "<button type=\"button\" class=\"bg-background text-text-primary rounded-full transition hover:opacity-70 w-9 h-9 shadow-brand-md z-10\"><i class=\"fa-solid fa-chevron-left\"></i></button>");
            }));
            __builder.AddAttribute(12, "NextButtonTemplate", (RenderFragment)(__builder2 =>
            {
                __builder2.AddMarkupContent(13, "<button type=\"button\" class=\"bg-background text-text-primary rounded-full transition hover:opacity-70 w-9 h-9 shadow-brand-md z-10\"><i class=\"fa-solid fa-chevron-right\"></i></button>");
            }));
            __builder.AddAttribute(14, "BulletTemplate", (RenderFragment<bool>)(context => __builder2 =>
            {
                __builder2.OpenElement(15, "div");
                __builder2.AddAttribute(16, "class", "mx-0.5 rounded-full " + (context ? "w-3 h-3 bg-brand" : "w-2.5 h-2.5 bg-brand/40"));
                __builder2.CloseElement();
            }));
            __builder.AddAttribute(17, "ChildContent", (RenderFragment<bool>)(context => __builder2 =>
            {
                __builder2.OpenElement(18, "div");
                __builder2.AddAttribute(19, "class", "min-h-[300px] grid h-full w-full place-items-stretch");
                // One CarouselItem is emitted per filtered item; ix and media are per-iteration
                // locals, and media is captured by the nested content fragment built below.
                for (var i = 0; i < this.Items.Count; i++)
                {
                    var ix = i;
                    var media = this.Items[ix];

                    __builder2.OpenComponent<CarouselItem>(20);
                    __builder2.AddAttribute(21, "Color", "transparent");
                    __builder2.AddAttribute(22, "Class", "h-full w-full !relative");
                    // All slides share one grid cell, so they stack on top of each other and one
                    // slide's fade-out overlaps the next one's fade-in.
                    __builder2.AddAttribute(23, "Style", "grid-area: 1 / 1 / 2 / 2;");
                    __builder2.AddAttribute(24, "Transition", CarouselTransition.Custom);
                    // Slide 0 gets an empty enter animation until the user has moved off it, so
                    // the first render shows the image without fading it in; every other slide,
                    // and slide 0 afterwards, uses the fade-in.
                    __builder2.AddAttribute(25, "CustomTransitionEnter", !this.AlreadySlided && ix == 0 ? string.Empty : Build(FadingEntrances.FadeIn));
                    __builder2.AddAttribute(26, "CustomTransitionExit", Build(FadingExits.FadeOut));
                    __builder2.AddAttribute(27, "ChildContent", (RenderFragment)(__builder3 =>
                    {
                        if (media is BannerBlockDto banner)
                        {
                            __builder3.OpenComponent<Image>(28);
                            __builder3.AddAttribute(29, "Class", "h-full");
                            // The helper's image URL gets w=1920 and h=640 query parameters (a 3:1
                            // frame) and is converted to a string; ObjectFit.Cover then fills the
                            // slide, cropping as needed.
                            __builder3.AddAttribute(30, "Src", (string)this.UrlHelper.ToImageUrl(banner.Body.Media.PublicUrl)
                                .SetQueryParams(new { w = 1920, h = 640 }));
                            __builder3.AddAttribute(31, "ObjectFit", ObjectFit.Cover);
                            __builder3.AddAttribute(32, "Title", banner.Body.Media.Title);
                            __builder3.AddAttribute(33, "Alt", banner.Body.Media.AltText);
                            __builder3.CloseComponent();

                            // The overlay is emitted when either the title or the description is
                            // non-empty; the other may still be empty and renders as an empty
                            // heading.
                            if (!string.IsNullOrEmpty(banner.Body.Title) || !string.IsNullOrEmpty(banner.Body.Description))
                            {
                                __builder3.OpenElement(34, "div");
                                // The outer box covers the whole slide above the image, the middle
                                // box pushes the text to the bottom with mt-auto, and the
                                // innermost adds padding and a translucent black background.
                                __builder3.AddAttribute(35, "class", "flex absolute container inset-0 z-10 w-full h-full");

                                __builder3.OpenElement(36, "div");
                                __builder3.AddAttribute(37, "class", "mt-auto p-8 min-w-1/2");

                                __builder3.OpenElement(38, "div");
                                __builder3.AddAttribute(39, "class", "p-4 bg-black/20 text-white flex flex-col gap-y-2");

                                __builder3.OpenElement(40, "h3");
                                __builder3.AddAttribute(41, "class", "drop-shadow");
                                __builder3.AddContent(42, Html(banner.Body.Title));
                                __builder3.CloseElement();

                                __builder3.AddMarkupContent(43, "\r\n                                            ");

                                __builder3.OpenElement(44, "h6");
                                __builder3.AddAttribute(45, "class", "drop-shadow");
                                __builder3.AddContent(46, Html(banner.Body.Description));
                                __builder3.CloseElement();

                                __builder3.CloseElement();

                                __builder3.CloseElement();

                                __builder3.CloseElement();

                                //divs for txt overlay, txt background, content margin and positioning over image.    
                            }

                        }
                        else if (media is ImageBlockDto img)
                        {
                            __builder3.OpenComponent<Image>(47);
                            __builder3.AddAttribute(48, "Class", "h-full");
                            __builder3.AddAttribute(49, "Src", (string)this.UrlHelper.ToImageUrl(img.Body.Media.PublicUrl)
                                .SetQueryParams(new { w = 1920, h = 640 }));
                            __builder3.AddAttribute(50, "ObjectFit", ObjectFit.Cover);
                            __builder3.AddAttribute(51, "Title", img.Body.Media.Title);
                            __builder3.AddAttribute(52, "Alt", img.Body.Media.AltText);
                            __builder3.CloseComponent();
                        }
                    }));
                    // Keying by media.Id lets the diff match each CarouselItem to the same block
                    // across re-renders instead of by position.
                    __builder2.SetKey(media.Id);
                    __builder2.CloseComponent();
                }

                __builder2.CloseElement();
            }));
            __builder.CloseComponent();
        }
    }
}
