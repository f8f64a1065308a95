// Stand-in for the maker's carousel (Tallabex.AspNetCore.WebAssembly.Theming.Components): slides
// (CarouselItem) shown one at a time, with arrows, bullets and optional auto-cycling.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Tallabex.AspNetCore.WebAssembly.Animation;

namespace Tallabex.AspNetCore.WebAssembly.Theming.Components;

public enum CarouselTransition
{
    None,
    /// <summary>The default fade.</summary>
    Animation,
    /// <summary>The item's CustomTransitionEnter/CustomTransitionExit classes.</summary>
    Custom,
    CustomTransition = Custom,
}

/// <summary>What a CarouselItem needs from its carousel.</summary>
public interface ICarousel
{
    void Add(CarouselItem item);

    void Remove(CarouselItem item);

    /// <summary>Whether the item is the selected one, the one just left (being animated out) or neither.</summary>
    bool? IsSelected(CarouselItem item);
}

/// <summary>
/// The carousel that markup uses: Razor can't tell a generic and a non-generic component of one name apart,
/// so the generic one the code opens (Carousel&lt;string&gt;) lives in Tallabex.AspNetCore.Components.
/// </summary>
public class Carousel : Tallabex.AspNetCore.Components.Carousel<string>
{
}

/// <summary>One slide: shown (with its enter transition) when selected, animated out when just left, else hidden.</summary>
public class CarouselItem : ThemedComponent
{
    [CascadingParameter] public ICarousel? Parent { get; set; }
    [Parameter] public string? Color { get; set; }
    [Parameter] public CarouselTransition Transition { get; set; } = CarouselTransition.Animation;
    [Parameter] public string? CustomTransitionEnter { get; set; }
    [Parameter] public string? CustomTransitionExit { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void OnInitialized()
    {
        base.OnInitialized();
        Parent?.Add(this);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        bool? state = Parent is null ? true : Parent.IsSelected(this);
        var transition = Transition switch
        {
            CarouselTransition.Custom => state == true ? CustomTransitionEnter : CustomTransitionExit,
            CarouselTransition.Animation => AnimateBook.Build(state == true ? AnimateBook.FadingEntrances.FadeIn : AnimateBook.FadingExits.FadeOut),
            _ => null,
        };
        builder.OpenElement(0, "div");
        AddRootAttributes(builder, Join("carousel-item", state == true ? "active" : null, state is null ? null : transition),
            JoinStyle(CssColor(Color) is { } c ? "background: " + c : null, state is null ? "display: none" : null,
                state == false ? "pointer-events: none" : null));
        builder.AddAttribute(1, "aria-hidden", state == true ? "false" : "true");
        builder.AddContent(2, ChildContent);
        builder.CloseElement();
    }

    protected override void Dispose(bool disposing)
    {
        Parent?.Remove(this);
        base.Dispose(disposing);
    }
}
