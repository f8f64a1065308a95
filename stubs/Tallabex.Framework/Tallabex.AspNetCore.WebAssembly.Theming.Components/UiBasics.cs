// Stand-in for the maker's basic UI components (Tallabex.AspNetCore.WebAssembly.Theming.Components):
// buttons, icons, images, cards and alert boxes that render plain HTML with merged classes and styles.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Text.RegularExpressions;
using OneOf;
using Tallabex.AspNetCore.Components.Alerts;
using Tallabex.Ordering.Menus.Dtos;
using Tallabex.Ordering.SuiteOrders;

namespace Tallabex.AspNetCore.WebAssembly.Theming.Components;

/// <summary>A component whose root element takes the Id, the merged classes and styles and the other captured attributes.</summary>
public abstract class ThemedComponent : BaseDomComponent
{
    private static readonly string[] Merged = { "class", "style" };

    protected string? Captured(string name)
        => Attributes?.FirstOrDefault(a => string.Equals(a.Key, name, StringComparison.OrdinalIgnoreCase)).Value?.ToString();

    /// <summary>The captured attributes other than class and style.</summary>
    protected IEnumerable<KeyValuePair<string, object>> OtherAttributes
        => Attributes?.Where(a => !Merged.Contains(a.Key, StringComparer.OrdinalIgnoreCase)) ?? Enumerable.Empty<KeyValuePair<string, object>>();

    protected static string? Join(params string?[] parts)
    {
        var value = string.Join(' ', parts.Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => p!.Trim()));
        return value.Length == 0 ? null : value;
    }

    protected static string? JoinStyle(params string?[] parts)
    {
        var value = string.Join("; ", parts.Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => p!.Trim().TrimEnd(';')));
        return value.Length == 0 ? null : value;
    }

    /// <summary>Adds the captured attributes, then id, class (own classes first) and style.</summary>
    protected internal void AddRootAttributes(RenderTreeBuilder builder, string? ownClass = null, string? ownStyle = null)
    {
        builder.AddMultipleAttributes(900, OtherAttributes);
        if (!string.IsNullOrEmpty(Id))
        {
            builder.AddAttribute(901, "id", Id);
        }
        builder.AddAttribute(902, "class", Join(ownClass, ClassNames, Captured("class")));
        builder.AddAttribute(903, "style", JoinStyle(ownStyle, StyleNames, Captured("style")));
    }

    /// <summary>A theme colour name ("primary", "surface-tertiary-darken") as CSS; literal colours pass through.</summary>
    protected static string? CssColor(string? color) => string.IsNullOrWhiteSpace(color)
        ? null
        : color.StartsWith('#') || color.StartsWith("rgb") || color.StartsWith("var(") || color is "transparent" or "currentColor"
            ? color
            : $"var(--palette-{color}, {color})";}

public enum ButtonType
{
    Button,
    Submit,
    Reset,
    /// <summary>The form's main button: it submits.</summary>
    Primary = Submit,
}

/// <summary>A button that is disabled and shows BusyText (or a spinner) while IsBusy.</summary>
public class Button : ThemedComponent
{
    [Parameter] public ButtonType ButtonType { get; set; } = ButtonType.Button;
    [Parameter] public bool IsBusy { get; set; }
    [Parameter] public bool IsEnabled { get; set; } = true;
    [Parameter] public string? BusyText { get; set; }
    [Parameter] public string? Text { get; set; }
    [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "type", ButtonType.ToString().ToLowerInvariant());
        AddRootAttributes(builder, IsBusy ? "busy" : null);
        builder.AddAttribute(2, "disabled", IsBusy || !IsEnabled);
        builder.AddAttribute(3, "aria-busy", IsBusy ? "true" : null);
        if (OnClick.HasDelegate)
        {
            builder.AddAttribute(4, "onclick", OnClick);
        }
        if (IsBusy)
        {
            builder.OpenComponent<Circle>(5);
            builder.AddComponentParameter(6, "Size", "1em");
            builder.AddComponentParameter(7, "Class", "mr-2");
            builder.CloseComponent();
        }
        if (IsBusy && BusyText is not null)
        {
            builder.AddContent(8, BusyText);
        }
        else
        {
            builder.AddContent(9, Text);
            builder.AddContent(10, ChildContent);
        }
        builder.CloseElement();
    }
}

