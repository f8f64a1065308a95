// Stand-in for the maker's generic carousel (Tallabex.AspNetCore.Components): slides (CarouselItem)
// shown one at a time, with arrows, bullets and optional auto-cycling.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;

namespace Tallabex.AspNetCore.Components;

/// <summary>
/// A carousel; ChildContent gets true when the last move went forward (so slides can enter from the right).
/// The type parameter is the carousel's key type; markup uses the non-generic Theming.Components.Carousel.
/// </summary>
public class Carousel<T> : ThemedComponent, ICarousel
{
    private readonly List<CarouselItem> _items = new();
    private int _index;
    private int? _previous;
    private bool _forward = true;
    private CancellationTokenSource? _cycle;
    private CancellationTokenSource? _exit;
    private (bool, TimeSpan)? _cycleSettings;

    [Parameter] public int SelectedIndex { get; set; }
    [Parameter] public EventCallback<int> SelectedIndexChanged { get; set; }
    [Parameter] public bool AutoCycle { get; set; } = true;
    [Parameter] public TimeSpan AutoCycleTime { get; set; } = TimeSpan.FromSeconds(5);
    [Parameter] public bool ShowArrows { get; set; } = true;
    [Parameter] public bool ShowBullets { get; set; } = true;
    [Parameter] public string? ArrowsMargin { get; set; }
    [Parameter] public string? BulletsClass { get; set; }
    [Parameter] public RenderFragment? PreviousButtonTemplate { get; set; }
    [Parameter] public RenderFragment? NextButtonTemplate { get; set; }
    [Parameter] public RenderFragment<bool>? BulletTemplate { get; set; }
    [Parameter] public RenderFragment<bool>? ChildContent { get; set; }

    public int Count => _items.Count;

    protected override void OnParametersSet()
    {
        base.OnParametersSet();
        var restart = (AutoCycle, AutoCycleTime) != _cycleSettings;
        _cycleSettings = (AutoCycle, AutoCycleTime);
        if (SelectedIndex != _index && SelectedIndex >= 0 && (SelectedIndex < _items.Count || _items.Count == 0))
        {
            _forward = SelectedIndex > _index;
            _previous = _items.Count > 0 ? _index : null;
            _index = SelectedIndex;
            ClearPreviousLater();
            restart = true;
        }
        if (restart)
        {
            RestartCycle();
        }
    }

    public Task Next() => MoveToAsync(_items.Count == 0 ? 0 : (_index + 1) % _items.Count, true);

    public Task Previous() => MoveToAsync(_items.Count == 0 ? 0 : (_index - 1 + _items.Count) % _items.Count, false);

    public Task MoveTo(int index) => MoveToAsync(index, index >= _index);

    private async Task MoveToAsync(int index, bool forward)
    {
        if (index == _index || index < 0 || index >= _items.Count)
        {
            return;
        }
        _forward = forward;
        _previous = _index;
        _index = index;
        RestartCycle();
        ClearPreviousLater();
        await SelectedIndexChanged.InvokeAsync(index);
        await InvokeStateHasChanged();
        Refresh();
    }

    private void ClearPreviousLater()
    {
        _exit?.Cancel();
        var exit = _exit = new CancellationTokenSource();
        _ = Task.Delay(1000, exit.Token).ContinueWith(t =>
        {
            if (!t.IsCanceled)
            {
                _previous = null;
                Refresh();
            }
        }, TaskScheduler.Default);
    }

    private void RestartCycle()
    {
        _cycle?.Cancel();
        _cycle = null;
        if (!AutoCycle || AutoCycleTime <= TimeSpan.Zero)
        {
            return;
        }
        var cycle = _cycle = CancellationTokenSource.CreateLinkedTokenSource(TokenSource.Token);
        _ = Task.Delay(AutoCycleTime, cycle.Token).ContinueWith(t =>
        {
            if (!t.IsCanceled)
            {
                _ = InvokeAsync(async () =>
                {
                    if (_items.Count > 1)
                    {
                        await Next();
                    }
                    else
                    {
                        RestartCycle();
                    }
                });
            }
        }, TaskScheduler.Default);
    }

    private void Refresh()
    {
        foreach (var item in _items.ToArray())
        {
            _ = item.InvokeStateHasChanged();
        }
    }

    void ICarousel.Add(CarouselItem item)
    {
        _items.Add(item);
        _ = InvokeStateHasChanged();
    }

    void ICarousel.Remove(CarouselItem item)
    {
        _items.Remove(item);
        if (_index >= _items.Count && _items.Count > 0)
        {
            _index = _items.Count - 1;
        }
    }

    bool? ICarousel.IsSelected(CarouselItem item)
    {
        var position = _items.IndexOf(item);
        return position == _index ? true : position == _previous ? false : null;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        AddRootAttributes(builder, "carousel", "position: relative");
        builder.OpenComponent<CascadingValue<ICarousel>>(1);
        builder.AddComponentParameter(2, "Value", this);
        builder.AddComponentParameter(3, "IsFixed", true);
        builder.AddComponentParameter(4, "ChildContent", ChildContent?.Invoke(_forward));
        builder.CloseComponent();
        if (ShowArrows && _items.Count > 1)
        {
            BuildArrow(builder, 10, PreviousButtonTemplate, "left", "fa-chevron-left", Previous);
            BuildArrow(builder, 20, NextButtonTemplate, "right", "fa-chevron-right", Next);
        }
        if (ShowBullets && _items.Count > 1)
        {
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", Join("carousel-bullets flex justify-center", BulletsClass));
            for (var i = 0; i < _items.Count; i++)
            {
                var index = i;
                builder.OpenElement(32, "button");
                builder.AddAttribute(33, "type", "button");
                builder.AddAttribute(34, "aria-label", $"Slide {index + 1}");
                builder.AddAttribute(35, "aria-current", index == _index ? "true" : null);
                builder.AddAttribute(36, "style", "background: none; border: 0; padding: 0; cursor: pointer");
                builder.AddAttribute(37, "onclick", EventCallback.Factory.Create(this, () => MoveTo(index)));
                if (BulletTemplate is null)
                {
                    builder.AddMarkupContent(38, $"<span style=\"display:inline-block;margin:0 2px;width:10px;height:10px;border-radius:50%;background:currentColor;opacity:{(index == _index ? "1" : ".4")}\"></span>");
                }
                else
                {
                    builder.AddContent(39, BulletTemplate(index == _index));
                }
                builder.CloseElement();
            }
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    private void BuildArrow(RenderTreeBuilder builder, int sequence, RenderFragment? template, string side, string icon, Func<Task> move)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", $"carousel-arrow carousel-arrow-{side}");
        builder.AddAttribute(2, "style", $"position: absolute; top: 50%; transform: translateY(-50%); z-index: 10; cursor: pointer; {side}: {ArrowsMargin ?? "1em"}");
        builder.AddAttribute(3, "onclick", EventCallback.Factory.Create(this, move));
        if (template is null)
        {
            builder.AddMarkupContent(4, $"<button type=\"button\" aria-label=\"{(side == "left" ? "Previous" : "Next")}\"><i class=\"fa-solid {icon}\"></i></button>");
        }
        else
        {
            builder.AddContent(5, template);
        }
        builder.CloseElement();
        builder.CloseRegion();
    }

    protected override void Dispose(bool disposing)
    {
        _cycle?.Cancel();
        _exit?.Cancel();
        base.Dispose(disposing);
    }
}
