// Stand-in for the maker's loading components (Tallabex.AspNetCore.WebAssembly.Theming.Components):
// a loading indicator around content, skeleton placeholders, CSS spinners (components.css) and an overlay.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Tallabex.AspNetCore.WebAssembly.Animation;

namespace Tallabex.AspNetCore.WebAssembly.Theming.Components;

/// <summary>
/// Shows the indicator instead of the content while Initializing, the faulted template when IsFaulted,
/// and the content with the indicator over it while Visible or Processing.
/// </summary>
public class LoadingIndicator : ThemedComponent
{
    [Parameter] public bool Initializing { get; set; }
    [Parameter] public bool Visible { get; set; }
    [Parameter] public bool Processing { get; set; }
    [Parameter] public bool IsFaulted { get; set; }
    [Parameter] public bool FadeIn { get; set; }
    [Parameter] public string? IndicatorClass { get; set; }
    [Parameter] public string? InitializingClass { get; set; }
    [Parameter] public RenderFragment? IndicatorTemplate { get; set; }
    [Parameter] public RenderFragment? ProcessingTemplate { get; set; }
    [Parameter] public RenderFragment? FaultedContentTemplate { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        AddRootAttributes(builder, Join("loading-indicator relative", Initializing ? InitializingClass : null));
        builder.AddAttribute(1, "aria-busy", Initializing || Visible || Processing ? "true" : "false");
        if (IsFaulted)
        {
            builder.AddContent(2, FaultedContentTemplate);
        }
        else if (Initializing)
        {
            BuildIndicator(builder, IndicatorTemplate, null);
        }
        else
        {
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", FadeIn ? AnimateBook.Build(AnimateBook.FadingEntrances.FadeIn) : null);
            builder.AddContent(5, ChildContent);
            builder.CloseElement();
            if (Visible || Processing)
            {
                BuildIndicator(builder, Processing && ProcessingTemplate is not null ? ProcessingTemplate : IndicatorTemplate,
                    "position: absolute; inset: 0; z-index: 10; background: rgba(255,255,255,.5)");
            }
        }
        builder.CloseElement();
    }

    private void BuildIndicator(RenderTreeBuilder builder, RenderFragment? template, string? style)
    {
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", Join("loading-indicator-spinner flex items-center justify-center", IndicatorClass));
        builder.AddAttribute(12, "style", JoinStyle("display: flex; align-items: center; justify-content: center; min-height: 4rem", style));
        builder.AddAttribute(13, "role", "status");
        if (template is null)
        {
            builder.OpenComponent<CircleFade>(14);
            builder.AddComponentParameter(15, "Color", "primary");
            builder.AddComponentParameter(16, "Size", "48px");
            builder.CloseComponent();
        }
        else
        {
            builder.AddContent(17, template);
        }
        builder.CloseElement();
    }
}

public enum SkeletonType
{
    Text,
    Rectangle,
    Circle,
    Shimmer,
}

public enum SkeletonAnimation
{
    None,
    Pulse,
    Wave,
}

/// <summary>A grey placeholder block of the given size that pulses or shimmers.</summary>
public class Skeleton : ThemedComponent
{
    [Parameter] public SkeletonType SkeletonType { get; set; } = SkeletonType.Text;
    [Parameter] public SkeletonAnimation Animation { get; set; } = SkeletonAnimation.Pulse;
    [Parameter] public string? Width { get; set; }
    [Parameter] public string? Height { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "span");
        AddRootAttributes(builder,
            $"skeleton skeleton-{SkeletonType.ToString().ToLowerInvariant()} skeleton-{Animation.ToString().ToLowerInvariant()}",
            JoinStyle("display: block", Width is null ? null : "width: " + Width, Height is null ? null : "height: " + Height,
                SkeletonType == SkeletonType.Circle ? "border-radius: 50%" : "border-radius: 4px"));
        builder.AddAttribute(1, "aria-hidden", "true");
        builder.CloseElement();
    }
}

/// <summary>The base of the CSS spinners: a Size and a theme Color, optionally centred in its container.</summary>
public abstract class Spinner : ThemedComponent
{
    [Parameter] public string? Color { get; set; }
    [Parameter] public string Size { get; set; } = "40px";
    [Parameter] public bool Center { get; set; }

    protected abstract string Kind { get; }

    protected virtual int Parts => 0;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "span");
        AddRootAttributes(builder, "spinner spinner-" + Kind,
            JoinStyle($"width: {Size}; height: {Size}; color: {CssColor(Color) ?? "currentColor"}",
                Center ? "position: absolute; top: 50%; left: 50%; transform: translate(-50%, -50%)" : null));
        builder.AddAttribute(1, "role", "status");
        builder.AddAttribute(2, "aria-label", "Loading");
        for (var i = 0; i < Parts; i++)
        {
            builder.OpenElement(3, "span");
            builder.AddAttribute(4, "style", $"--i: {i}");
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}

/// <summary>A spinning ring.</summary>
public class Circle : Spinner
{
    protected override string Kind => "circle";
}

/// <summary>A ring of dots fading in turn.</summary>
public class CircleFade : Spinner
{
    protected override string Kind => "circle-fade";

    protected override int Parts => 12;
}

/// <summary>Bars rising and falling in a wave.</summary>
public class Wave : Spinner
{
    protected override string Kind => "wave";

    protected override int Parts => 5;
}

/// <summary>
/// A backdrop over the page (or, Absolute, over the positioned parent) while Visible. Its z-index is low (5)
/// so that the panel it belongs to, a positioned sibling such as the search dialog's (z-10), lies above it.
/// </summary>
public class Overlay : ThemedComponent
{
    private bool _locked;

    [Inject] private IJSRuntime JS { get; set; } = default!;

    [Parameter] public bool Visible { get; set; }
    [Parameter] public bool Absolute { get; set; }
    [Parameter] public bool LightBackground { get; set; }
    [Parameter] public bool LockScroll { get; set; }
    [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);
        var lockNow = LockScroll && Visible;
        if (lockNow != _locked)
        {
            _locked = lockNow;
            await JS.InvokeVoidAsync("tallabex.lockScroll", lockNow);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!Visible)
        {
            return;
        }
        builder.OpenElement(0, "div");
        AddRootAttributes(builder, "overlay",
            $"position: {(Absolute ? "absolute" : "fixed")}; inset: 0; z-index: 5; display: flex; align-items: center; justify-content: center; "
            + $"background: {(LightBackground ? "rgba(255,255,255,.6)" : "rgba(0,0,0,.5)")}");
        if (OnClick.HasDelegate)
        {
            builder.AddAttribute(1, "onclick", OnClick);
        }
        builder.AddContent(2, ChildContent);
        builder.CloseElement();
    }

    protected override void Dispose(bool disposing)
    {
        if (_locked)
        {
            _ = JS.InvokeVoidAsync("tallabex.lockScroll", false).AsTask();
        }
        base.Dispose(disposing);
    }
}
