/*
 * Shows Items as a carousel of slides, putting several items on each slide and changing the number
 * per slide and the height with the window width. OnInitAsync first copies the parameters, then
 * rebuilds the slides whenever VisibleItemsCount, Items or the window size changes, and requests a
 * re-render after each rebuild. Next and Previous pass straight through to the _carousel field.
 */
using Microsoft.AspNetCore.Components;
using Reactive.Bindings;
using Tallabex.AspNetCore.Components;
using Tallabex.AspNetCore.Components.Web.BrowserWindowSize;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;

namespace Tallabex.GuestPortal.Shared.ContentManagement.Contents;

public sealed partial class Banners<T> :
    BaseView
{
    [Parameter]
    public List<T> Items { get; set; } = new();

    [Parameter]
    public int VisibleItemsCount { get; set; } = 1;

    [Parameter]
    public bool OutsideArrows { get; set; }

    [Parameter]
    public int? Height { get; set; }

    [Parameter]
    public RenderFragment<T>? ChildContent { get; set; }

    /// <summary>
    /// Each element is one slide of up to _visibleCount items. With 5 items and a count of 2, Chunk
    /// gives slides of 2, 2 and 1.
    /// </summary>
    private List<T[]> _banners = new();
    private ReactiveProperty<int> SelectedSlide;
    private bool AlreadySlided { get; set; }
    private int _visibleCount { get; set; }
    private int? _height { get; set; }
    private Carousel<string> _carousel = null!;

    public Banners()
    {
        SelectedSlide = new(mode: ReactivePropertyMode.DistinctUntilChanged);
    }
    private void Next()
    {
        _carousel.Next();
    }

    private void Previous()
    {
        _carousel.Previous();
    }

    protected override async Task OnInitAsync()
    {
        _visibleCount = VisibleItemsCount;
        _height = Height;

        ObserveParameter(() => VisibleItemsCount)
            .SubscribeAsync(async x =>
            {
                var size = await ResizeListener.GetBrowserWindowSize();
                Resize(size);
                await InvokeStateHasChanged();
            }).DisposeWith(this);

        ResizeListener.OnResize()
            .Subscribe(x =>
            {
                Resize(x);
                InvokeStateHasChanged();
            })
            .DisposeWith(this);

        ObserveParameter(() => Items)
            .SubscribeAsync(async x =>
            {
                // Uses the current _visibleCount, so a count set by Resize is kept. Chunk needs a
                // count of at least 1.
                _banners = Items.Chunk(_visibleCount).ToList();
                await InvokeStateHasChanged();
            })
            .DisposeWith(this);

        await base.OnInitAsync();

        SelectedSlide.Subscribe(x =>
        {
            if(!AlreadySlided)
            {
                // Becomes true the first time a slide index above 0 is selected, and is never
                // reset.
                AlreadySlided = x > 0;
            }
        })
        .DisposeWith(this);
    }

    private void Resize(BrowserWindowSize x)
    {
        // Below 768px a slide holds one item. Below 992px it holds at most two, so 4 gives 2 and 1
        // gives 1. Wider windows use VisibleItemsCount.
        _visibleCount = x.MatchMedia("(max-width: 767.98px)") ? 1 : x.MatchMedia("(max-width: 991.98px)") ? VisibleItemsCount > 2 ? 2 : VisibleItemsCount : VisibleItemsCount;

        // Uses the same breakpoints with fixed heights of 290 and 210. Wider windows fall back to
        // Height, which may be null.
        _height = x.MatchMedia("(max-width: 767.98px)") ? 290 : x.MatchMedia("(max-width: 991.98px)") ? 210 : Height;
        _banners = Items.Chunk(_visibleCount).ToList();
    }
}
