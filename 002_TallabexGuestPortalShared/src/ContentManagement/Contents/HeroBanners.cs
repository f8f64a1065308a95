/*
 * Shows hero banners as a carousel, or a single primary image when no banner has an image.
 * OnInitialized resolves the dimensions once and OnInitAsync collects the banners that have
 * images; rendering reads both. A resize subscription switches between arrows and bullets. The
 * selected index lives in a reactive property that the carousel writes back into, and a latch fed
 * by that property decides whether slide 0 plays its entrance transition. ChildContent, when
 * given, replaces the default layout of every slide.
 */
using Flurl;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Reactive.Bindings;
using Tallabex.AspNetCore.Components;
using Tallabex.AspNetCore.Components.Web.BrowserWindowSize;
using Tallabex.AspNetCore.WebAssembly.Animation;
using Tallabex.AspNetCore.WebAssembly.Theming;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.Cms.Fields;
using Tallabex.Cms.Regions;
using Tallabex.GuestPortal.Shared.ContentManagement.Fields;
using Tallabex.GuestPortal.Shared.Helpers;

namespace Tallabex.GuestPortal.Shared.ContentManagement.Contents;

public sealed class HeroBanners<T> : BaseView
    where T : SimpleHeroRegionDto
{
    private const string NavigationButtonClass =
        "bg-background text-text-primary rounded-full transition hover:opacity-70 w-9 h-9 shadow-brand-md z-10";

    [Parameter]
    public int? Width { get; set; }
    [Parameter]
    public int? Height { get; set; }
    [Parameter]
    public List<T> Hero { get; set; } = new();
    [Parameter]
    public ImageFieldDto PrimaryImage { get; set; } = new();
    [Parameter]
    public RenderFragment<T>? ChildContent { get; set; }
    /// <summary>
    /// Both transition builders receive the carousel's bool context and return a class string. The
    /// defaults ignore that context and fade in or out.
    /// </summary>
    [Parameter]
    public Func<bool, string> CustomTransitionEnter { get; set; } =
        _ => AnimateBook.Build(AnimateBook.FadingEntrances.FadeIn);
    [Parameter]
    public Func<bool, string> CustomTransitionExit { get; set; } =
        _ => AnimateBook.Build(AnimateBook.FadingExits.FadeOut);
    [Parameter]
    public bool AutoCycle { get; set; }
    [Parameter]
    public TimeSpan AutoCycleTime { get; set; } = TimeSpan.FromSeconds(3);

    /// <summary>
    /// With DistinctUntilChanged, subscribers see only changes, so setting the same index twice
    /// does not notify them again.
    /// </summary>
    private ReactiveProperty<int> SelectedSlide { get; }
    private int? _width;
    private int? _height;
    private bool AlreadySlided { get; set; }
    private bool showBullets;

    private List<T> PageBanners { get; set; } = new();

    public HeroBanners()
    {
        SelectedSlide = new ReactiveProperty<int>(0, ReactivePropertyMode.DistinctUntilChanged);
    }

    protected override void OnInitialized()
    {
        // If only one dimension is given, the other stays null: Width=1200 alone gives width 1200
        // and no height. The 2048 by 640 defaults apply only when neither dimension is set.
        if (Width.HasValue)
            _width = Width.Value;

        if (Height.HasValue)
            _height = Height.Value;

        if (!Width.HasValue && !Height.HasValue)
        {
            _width = 2048;
            _height = 640;
        }

        base.OnInitialized();
    }

    protected override async Task OnInitAsync()
    {
        await base.OnInitAsync();

        SelectedSlide.Subscribe(x =>
        {
            if (!AlreadySlided)
            {
                // This only flips from false to true. Once an index above 0 has been seen, going
                // back to slide 0 leaves it true.
                AlreadySlided = x > 0;
            }
        }).DisposeWith(this);

        if (Hero is not null)
        {
            // Banners without an image value are dropped here, so they never become slides. The
            // list is filled once, at initialization.
            PageBanners.AddRange(Hero.Where(w => w.Image is not null && w.Image.HasValue));
        }

        ResizeListener.OnResize()
            .Subscribe(x =>
            {
                // Viewports up to 767.98px wide show bullets instead of arrows.
                // InvokeStateHasChanged makes the component render the new choice.
                showBullets = x.MatchMedia("(max-width: 767.98px)");
                InvokeStateHasChanged();
            })
            .DisposeWith(this);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (PageBanners.Count > 0)
        {
            builder.OpenComponent<Carousel<string>>(0);
            builder.AddAttribute(1, "Class", "h-full hero text-white grid");
            builder.AddAttribute(2, "AutoCycle", AutoCycle);
            builder.AddAttribute(3, "BulletsClass", "mt-4");
            builder.AddAttribute(4, "AutoCycleTime", AutoCycleTime);
            // Navigation appears only with two or more banners. Three banners on a 500px viewport
            // get bullets and on a 1024px viewport get arrows; a single banner gets neither.
            builder.AddAttribute(5, "ShowArrows", PageBanners.Count > 1 && !showBullets);
            builder.AddAttribute(6, "ShowBullets", PageBanners.Count > 1 && showBullets);
            builder.AddAttribute(7, "Style", StyleNames);
            builder.AddAttribute(8, "SelectedIndex", SelectedSlide.Value);
            // Writes the carousel's selection back into SelectedSlide, which feeds the
            // AlreadySlided latch.
            builder.AddAttribute(9, "SelectedIndexChanged",
                EventCallback.Factory.Create<int>(this, value => SelectedSlide.Value = value));
            builder.AddAttribute(10, "PreviousButtonTemplate", (RenderFragment)(button =>
                button.AddMarkupContent(11,
                    $"<button type=\"button\" class=\"{NavigationButtonClass}\"><i class=\"fa-solid fa-chevron-left\"></i></button>")));
            builder.AddAttribute(12, "NextButtonTemplate", (RenderFragment)(button =>
                button.AddMarkupContent(13,
                    $"<button type=\"button\" class=\"{NavigationButtonClass}\"><i class=\"fa-solid fa-chevron-right\"></i></button>")));
            builder.AddAttribute(14, "BulletTemplate", (RenderFragment<bool>)(active => bullet =>
            {
                bullet.OpenElement(15, "div");
                bullet.AddAttribute(16, "class", "mx-0.5 rounded-full " + (active ? "w-3 h-3 bg-brand" : "w-2.5 h-2.5 bg-brand/40"));
                bullet.CloseElement();
            }));
            builder.AddAttribute(17, "ChildContent", (RenderFragment<bool>)(context => slides =>
            {
                slides.OpenElement(18, "div");
                slides.AddAttribute(19, "class", "grid h-full w-full place-items-stretch");

                for (var index = 0; index < PageBanners.Count; index++)
                {
                    var slideIndex = index;
                    // banner is a per-iteration local, so the ChildContent lambda built below,
                    // which runs later, captures this slide's banner.
                    var banner = PageBanners[slideIndex];

                    slides.OpenComponent<CarouselItem>(20);
                    slides.AddAttribute(21, "Color", "transparent");
                    slides.AddAttribute(22, "Class", ClassNames + " w-full flex relative");
                    // Every slide occupies the same grid cell, so slides overlap and the enter and
                    // exit transitions play on top of each other.
                    slides.AddAttribute(23, "Style", "grid-area: 1 / 1 / 2 / 2;");
                    slides.AddAttribute(24, "Transition", CarouselTransition.Custom);
                    slides.AddAttribute(25, "CustomTransitionEnter",
                        !AlreadySlided && slideIndex == 0 ? "" : CustomTransitionEnter(context));
                    slides.AddAttribute(26, "CustomTransitionExit", CustomTransitionExit(context));
                    slides.AddAttribute(27, "ChildContent", (RenderFragment)(content => BuildBanner(content, banner)));
                    // Keying by image keeps each CarouselItem bound to its banner. Blazor requires
                    // sibling keys to be distinct.
                    slides.SetKey(banner.Image);
                    slides.CloseComponent();
                }

                slides.CloseElement();
            }));
            builder.CloseComponent();
            return;
        }

        // Fallback for when no banner has an image. If PrimaryImage has no value either, nothing
        // is rendered.
        if (PrimaryImage.HasValue)
        {
            builder.OpenElement(52, "div");
            builder.AddAttribute(53, "class", "w-full h-full text-white hero " + ClassNames);
            builder.OpenComponent<Image>(54);
            builder.AddAttribute(55, "class", "h-full w-full");
            // Uses the resolved _width and _height, which are 2048 and 640 when neither parameter
            // was set.
            builder.AddAttribute(56, "Src",
                UrlHelper.ToImageUrl(PrimaryImage.Media.PublicUrl)
                    .SetQueryParams(new { width = _width, height = _height })
                    .ToString());
            builder.AddAttribute(57, "ObjectPosition", ObjectPosition.Center);
            builder.AddAttribute(58, "ObjectFit", ObjectFit.Cover);
            builder.AddAttribute(59, "Alt", PrimaryImage.Media.AltText);
            builder.CloseComponent();
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Builds one slide's body. A caller-supplied ChildContent replaces all of it; otherwise the
    /// slide shows the banner image, then a text overlay and an optional link.
    /// </summary>
    private void BuildBanner(RenderTreeBuilder builder, T banner)
    {
        if (ChildContent is not null)
        {
            builder.AddContent(28, ChildContent(banner));
            return;
        }

        builder.OpenComponent<ImageField>(29);
        builder.AddAttribute(30, "Model", banner.Image);
        builder.AddAttribute(31, "Width", _width);
        builder.AddAttribute(32, "ObjectPosition", ObjectPosition.Center);
        builder.AddAttribute(33, "Class", "h-full w-full");
        builder.CloseComponent();

        // The overlay is skipped only when both title and subtitle are null or blank. One
        // non-blank value is enough to render both the heading and the paragraph.
        if (string.IsNullOrWhiteSpace(banner.Title?.Value) && string.IsNullOrWhiteSpace(banner.SubTitle?.Value))
            return;

        builder.OpenElement(34, "div");
        builder.AddAttribute(35, "class", "banner-container absolute container flex justify-center flex-col inset-0 z-10 w-full");
        builder.OpenElement(36, "div");
        builder.AddAttribute(37, "class", "my-auto flex flex-col gap-y-4 lg:gap-y-6");
        builder.OpenElement(38, "div");
        builder.AddAttribute(39, "class", "flex flex-col gap-y-4 lg:gap-y-6");
        builder.OpenElement(40, "h1");
        builder.AddAttribute(41, "class", "banner-title drop-shadow max-w-[320px] md:max-w-[400px] xl:max-w-[684px] font-heading text-white text-6xl leading-6xl md:text-7xl md:leading-7xl xl:text-9xl xl:leading-9xl drop-shadow");
        builder.AddContent(42, banner.Title?.Value);
        builder.CloseElement();
        builder.OpenElement(44, "p");
        builder.AddAttribute(45, "class", "banner-description max-w-[320px] md:max-w-[400px] text-base lg:text-xl drop-shadow");
        builder.AddContent(46, banner.SubTitle?.Value);
        builder.CloseElement();
        builder.CloseElement();

        // The link needs a HeroRegionDto banner whose Content is non-null and has a value.
        if (banner is HeroRegionDto hero && (hero.Content?.HasValue ?? false))
        {
            var url = UrlHelper.Url(hero.Content);
            // Links that UrlHelper judges external open in a new tab; all others open in the
            // current one.
            var target = UrlHelper.IsExternalLink(url) ? "_blank" : "_self";

            builder.OpenElement(47, "a");
            builder.AddAttribute(48, "href", url);
            builder.AddAttribute(49, "class", "btn btn-secondary btn-md typography-button uppercase w-fit");
            builder.AddAttribute(50, "target", target);
            builder.AddContent(51, "Check it out");
            builder.CloseElement();
        }

        // Closes the inner flex div and the banner-container div opened above.
        builder.CloseElement();
        builder.CloseElement();
    }
}
