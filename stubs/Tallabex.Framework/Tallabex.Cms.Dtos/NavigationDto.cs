// Stand-in for the maker's CMS navigation DTO (Tallabex.Cms.Dtos).
using Tallabex.Cms.Models;

namespace Tallabex.Cms.Dtos;

/// <summary>The site's menus.</summary>
public class NavigationDto
{
    public PageListDto[] Main { get; set; } = [];
    public PageListDto[] Abouts { get; set; } = [];
    public PageListDto[] Faqs { get; set; } = [];
    /// <summary>The pages of the "More" mega menu.</summary>
    public PageListDto[] SubMenu { get; set; } = [];
}
