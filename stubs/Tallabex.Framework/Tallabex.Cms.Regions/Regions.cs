// Stand-in for the maker's CMS region DTOs (Tallabex.Cms.Regions).
using Tallabex.Cms.Fields;

namespace Tallabex.Cms.Regions;

/// <summary>A heading and text on an optional background (error pages).</summary>
public class SimpleContentRegionDto
{
    public StringFieldDto Title { get; set; } = new();
    public HtmlFieldDto Content { get; set; } = new();
    public ImageFieldDto? Background { get; set; }
    public StringFieldDto? BackgroundColor { get; set; }
}

public class SimpleHeroRegionDto
{
    public ImageFieldDto Image { get; set; } = new();
    public StringFieldDto? Title { get; set; }
    public StringFieldDto? SubTitle { get; set; }
}

/// <summary>A hero slide that links to a page.</summary>
public class HeroRegionDto : SimpleHeroRegionDto
{
    public PageFieldDto? Content { get; set; }
}

/// <summary>A promotional banner that links to a post.</summary>
public class BannerRegionDto
{
    public ImageFieldDto Image { get; set; } = new();
    public StringFieldDto? Title { get; set; }
    public StringFieldDto? SubTitle { get; set; }
    public PostFieldDto Content { get; set; } = new();
    public StringFieldDto? ButtonTitle { get; set; }
}

public class ContactRegionDto
{
    public HtmlFieldDto? WorkTime { get; set; }
    public StringFieldDto? PhoneNumber { get; set; }
    public StringFieldDto? Email { get; set; }
    public StringFieldDto? Address { get; set; }
    public StringFieldDto? StadiumTitle { get; set; }
    public HtmlFieldDto? StadiumDescription { get; set; }
    public HtmlFieldDto? StadiumMoreInfo { get; set; }
    public HtmlFieldDto? Info { get; set; }
    public HtmlFieldDto? PremiumMembersPersonalDetailsLink { get; set; }
    public HtmlFieldDto? MbmGuestPersonalDetailsLink { get; set; }
}

/// <summary>The labels of the contact-us form.</summary>
public class ContactUsRegionDto
{
    public HtmlFieldDto? Info { get; set; }
    public HtmlFieldDto? InformationAndOffersCheckbox { get; set; }
    public HtmlFieldDto? TermsAndConditionsCheckbox { get; set; }
}

public class TeamMemberRegionDto
{
    public ImageFieldDto Avatar { get; set; } = new();
    public StringFieldDto Name { get; set; } = new();
    public StringFieldDto Position { get; set; } = new();
    public StringFieldDto Phone { get; set; } = new();
    public StringFieldDto Email { get; set; } = new();
}

/// <summary>The section titles of the account details form.</summary>
public class AccountSettingRegionDto
{
    public StringFieldDto PersonalSectionTitle { get; set; } = new();
    public StringFieldDto LastNameTitle { get; set; } = new();
    public StringFieldDto AddressSectionTitle { get; set; } = new();
    public StringFieldDto PaymentSectionTitle { get; set; } = new();
    public StringFieldDto MarketingSectionTitle { get; set; } = new();
}

public class MetroStationRegionDto
{
    public StringFieldDto Name { get; set; } = new();
    public StringFieldDto LineName { get; set; } = new();
    public ImageFieldDto? Icon { get; set; }
}

public class SocialRegionDto
{
    public StringFieldDto? Facebook { get; set; }
    public StringFieldDto? Twitter { get; set; }
    public StringFieldDto? Telegram { get; set; }
    public StringFieldDto? Instagram { get; set; }
    public StringFieldDto? Youtube { get; set; }
    public StringFieldDto? TikTok { get; set; }
}

public class SponsorRegionDto
{
    public StringFieldDto? Title { get; set; }
    public StringFieldDto? Link { get; set; }
    public ImageFieldDto Image { get; set; } = new();
    /// <summary>The footer row the sponsor shows on; none puts it in the last row.</summary>
    public NumberFieldDto? ShowOnRow { get; set; }
}

public class LinkRegionDto
{
    public StringFieldDto? Title { get; set; }
    public StringFieldDto? Link { get; set; }
}

public class MarketingRegionDto
{
    /// <summary>The label of the marketing consent checkbox.</summary>
    public StringFieldDto? ReceiveMarketingMaterials { get; set; }
}

public class TermsAndConditionsRegionDto
{
    public StringFieldDto? Title { get; set; }
    public HtmlFieldDto? Content { get; set; }
}

public class SiteSettingsRegionDto
{
    public ImageFieldDto? LoginLogo { get; set; }
}
