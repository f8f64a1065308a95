// Stand-in for the maker's CMS generic content DTOs (Tallabex.Cms.Contents).
using Tallabex.Cms.Models;
using Tallabex.Cms.Regions;

namespace Tallabex.Cms.Contents;

/// <summary>The text of an error page (not found, unauthorized, internal error).</summary>
public class ErrorContentDto : GenericContentDto
{
    public SimpleContentRegionDto? Content { get; set; }
}

public class BannerContentDto : GenericContentDto
{
    public BannerRegionDto Banner { get; set; } = new();
}
