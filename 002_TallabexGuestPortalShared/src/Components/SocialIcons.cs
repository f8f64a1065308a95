/*
 * Renders a "Find us on social" row of brand-icon links built from the site's social settings,
 * which are read once from the content store on initialization. Nothing is rendered when the site,
 * its content or its social block is null. A network's link appears only when its stored value is
 * non-empty. Every link opens in a new tab.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Tallabex.AspNetCore.Components;
using Tallabex.GuestPortal.Shared.Stores;

namespace Tallabex.GuestPortal.Shared.Components;

public class SocialIcons : BaseComponent
{
	[Inject]
	private IContentStore AppStore { get; set; }

	/// <summary>
	/// This is a snapshot taken in OnInitialized; later changes to the store's Site value are not
	/// reflected, because the component never subscribes.
	/// </summary>
	private Cms.Sites.HospitalitySiteDto Site { get; set; }

	protected override void OnInitialized()
	{
		Site = AppStore.Site.Value;

		base.OnInitialized();
	}

	protected override void BuildRenderTree(RenderTreeBuilder __builder)
	{
		// The null-conditional chain keeps a missing site or content from throwing. When any part
		// is null the whole block is skipped, heading included.
		if (Site?.Content?.Social != null)
		{
			// Sequence numbers are fixed per position and must stay unique within this method so
			// Blazor's diffing can match the elements between renders.
			__builder.OpenElement(0, "div");
			__builder.AddAttribute(1, "class", "flex flex-wrap items-center gap-3 social-icons");
			__builder.AddMarkupContent(2, "<span class=\"typography-body1 mr-1 2xl:mr-6\">Find us on social</span>\r\n\r\n        ");
			__builder.OpenElement(3, "div");
			__builder.AddAttribute(4, "class", "flex items-center gap-4");
			// Using ?.Value means a missing entry and an empty string both skip the link; every
			// network below follows the same check.
			if (!string.IsNullOrEmpty(Site.Content.Social.Facebook?.Value))
			{
				__builder.OpenElement(5, "a");
				// The stored value is used as the href exactly as given.
				__builder.AddAttribute(6, "href", Site.Content.Social.Facebook.Value);
				__builder.AddAttribute(7, "class", "group");
				// Every link gets target _blank and role button; only the class differs between
				// networks.
				__builder.AddAttribute(8, "target", "_blank");
				__builder.AddAttribute(9, "role", "button");
				__builder.AddMarkupContent(10, "<i class=\"fa-brands fa-facebook-f fa-2x transition group-hover:text-[#1877f2]\"></i>");
				__builder.CloseElement();
			}
			if (!string.IsNullOrEmpty(Site.Content.Social.Twitter?.Value))
			{
				__builder.OpenElement(11, "a");
				__builder.AddAttribute(12, "href", Site.Content.Social.Twitter.Value);
				__builder.AddAttribute(13, "class", "group");
				__builder.AddAttribute(14, "target", "_blank");
				__builder.AddAttribute(15, "role", "button");
				__builder.AddMarkupContent(16, "<i class=\"fa-brands fa-x-twitter fa-2x transition group-hover:text-[#1da1f2]\"></i>");
				__builder.CloseElement();
			}
			if (!string.IsNullOrEmpty(Site.Content.Social.Telegram?.Value))
			{
				__builder.OpenElement(17, "a");
				__builder.AddAttribute(18, "href", Site.Content.Social.Telegram.Value);
				// Telegram and Instagram get a fixed width and centred text; the other links use
				// only the group class.
				__builder.AddAttribute(19, "class", "group w-8 text-center");
				__builder.AddAttribute(20, "target", "_blank");
				__builder.AddAttribute(21, "role", "button");
				__builder.AddMarkupContent(22, "<i class=\"fa-brands fa-telegram fa-2x transition group-hover:text-[#0088cc]\"></i>");
				__builder.CloseElement();
			}
			if (!string.IsNullOrEmpty(Site.Content.Social.Instagram?.Value))
			{
				__builder.OpenElement(23, "a");
				__builder.AddAttribute(24, "href", Site.Content.Social.Instagram.Value);
				__builder.AddAttribute(25, "class", "group w-8 text-center");
				__builder.AddAttribute(26, "target", "_blank");
				__builder.AddAttribute(27, "role", "button");
				__builder.AddMarkupContent(28, "<i class=\"fa-brands fa-instagram fa-2x transition group-hover:text-[#c13584]\"></i>");
				__builder.CloseElement();
			}
			if (!string.IsNullOrEmpty(Site.Content.Social.Youtube?.Value))
			{
				__builder.OpenElement(29, "a");
				__builder.AddAttribute(30, "href", Site.Content.Social.Youtube.Value);
				__builder.AddAttribute(31, "class", "group");
				__builder.AddAttribute(32, "target", "_blank");
				__builder.AddAttribute(33, "role", "button");
				__builder.AddMarkupContent(34, "<i class=\"fa-brands fa-youtube fa-2x transition group-hover:text-[#f21d1d]\"></i>");
				__builder.CloseElement();
			}
			if (!string.IsNullOrEmpty(Site.Content.Social.TikTok?.Value))
			{
				__builder.OpenElement(35, "a");
				__builder.AddAttribute(36, "href", Site.Content.Social.TikTok.Value);
				__builder.AddAttribute(37, "class", "group");
				__builder.AddAttribute(38, "target", "_blank");
				__builder.AddAttribute(39, "role", "button");
				__builder.AddMarkupContent(40, "<i class=\"fa-brands fa-tiktok fa-2x transition group-hover:text-[#f21d1d]\"></i>");
				__builder.CloseElement();
			}
			__builder.CloseElement();
			// Closes the icon container and then the outer row, matching the two elements opened
			// above.
			__builder.CloseElement();
		}
	}
}
