// Stand-in for the maker's animation helpers (Tallabex.AspNetCore.WebAssembly.Animation): class names
// for the animate.css-style keyframes in wwwroot/animate.css, and a component that animates its content.
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Tallabex.AspNetCore.WebAssembly.Animation;

public static class AnimateBook
{
    public const string Animated = "animate__animated";

    /// <summary>The classes that run <paramref name="animation"/> on an element, e.g. "animate__animated animate__fadeIn".</summary>
    public static string Build(string animation) => $"{Animated} {animation}";

    public static string Faster(string animation) => $"{animation} animate__faster";

    public static class FadingEntrances
    {
        public const string FadeIn = "animate__fadeIn";
        public const string FadeInDown = "animate__fadeInDown";
        public const string FadeInLeft = "animate__fadeInLeft";
        public const string FadeInRight = "animate__fadeInRight";
        public const string FadeInUp = "animate__fadeInUp";
    }

    public static class FadingExits
    {
        public const string FadeOut = "animate__fadeOut";
        public const string FadeOutLeft = "animate__fadeOutLeft";
        public const string FadeOutRight = "animate__fadeOutRight";
    }

    public static class RotatingEntrances
    {
        public const string RotateIn = "animate__rotateIn";
    }

    public static class ZoomEntrances
    {
        public const string ZoomIn = "animate__zoomIn";
    }
}

/// <summary>An animation of the keyframes named <see cref="Name"/> (the animate.css name).</summary>
public sealed record AnimationEffect(string Name)
{
    public string CssClass => "animate__" + Name;
}

public static class Effect
{
    public static readonly AnimationEffect FadeIn = new("fadeIn");
    public static readonly AnimationEffect FadeOut = new("fadeOut");
    public static readonly AnimationEffect RubberBand = new("rubberBand");
}

/// <summary>Wraps its content in a div that plays <see cref="Effect"/> for <see cref="Speed"/> after <see cref="Delay"/>.</summary>
public sealed class Animation : ComponentBase
{
    [Parameter] public AnimationEffect? Effect { get; set; }
    [Parameter] public TimeSpan Speed { get; set; } = TimeSpan.FromSeconds(1);
    [Parameter] public TimeSpan Delay { get; set; }
    [Parameter] public string? Class { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var classes = Effect is null ? Class : $"{AnimateBook.Animated} {Effect.CssClass} {Class}".TrimEnd();
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", classes);
        builder.AddAttribute(2, "style", string.Create(CultureInfo.InvariantCulture,
            $"animation-duration:{Speed.TotalMilliseconds}ms;animation-delay:{Delay.TotalMilliseconds}ms"));
        builder.AddContent(3, ChildContent);
        builder.CloseElement();
    }
}
