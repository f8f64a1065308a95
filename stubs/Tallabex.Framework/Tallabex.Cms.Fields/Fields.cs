// Stand-in for the maker's CMS field DTOs (Tallabex.Cms.Fields).
using System.Diagnostics.CodeAnalysis;
using Tallabex.Cms.Core;
using Tallabex.Cms.Models;

namespace Tallabex.Cms.Fields;

public class SimpleField<T>
{
    public T? Value { get; set; }
}

public class StringFieldDto : SimpleField<string>;

public class HtmlFieldDto : SimpleField<string>;

public class MarkdownFieldDto : SimpleField<string>;

public class NumberFieldDto : SimpleField<int?>;

public class MediaFieldDto : IField
{
    public Guid? Id { get; set; }
    public MediaDto? Media { get; set; }

    [MemberNotNullWhen(true, nameof(Media))]
    public bool HasValue => Media is not null;
}

public class ImageFieldDto : MediaFieldDto;

public class AudioFieldDto : MediaFieldDto;

public class VideoFieldDto : MediaFieldDto;

/// <summary>An image with a caption.</summary>
public class BannerFieldDto : ImageFieldDto
{
    public string? Title { get; set; }
    public string? Description { get; set; }
}

public class PageFieldDto : IField
{
    public PageInfoDto? Page { get; set; }

    [MemberNotNullWhen(true, nameof(Page))]
    public bool HasValue => Page is not null;
}

public class PostFieldDto : IField
{
    public PostInfoDto? Post { get; set; }

    [MemberNotNullWhen(true, nameof(Post))]
    public bool HasValue => Post is not null;

    public string? GetTitle() => Post?.Title;
}

public class ContentFieldDto
{
    public ContentInfoDto? Content { get; set; }
}
