// Stand-in for the maker's CMS site DTOs (Tallabex.Cms.Sites).
using Tallabex.Cms.Fields;
using Tallabex.Cms.Regions;

namespace Tallabex.Cms.Sites;

public class HospitalitySiteDto
{
    public Guid Id { get; set; }
    public string? Title { get; set; }
    public string? Description { get; set; }
    public ImageFieldDto Logo { get; set; } = new();
    public bool PreviewModeIsEnabled { get; set; }
    /// <summary>In preview mode, package and event links go here when it is set.</summary>
    public string? ThirdPartySalesSiteUrl { get; set; }
    public HospitalitySiteContentDto? Content { get; set; }
}

public class HospitalitySiteContentDto
{
    public ContactRegionDto? Contacts { get; set; }
    public List<MetroStationRegionDto>? MetroStations { get; set; }
    public SocialRegionDto? Social { get; set; }
    public List<SponsorRegionDto>? Sponsors { get; set; }
    public List<LinkRegionDto>? TermsLinks { get; set; }
    public MarketingRegionDto? Marketing { get; set; }
    public TermsAndConditionsRegionDto? TermsAndConditions { get; set; }
    public SiteSettingsRegionDto? Settings { get; set; }
}
