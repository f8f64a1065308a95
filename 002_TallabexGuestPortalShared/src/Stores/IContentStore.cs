/*
 * Declares a content cache with read-only reactive values for the current guest, site, page and
 * menu, and setters to replace them. It also declares get/set methods for pages looked up by slug
 * and for generic content looked up by type, plus a guest refresh.
 */
using System.Threading.Tasks;
using Reactive.Bindings;
using Tallabex.Cms.Dtos;
using Tallabex.Cms.Models;
using Tallabex.Cms.Sites;
using Tallabex.GuestPortal.Guests.Dtos;

namespace Tallabex.GuestPortal.Shared.Stores;

public interface IContentStore
{
	/// <summary>
	/// Read-only reactive values let consumers observe changes, while updates go through the setter
	/// methods.
	/// </summary>
	IReadOnlyReactiveProperty<GuestDto> CurrentGuest { get; }
	IReadOnlyReactiveProperty<HospitalitySiteDto> Site { get; }
	IReadOnlyReactiveProperty<RoutedContentBaseDto> CurrentPage { get; }
	IReadOnlyReactiveProperty<NavigationDto> Menu { get; }

	Task<GuestDto> RefreshGuest();
	T GetPage<T>(string slug) where T : RoutedContentBaseDto;
	void SetPage<T>(T page) where T : RoutedContentBaseDto;
	T GetContent<T>(string type) where T : GenericContentDto;
	void SetContent<T>(T content) where T : GenericContentDto;
	void SetSite(HospitalitySiteDto site);
	void SetMenu(NavigationDto menu);
	void ClearPages();
	void CachePage<T>(T page) where T : RoutedContentBaseDto;
}
