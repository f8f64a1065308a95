// Stand-in for the maker's CMS page DTOs (Tallabex.Cms.Pages).
using Tallabex.Cms.Fields;
using Tallabex.Cms.Models;
using Tallabex.Cms.Regions;

namespace Tallabex.Cms.Pages;

public class StandardPageDto : PageDto<StandardPageDto>;

public class HelpPageDto : PageDto<HelpPageDto>;

public class BlogPageDto : PageDto<BlogPageDto>
{
    public List<HeroRegionDto> Hero { get; set; } = new();
    /// <summary>The posts of the page asked for (query: pagenum, category, tag).</summary>
    public PostArchiveDto<PostInfoDto>? Archive { get; set; }
}

public static class AboutDto
{
    public class InformationRegionDto
    {
        public StringFieldDto? Title { get; set; }
        public HtmlFieldDto? Information { get; set; }
    }
}

public class AboutPageDto : PageDto<AboutPageDto>
{
    public AboutDto.InformationRegionDto? InformationRegion { get; set; }
}

public class ContactsPageDto : PageDto<ContactsPageDto>
{
    public ContactUsRegionDto? ContactUsRegion { get; set; }
    /// <summary>The enquiry types offered by the form.</summary>
    public List<StringFieldDto> Enquiries { get; set; } = new();
    public List<TeamMemberRegionDto> Team { get; set; } = new();
}

public class AccountPageDto : PageDto<AccountPageDto>
{
    public AccountSettingRegionDto? Settings { get; set; }
}
