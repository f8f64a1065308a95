// Stand-in for the maker's CMS block DTOs (Tallabex.Cms.Blocks).
using System.Text.Json.Serialization;
using Tallabex.Cms.Fields;

namespace Tallabex.Cms.Blocks;

/// <summary>
/// A content block. JSON carries the block kind in "$type" (e.g. "HtmlBlock"); an unknown kind
/// reads as a plain BlockDto, which no component renders.
/// </summary>
[JsonPolymorphic(IgnoreUnrecognizedTypeDiscriminators = true)]
[JsonDerivedType(typeof(AudioBlockDto), "AudioBlock")]
[JsonDerivedType(typeof(BannerBlockDto), "BannerBlock")]
[JsonDerivedType(typeof(BannerGalleryBlockDto), "BannerGalleryBlock")]
[JsonDerivedType(typeof(ColumnBlockDto), "ColumnBlock")]
[JsonDerivedType(typeof(ContentBlockDto), "ContentBlock")]
[JsonDerivedType(typeof(FaqBlockDto), "FaqBlock")]
[JsonDerivedType(typeof(FaqsBlockDto), "FaqsBlock")]
[JsonDerivedType(typeof(HtmlBlockDto), "HtmlBlock")]
[JsonDerivedType(typeof(ImageBlockDto), "ImageBlock")]
[JsonDerivedType(typeof(ImageGalleryBlockDto), "ImageGalleryBlock")]
[JsonDerivedType(typeof(MarkdownBlockDto), "MarkdownBlock")]
[JsonDerivedType(typeof(PageBlockDto), "PageBlock")]
[JsonDerivedType(typeof(PostBlockDto), "PostBlock")]
[JsonDerivedType(typeof(QuoteBlockDto), "QuoteBlock")]
[JsonDerivedType(typeof(SeparatorBlockDto), "SeparatorBlock")]
[JsonDerivedType(typeof(TextBlockDto), "TextBlock")]
[JsonDerivedType(typeof(VideoBlockDto), "VideoBlock")]
public class BlockDto
{
    public string? Id { get; set; }

    /// <summary>The block kind, which is also the name of the component that renders it.</summary>
    [JsonIgnore]
    public string Type => GetType().Name.Replace("Dto", "");
}

/// <summary>A block holding child blocks.</summary>
public class BlockGroupDto : BlockDto
{
    public List<BlockDto> Items { get; set; } = new();
}

[JsonConverter(typeof(JsonStringEnumConverter<ImageAspect>))]
public enum ImageAspect
{
    Original,
    Square,
    Foursquare,
    Threesquare,
    Widescreen
}

public class AudioBlockDto : BlockDto
{
    public AudioFieldDto Body { get; set; } = new();
}

public class VideoBlockDto : BlockDto
{
    public VideoFieldDto Body { get; set; } = new();
}

public class ImageBlockDto : BlockDto
{
    public ImageFieldDto Body { get; set; } = new();
    public SimpleField<ImageAspect> Aspect { get; set; } = new();
}

public class BannerBlockDto : BlockDto
{
    public BannerFieldDto Body { get; set; } = new();
    public SimpleField<ImageAspect> Aspect { get; set; } = new();
}

public class BannerGalleryBlockDto : BlockGroupDto;

public class ImageGalleryBlockDto : BlockGroupDto;

public class ColumnBlockDto : BlockGroupDto;

public class FaqsBlockDto : BlockGroupDto
{
    public StringFieldDto? Title { get; set; }
    public ImageFieldDto? Icon { get; set; }
}

public class FaqBlockDto : BlockDto
{
    public StringFieldDto Question { get; set; } = new();
    public HtmlFieldDto Answer { get; set; } = new();
}

public class ContentBlockDto : BlockDto
{
    public ContentFieldDto Body { get; set; } = new();
}

public class HtmlBlockDto : BlockDto
{
    public HtmlFieldDto Body { get; set; } = new();
}

public class TextBlockDto : BlockDto
{
    public HtmlFieldDto Body { get; set; } = new();
}

public class MarkdownBlockDto : BlockDto
{
    public MarkdownFieldDto Body { get; set; } = new();
}

public class QuoteBlockDto : BlockDto
{
    public StringFieldDto Author { get; set; } = new();
    public StringFieldDto Body { get; set; } = new();
}

public class SeparatorBlockDto : BlockDto;

public class PageBlockDto : BlockDto
{
    public PageFieldDto Body { get; set; } = new();
}

public class PostBlockDto : BlockDto
{
    public PostFieldDto Body { get; set; } = new();
}
