// Stand-in for the maker's CMS content models (Tallabex.Cms.Models).
using Tallabex.Cms.Blocks;
using Tallabex.Cms.Fields;

namespace Tallabex.Cms.Models;

/// <summary>The SEO fields of a routed page or post.</summary>
public interface IMetaDto
{
    string? Title { get; }
    string? MetaTitle { get; }
    string? MetaKeywords { get; }
    string? MetaDescription { get; }
    bool MetaIndex { get; }
    bool MetaFollow { get; }
    string? OgTitle { get; }
    string? OgDescription { get; }
    ImageFieldDto? OgImage { get; }
}

public class MediaDto
{
    public string? PublicUrl { get; set; }
    public string? Title { get; set; }
    public string? AltText { get; set; }
}

public class ContentBaseDto
{
    public Guid Id { get; set; }
    /// <summary>The content type; "401", "403" and "404" report an access or missing-page outcome.</summary>
    public string? TypeId { get; set; }
    public string? Title { get; set; }
}

/// <summary>Content that is not routed (error texts, banners), loaded by type.</summary>
public class GenericContentDto : ContentBaseDto;

/// <summary>A reference to a content item; TypeId names the component that renders it.</summary>
public class ContentInfoDto : ContentBaseDto;

public class RoutedContentBaseDto : ContentBaseDto, IMetaDto
{
    public string? Slug { get; set; }
    public string? Permalink { get; set; }
    public string? RedirectUrl { get; set; }
    public string? Excerpt { get; set; }
    public DateTime? Published { get; set; }
    public ImageFieldDto PrimaryImage { get; set; } = new();
    public List<BlockDto> Blocks { get; set; } = new();

    public string? MetaTitle { get; set; }
    public string? MetaKeywords { get; set; }
    public string? MetaDescription { get; set; }
    public bool MetaIndex { get; set; } = true;
    public bool MetaFollow { get; set; } = true;
    public string? OgTitle { get; set; }
    public string? OgDescription { get; set; }
    public ImageFieldDto? OgImage { get; set; }
}

public class PageBaseDto : RoutedContentBaseDto
{
    public string? NavigationTitle { get; set; }
    public bool IsStartPage { get; set; }
}

/// <summary>A page model; T is the page type itself.</summary>
public class PageDto<T> : PageBaseDto where T : PageDto<T>;

/// <summary>A page known only by its title and slug (pages that have no CMS content, page references).</summary>
public class PageInfoDto : PageBaseDto;

public class PostBaseDto : RoutedContentBaseDto
{
    public string? BlogTitle { get; set; }
    public string? BlogPermalink { get; set; }
    public TaxonomyDto? Category { get; set; }
}

/// <summary>A post as listed in an archive or referenced by a field.</summary>
public class PostInfoDto : PostBaseDto;

public class TaxonomyDto
{
    public string? Slug { get; set; }
}

/// <summary>One page of a blog's posts.</summary>
public class PostArchiveDto<T> where T : PostBaseDto
{
    public List<T> Posts { get; set; } = new();
    public int CurrentPage { get; set; }
    public int TotalPages { get; set; }
}

/// <summary>A page as listed in a navigation menu.</summary>
public class PageListDto
{
    public Guid Id { get; set; }
    public string? Title { get; set; }
    public string? Permalink { get; set; }
    public string? RedirectUrl { get; set; }
    public string? ImageUrl { get; set; }
}