/// <summary>A plain button (type from the captured attributes) with a spinner while Loading.</summary>
public class Btn : ThemedComponent
{
    [Parameter] public bool Loading { get; set; }
    [Parameter] public bool Disabled { get; set; }
    [Parameter] public EventCallback OnClick { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "type", "button");
        AddRootAttributes(builder, "btn");
        builder.AddAttribute(2, "disabled", Disabled || Loading);
        builder.AddAttribute(3, "aria-busy", Loading ? "true" : null);
        if (OnClick.HasDelegate)
        {
            builder.AddAttribute(4, "onclick", OnClick);
        }
        if (Loading)
        {
            builder.OpenComponent<Circle>(5);
            builder.AddComponentParameter(6, "Size", "1em");
            builder.AddComponentParameter(7, "Class", "mr-2");
            builder.CloseComponent();
        }
        builder.AddContent(8, ChildContent);
        builder.CloseElement();
    }
}

/// <summary>
/// An icon: font classes ("fas fa-user", "bi bi-download") give an &lt;i&gt;; a sprite reference
/// ("icons.svg#id"), svg markup ("&lt;path .../&gt;") or path data ("M12 2a10...", or any Path with a
/// ViewBox) give an svg.
/// </summary>
public class Icon : ThemedComponent
{
    [Parameter] public string? Path { get; set; }

    /// <summary>The same as Path.</summary>
    [Parameter] public string? Name { get; set; }

    /// <summary>A font-awesome size ("lg", "2x") or a CSS length.</summary>
    [Parameter] public string? Size { get; set; }
    [Parameter] public string? Color { get; set; }
    [Parameter] public string? ViewBox { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var path = Path ?? Name;
        if (string.IsNullOrWhiteSpace(path))
        {
            return;
        }
        var faSize = Size is { } s && Regex.IsMatch(s, "^(lg|sm|xs|xl|2xs|2xl|[0-9]+x)$") ? "fa-" + Size : null;
        var cssSize = faSize is null && Size is { Length: > 0 } ? $"font-size: {Size}; width: {Size}; height: {Size}" : null;
        var color = CssColor(Color) is { } c ? "color: " + c : null;
        var trimmed = path.Trim();
        var svg = trimmed.StartsWith('<') ? SvgKind.Markup
            : trimmed.Contains('#') ? SvgKind.Sprite
            : ViewBox is not null || Regex.IsMatch(trimmed, @"^[Mm]\s*[-0-9.]") ? SvgKind.PathData
            : (SvgKind?)null;
        if (svg is { } kind)
        {
            SvgIcon.BuildSvg(builder, kind, trimmed, ViewBox, () => AddRootAttributes(builder, Join("icon", faSize), JoinStyle(cssSize ?? "width: 1em; height: 1em", color)));
            return;
        }
        builder.OpenElement(0, "i");
        AddRootAttributes(builder, Join(path, faSize), JoinStyle(cssSize, color));
        builder.AddAttribute(1, "aria-hidden", "true");
        builder.CloseElement();
    }
}

internal enum SvgKind
{
    Sprite,
    Markup,
    PathData,
}

/// <summary>An svg: a &lt;use&gt; of a sprite symbol when IsSprite, else the given svg elements.</summary>
public class SvgIcon : ThemedComponent
{
    [Parameter] public string? Elements { get; set; }
    [Parameter] public bool IsSprite { get; set; }
    [Parameter] public string? ViewBox { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!string.IsNullOrWhiteSpace(Elements))
        {
            var kind = IsSprite || !Elements.TrimStart().StartsWith('<') ? SvgKind.Sprite : SvgKind.Markup;
            BuildSvg(builder, kind, Elements, ViewBox, () => AddRootAttributes(builder, "icon"));
        }
    }

    internal static void BuildSvg(RenderTreeBuilder builder, SvgKind kind, string content, string? viewBox, Action addAttributes)
    {
        builder.OpenRegion(0);
        builder.OpenElement(0, "svg");
        builder.AddAttribute(1, "xmlns", "http://www.w3.org/2000/svg");
        builder.AddAttribute(2, "fill", "currentColor");
        builder.AddAttribute(3, "aria-hidden", "true");
        if (kind != SvgKind.Sprite)
        {
            builder.AddAttribute(4, "viewBox", viewBox ?? "0 0 24 24");
        }
        addAttributes();
        switch (kind)
        {
            case SvgKind.Sprite:
                builder.OpenElement(5, "use");
                builder.AddAttribute(6, "href", content);
                builder.CloseElement();
                break;
            case SvgKind.PathData:
                builder.OpenElement(7, "path");
                builder.AddAttribute(8, "d", content);
                builder.CloseElement();
                break;
            default:
                builder.AddMarkupContent(9, content);
                break;
        }
        builder.CloseElement();
        builder.CloseRegion();
    }
}

