/*
 * Works out one image URL or falls back to EmptyImageSource, then emits a single lazily loaded img
 * that carries the caller's extra attributes, CSS classes, alt text and an optional
 * object-position style. The query only carries the sizes that were given:
 * NullValueHandling.Remove drops a null value, so Width 300 with no Height adds width=300 alone.
 */
using Tallabex.Cms.Fields;
using Tallabex.GuestPortal.Shared.Helpers;

namespace Tallabex.GuestPortal.Shared.ContentManagement.Fields;

/// <summary>
/// Renders a CMS image field as an img, resized through the width/height query; with no image it
/// renders EmptyImageSource, or nothing.
/// </summary>
public sealed class ImageField : BaseDomComponent
{
    [Inject] private UrlHelper UrlHelper { get; set; } = default!;

    [Parameter] public ImageFieldDto? Model { get; set; }

    [Parameter] public int? Width { get; set; }

    [Parameter] public int? Height { get; set; }

    [Parameter] public ObjectPosition? ObjectPosition { get; set; }

    [Parameter] public string? EmptyImageSource { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var source = Model?.HasValue == true
            ? new Url(UrlHelper.Url(Model)).SetQueryParams(new { width = Width, height = Height }, NullValueHandling.Remove).ToString()
            : EmptyImageSource;
        // An empty EmptyImageSource is treated the same as a missing one, so no img with an empty
        // src is ever emitted.
        if (string.IsNullOrEmpty(source))
        {
            return;
        }

        builder.OpenElement(0, "img");
        // The caller's attributes go first, so the class and src added after them win if
        // Attributes also holds those names.
        builder.AddMultipleAttributes(1, Attributes);
        builder.AddAttribute(2, "class", ClassNames);
        builder.AddAttribute(3, "src", source);
        // The alt text falls back from the media's alt text to its title and then to an empty
        // string, so every rendered img has an alt attribute.
        builder.AddAttribute(4, "alt", Model?.Media?.AltText ?? Model?.Media?.Title ?? string.Empty);
        builder.AddAttribute(5, "loading", "lazy");
        // The style value is the position's ToString text in lower case.
        if (ObjectPosition is { } position)
        {
            builder.AddAttribute(6, "style", $"object-position: {position.ToString().ToLowerInvariant()}");
        }
        builder.CloseElement();
    }
}
