/*
 * Keeps the guest portal's content state on the client. The current page, site, menu and guest are
 * published as reactive properties for subscribers to observe. Routed pages are cached in a
 * concurrent dictionary keyed by slug, and generic content in one keyed by type id. SetPage caches
 * a page and then publishes it, while CachePage only stores it. RefreshGuest gets the guest
 * through the state service and publishes the result.
 */
using System.Collections.Concurrent;
using Flurl.Http;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Tallabex.AspNetCore.Components.Web;
using Tallabex.AspNetCore.Components.Web.Http;
using Tallabex.AspNetCore.WebAssembly.States;
using Tallabex.AspNetCore.WebAssembly.Location;
using Tallabex.AspNetCore.WebAssembly.Http.Client;
using Tallabex.Cms.Dtos;
using Tallabex.Cms.Sites;
using Tallabex.Cms.Models;
using Reactive.Bindings;
using Tallabex.GuestPortal.Guests.Dtos;
using System.Reactive.Disposables;

namespace Tallabex.GuestPortal.Shared.Stores;

public class ContentStore : DisposableObject, IContentStore
{
    private readonly ReactivePropertySlim<RoutedContentBaseDto> _currentPage;
    private readonly ReactivePropertySlim<HospitalitySiteDto> _site;
    private readonly ReactivePropertySlim<NavigationDto> _menu;
    private readonly ReactivePropertySlim<GuestDto> _currentGuest;

    public ContentStore(
        INavigationState navigation,
        IHttpClientProxy httpClientProxy,
        ICookieService cache,
        IStateService stateService,
        ILogger<ContentStore> logger)
    {
        this.Logger = logger;
        this.Navigation = navigation;
        this.Http = httpClientProxy;
        this.StateService = stateService;
        this.StorageService = cache;

        // Each property is registered with DisposeWith(this), so it is disposed together with the
        // store.
        this._currentPage = new ReactivePropertySlim<RoutedContentBaseDto>(mode: ReactivePropertyMode.Default).DisposeWith(this);
        this._site = new ReactivePropertySlim<HospitalitySiteDto>(mode: ReactivePropertyMode.Default).DisposeWith(this);
        this._menu = new ReactivePropertySlim<NavigationDto>(mode: ReactivePropertyMode.Default).DisposeWith(this);
        this._currentGuest = new ReactivePropertySlim<GuestDto>(mode: ReactivePropertyMode.Default).DisposeWith(this);
    }

    public INavigationState Navigation { get; }

    public IHttpClientProxy Http { get; }

    public IStateService StateService { get; }

    protected ICookieService StorageService { get; }

    protected ILogger<ContentStore> Logger { get; }

    public IReadOnlyReactiveProperty<RoutedContentBaseDto?> CurrentPage => this._currentPage;

    public IReadOnlyReactiveProperty<HospitalitySiteDto?> Site => this._site;

    public IReadOnlyReactiveProperty<NavigationDto?> Menu => this._menu;

    public IReadOnlyReactiveProperty<GuestDto?> CurrentGuest => this._currentGuest;

    /// <summary>
    /// Pages with a null or empty slug are stored under "home", and GetPage maps a null or empty
    /// slug the same way. So GetPage(null) and GetPage("") both find such a page.
    /// </summary>
    private ConcurrentDictionary<string, RoutedContentBaseDto> _pages = new();
    private ConcurrentDictionary<string, GenericContentDto> _contents = new();
    public void SetContent<T>(T? content) where T : GenericContentDto
    {
        if (content is not null)
        {
            // A later item with the same TypeId replaces the earlier one. Null content is ignored.
            this._contents[content.TypeId] = (GenericContentDto)(ContentBaseDto)content;
        }
    }

    /// <summary>
    /// Returns null when the type id is absent or the stored item is not a T.
    /// </summary>
    public T? GetContent<T>(string type) where T : GenericContentDto
        => this._contents.GetValueOrDefault(type) as T;

    public T? GetPage<T>(string? slug) where T : RoutedContentBaseDto
    {
        return this._pages.GetValueOrDefault(string.IsNullOrEmpty(slug) ? "home" : slug!) as T;
    }

    public void SetPage<T>(T? page) where T : RoutedContentBaseDto
    {
        // Caching comes before publishing, so a subscriber reacting to CurrentPage can already
        // read the page through GetPage. With a null page nothing is cached and CurrentPage
        // becomes null.
        this.CachePage(page);

        this._currentPage.Value = (RoutedContentBaseDto?)page;
    }

    public void CachePage<T>(T? page) where T : RoutedContentBaseDto
    {
        if (page is not null)
        {
            this._pages[string.IsNullOrEmpty(page!.Slug) ? "home" : page!.Slug!] = page;
        }
    }

    /// <summary>
    /// Only the page cache is emptied. CurrentPage and the content cache keep their values.
    /// </summary>
    public void ClearPages() => this._pages.Clear();

    public void SetSite(HospitalitySiteDto? site)
    {
        // A null site is replaced by an empty HospitalitySiteDto, so this method never publishes
        // null.
        this._site.Value = site ?? new HospitalitySiteDto();
    }

    public void SetMenu(NavigationDto? menu)
    {
        this._menu.Value = menu;
    }

    public async Task<GuestDto?> RefreshGuest()
    {
        try
        {
            // The state service is keyed by "GuestDto", and the factory's HTTP request uses a
            // memory cache entry that expires five seconds after it is added.
            this._currentGuest.Value = await this.StateService
                .GetOrAddValue<GuestDto?>(
                    nameof(GuestDto),
                    () => { return this.Http.Request("application-configuration/current-guest", "Api").ApplyMemoryCaching(new MemoryCacheEntryOptions() { AbsoluteExpirationRelativeToNow = TimeSpan.FromSeconds(value: 5) }).GetJsonAsync<GuestDto?>(); });

            return this._currentGuest.Value;

        }
        catch (Exception ex)
        {
            // On any failure the exception is logged and null is returned. CurrentGuest keeps its
            // previous value because the assignment never ran.
            this.Logger.LogingException(ex);
        }

        return default;
    }
}