public enum ObjectFit
{
    Fill,
    Contain,
    Container = Contain,
    Cover,
    None,
    ScaleDown,
}

public enum ObjectPosition
{
    Center,
    Top,
    Bottom,
    Left,
    Right,
}

/// <summary>An &lt;img&gt; with object-fit/position; Fluid makes it scale to its container's width.</summary>
public class Image : ThemedComponent
{
    [Parameter] public string? Src { get; set; }
    [Parameter] public string? Alt { get; set; }
    [Parameter] public string? Title { get; set; }
    [Parameter] public bool Fluid { get; set; }
    [Parameter] public bool Lazy { get; set; }
    [Parameter] public ObjectFit? ObjectFit { get; set; }
    [Parameter] public ObjectPosition? ObjectPosition { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder) => BuildImage(builder, this, Src, Alt, Title, Fluid, Lazy, ObjectFit, ObjectPosition);

    internal static void BuildImage(RenderTreeBuilder builder, ThemedComponent owner, string? src, string? alt, string? title, bool fluid, bool lazy, ObjectFit? fit, ObjectPosition? position)
    {
        builder.OpenElement(0, "img");
        builder.AddAttribute(1, "src", src);
        builder.AddAttribute(2, "alt", alt ?? string.Empty);
        builder.AddAttribute(3, "title", title);
        builder.AddAttribute(4, "loading", lazy ? "lazy" : null);
        var style = JoinStyle(
            fluid ? "max-width: 100%; height: auto" : null,
            fit is { } f ? "object-fit: " + (f == Components.ObjectFit.ScaleDown ? "scale-down" : f.ToString().ToLowerInvariant()) : null,
            position is { } p ? "object-position: " + p.ToString().ToLowerInvariant() : null);
        owner.AddRootAttributes(builder, null, style);
        builder.CloseElement();
    }
}

/// <summary>The picture of an order item (its own image, else the default picture for its type) or an image URL.</summary>
public class Img : ThemedComponent
{
    [Parameter] public OneOf<IHasImage, string> Image { get; set; }
    [Parameter] public string? Alt { get; set; }
    [Parameter] public ObjectFit? ObjectFit { get; set; }
    [Parameter] public ObjectPosition? ObjectPosition { get; set; }

    private string? Source => Image.Value switch
    {
        IHasImage { Image: { Length: > 0 } url } => url,
        IHasImage item => DefaultPicture(item.Type),
        string url => url,
        _ => null,
    };

    /// <summary>A neutral picture naming the type, for items without their own image.</summary>
    private static string DefaultPicture(SuitePackageTypeEnum type)
        => "data:image/svg+xml;utf8," + Uri.EscapeDataString(
            "<svg xmlns='http://www.w3.org/2000/svg' viewBox='0 0 160 120'><rect width='160' height='120' fill='#eceff1'/>"
            + $"<text x='80' y='66' font-family='sans-serif' font-size='14' text-anchor='middle' fill='#90a4ae'>{type}</text></svg>");

    protected override void BuildRenderTree(RenderTreeBuilder builder)
        => Components.Image.BuildImage(builder, this, Source, Alt, null, false, true, ObjectFit ?? Components.ObjectFit.Cover, ObjectPosition);
}

public class Card : ThemedComponent
{
    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected virtual string Part => "card flex flex-col";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        AddRootAttributes(builder, Part);
        builder.AddContent(1, ChildContent);
        builder.CloseElement();
    }
}

public class CardHeader : Card
{
    protected override string Part => "card-header flex items-center p-4 border-b";
}

public class CardContent : Card
{
    protected override string Part => "card-content p-4 flex-1";
}

public class CardFooter : Card
{
    protected override string Part => "card-footer flex items-center p-4 border-t";
}

/// <summary>A static alert box of a type (info by default); a Banner spans its container without rounding.</summary>
public class Alert : ThemedComponent
{
    [Parameter] public AlertType? Type { get; set; }
    [Parameter] public bool Banner { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var type = (Type ?? AlertType.Info).ToString().ToLowerInvariant();
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "role", "alert");
        AddRootAttributes(builder, Join($"alert alert-{type} p-4", Banner ? "alert-banner w-full" : "rounded"),
            $"border-left: 4px solid var(--palette-{(type == "danger" ? "error" : type)})");
        builder.AddContent(2, ChildContent);
        builder.CloseElement();
    }
}
