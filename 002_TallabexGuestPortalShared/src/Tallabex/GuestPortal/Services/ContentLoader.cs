/*
 * Loads CMS pages, posts and error content from the "content" endpoints of the "cms" HTTP client.
 * On WebAssembly, the public load methods first check the app content store. On a hit they return
 * the stored item at once and start a fresh fetch without awaiting it; that fetch's result is
 * dropped and only a fault is logged. The generic fetches and the content fetch go through the
 * state service's GetOrAddValue. Fetched pages and posts whose TypeId is "401", "403" or "404" are
 * turned into authorization or not-found exceptions.
 */
using System.Extensions;
using System.Runtime.InteropServices;
using Flurl;
using Flurl.Http;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Tallabex.AspNetCore.WebAssembly;
using Tallabex.AspNetCore.WebAssembly.Http.Client;
using Tallabex.AspNetCore.WebAssembly.Location;
using Tallabex.AspNetCore.WebAssembly.States;
using Tallabex.Cms.AttributeBuilder;
using Tallabex.Cms.Contents;
using Tallabex.Cms.Models;
using Tallabex.ExceptionHandling;
using Tallabex.GuestPortal.Shared.Stores;

namespace Tallabex.GuestPortal.Services;

public sealed class ContentLoader : IContentLoader
{
    private IStateService StateService { get; }
    /// <summary>
    /// Supplies the current URL, whose path is the default slug and whose query is used whenever no
    /// query is passed.
    /// </summary>
    private INavigationState Navigation { get; }
    private IHttpClientProxy Http { get; }
    private IContentStore AppStore { get; }
    private ILogger<ContentLoader> Logger { get; }
    /// <summary>
    /// Maps a "&lt;Page-Content header&gt;Dto" name to a model type for the untyped page fetch.
    /// </summary>
    private IOptions<ContentTypeBuilderDto> Options { get; }

    public ContentLoader(IStateService stateService, INavigationState navigation, IHttpClientProxy http,
        IContentStore appStore, ILogger<ContentLoader> logger, IOptions<ContentTypeBuilderDto> options)
    {
        StateService = stateService;
        Navigation = navigation;
        Http = http;
        AppStore = appStore;
        Logger = logger;
        Options = options;
    }

    public Task<TPageType> LoadPageAsync<TPageType>(
        CancellationToken cancellationToken = default) where TPageType : PageBaseDto, new()
    {
        // The leading slash is trimmed, so "/about" becomes "about" and the site root "/" becomes
        // "", which the fetch sends without a path parameter.
        return LoadPageAsync<TPageType>(Navigation.CurrentUrl.Path.TrimStart('/'), cancellationToken);
    }

    public async Task<TPageType> LoadPageAsync<TPageType>(
        string slug, CancellationToken cancellationToken = default,
        Dictionary<string, string> query = null) where TPageType : PageBaseDto, new()
    {
        // The store key carries the query string, so slug "news" with query page=2 gives a key
        // like "news?page=2" and each query variant is looked up separately.
        var key = slug + new Url().SetQueryParams(query);

        // The store is only read when running as WebAssembly; on any other architecture every call
        // goes straight to the fetch.
        if (RuntimeInformation.ProcessArchitecture == Architecture.Wasm)
        {
            var page = AppStore.GetPage<TPageType>(key);

            if (page != null)
            {
                // The discard and AndForget leave this refresh unawaited; its returned page is not
                // written back to the store here.
                _ = GetPageAsync<TPageType>(slug, cancellationToken, query)
                    .ContinueWith(x => { LogPageError(x); }, cancellationToken)
                    .AndForget();
                Logger.LogInformation($"Page is loaded from cache: {key}");

                return page;
            }
        }

        return await GetPageAsync<TPageType>(slug, cancellationToken, query);
    }

    /// <summary>
    /// Warms the store for a list of slugs, one awaited request at a time. Slugs already stored are
    /// skipped, and outside WebAssembly nothing happens.
    /// </summary>
    public async Task LoadAndCachePagesAsync(string[] slugs,
        CancellationToken cancellationToken = default)
    {
        if (RuntimeInformation.ProcessArchitecture == Architecture.Wasm)
        {
            foreach (var slug in slugs)
            {
                if (AppStore.GetPage<RoutedContentBaseDto>(slug) == null)
                {
                    // No query is passed, so each request takes the query parameters of the
                    // current URL.
                    var page = await GetPageAsync(slug, cancellationToken);
                    AppStore.CachePage(page);
                }
            }
        }
    }

    /// <summary>
    /// Untyped variant: the store lookup uses the bare slug, and the concrete DTO type is chosen
    /// from the response header rather than by the caller.
    /// </summary>
    public async Task<RoutedContentBaseDto> LoadPageAsync(string slug,
        CancellationToken cancellationToken = default, Dictionary<string, string> query = null)
    {
        if (RuntimeInformation.ProcessArchitecture == Architecture.Wasm)
        {
            var page = AppStore.GetPage<RoutedContentBaseDto>(slug);

            if (page != null)
            {
                _ = GetPageAsync(slug, cancellationToken, query)
                    .ContinueWith(x => { LogRoutedContentError(x); }, cancellationToken)
                    .AndForget();

                Logger.LogInformation($"Page is loaded from cache: {slug}");

                return page;
            }
        }

        return await GetPageAsync(slug, cancellationToken, query);
    }

    /// <summary>
    /// Same cache-then-refresh flow as LoadPageAsync, restricted to self-referencing PageDto types,
    /// with faults routed to LogArchiveError.
    /// </summary>
    public async Task<TPageType> LoadArchiveAsync<TPageType>(string slug,
        CancellationToken cancellationToken = default, Dictionary<string, string> query = null)
        where TPageType : PageDto<TPageType>, new()
    {
        var key = slug + new Url().SetQueryParams(query);

        if (RuntimeInformation.ProcessArchitecture == Architecture.Wasm)
        {
            var page = AppStore.GetPage<TPageType>(key);

            if (page != null)
            {
                _ = GetPageAsync<TPageType>(slug, cancellationToken, query)
                    .ContinueWith(x => { LogArchiveError(x); }, cancellationToken)
                    .AndForget();

                Logger.LogInformation($"Page is loaded from cache: {key}");

                return page;
            }
        }

        return await GetPageAsync<TPageType>(slug, cancellationToken, query);
    }

    private async Task<TPageType> GetPageAsync<TPageType>(string slug, CancellationToken cancellationToken = default,
        Dictionary<string, string> query = null) where TPageType : PageBaseDto, new()
    {
        // The state entry is keyed by slug alone, so the query does not become part of this key.
        var page = await StateService.GetOrAddValue(slug, async () =>
        {
            var request = Http.Request("content", "cms");
            // An empty slug or "/" means the root page, so no path parameter is added.
            if (!string.IsNullOrEmpty(slug) && slug != "/")
                request.SetQueryParams(new { path = slug }, NullValueHandling.Ignore);
            request.SetQueryParams(query ?? Navigation.CurrentUrl.QueryParams, NullValueHandling.Ignore);

            try
            {
                return await request.GetJsonAsync<TPageType>(cancellationToken);
            }
            catch (Exception e)
            {
                Logger.LogingException(e);
            }

            return new();
        });

        // The CMS reports access and missing-page outcomes as TypeId values in the body, and these
        // are converted to exceptions for the caller.
        if (page != null)
        {
            switch (page.TypeId)
            {
                case "401":
                case "403":
                    throw new AuthorizationException();
                case "404":
                    throw new NotFoundException();
            }
        }

        return page;
    }

    private async Task<RoutedContentBaseDto> GetPageAsync(string slug, CancellationToken cancellationToken = default,
        Dictionary<string, string> query = null)
    {
        // This request is not wrapped in the state service or a try/catch, so request failures
        // reach the caller or LogRoutedContentError.
        var request = Http.Request("content", "cms");
        if (!string.IsNullOrEmpty(slug) && slug != "/")
            request.SetQueryParams(new { path = slug }, NullValueHandling.Ignore);
        request.SetQueryParams(query ?? Navigation.CurrentUrl.QueryParams, NullValueHandling.Ignore);

        var response = await request.GetAsync(cancellationToken: cancellationToken);

        // For example, a "Page-Content" header of "Article" looks up "ArticleDto"; an unknown name
        // leaves the result null.
        var dtoName = response.Headers.FirstOrDefault("Page-Content") + "Dto";
        var pageType = Options.Value.GetModelType(dtoName);
        RoutedContentBaseDto page = null;
        if (pageType != null)
            page = await response.CallGenericMethodAsync<RoutedContentBaseDto>(pageType, "GetJsonAsync");

        return page;
    }

    public Task<TPostType> LoadPostAsync<TPostType>(CancellationToken cancellationToken = default)
        where TPostType : PostBaseDto, new()
    {
        // An empty page slug is passed and the current path serves as the post slug.
        return LoadPostAsync<TPostType>(string.Empty, Navigation.CurrentUrl.Path.TrimStart('/'), cancellationToken);
    }

    public async Task<TPostType> LoadPostAsync<TPostType>(string pageSlug, string slug,
        CancellationToken cancellationToken = default) where TPostType : PostBaseDto, new()
    {
        if (RuntimeInformation.ProcessArchitecture == Architecture.Wasm)
        {
            // Posts are stored under the bare post slug; the page slug plays no part in the
            // lookup.
            var page = AppStore.GetPage<TPostType>(slug);

            if (page != null)
            {
                _ = GetPostAsync<TPostType>(pageSlug, slug, cancellationToken)
                    .ContinueWith(x => { LogPostError(x); }, cancellationToken)
                    .AndForget();
                
                Logger.LogInformation($"Post is loaded from cache: {slug}");

                return page;
            }
        }

        return await GetPostAsync<TPostType>(pageSlug, slug, cancellationToken);
    }

    private async Task<TPostType> GetPostAsync<TPostType>(string pageSlug, string slug,
        CancellationToken cancellationToken = default) where TPostType : PostBaseDto, new()
    {
        // The state entry is keyed by the post type's name, not by either slug. With no try/catch,
        // fetch errors propagate.
        var page = await StateService.GetOrAddValue(typeof(TPostType).Name, async () =>
        {
            var request = Http.Request("content", "cms");
            request.SetQueryParams(new { pageSlug, slug }, NullValueHandling.Ignore);

            return await request.GetJsonAsync<TPostType>(cancellationToken);
        });

        if (page != null)
        {
            switch (page.TypeId)
            {
                case "401":
                case "403":
                    throw new AuthorizationException();
                case "404":
                    throw new NotFoundException();
            }
        }

        return page;
    }

    /// <summary>
    /// Fetches error-page content and always publishes the result to the app store, including when
    /// it comes from existing state.
    /// </summary>
    public async Task<TContentType> LoadContentAsync<TContentType>(string typeId, CancellationToken cancellationToken = default)
        where TContentType : GenericContentDto, new()
    {
        // Keyed by the content type's name, so typeId does not take part in this key.
        var content = await StateService.GetOrAddValue(typeof(TContentType).Name, async () =>
        {
            try
            {
                var request = Http.Request("content/error", "cms");

                // Only ErrorContentDto uses typeId in the URL, e.g. "500" gives content/error/500.
                // Every other type is replaced by the fixed PageNotFoundContent request.
                if (typeof(TContentType) == typeof(ErrorContentDto))
                {
                    request.AppendPathSegment(typeId);
                }
                else
                {
                    request = Http.Request("content/error/PageNotFoundContent", "cms");
                }

                return await request.GetJsonAsync<TContentType>(cancellationToken: cancellationToken);
            }
            catch (Exception e)
            {
                Logger.LogingException(e);
            }

            // On failure a blank instance is returned, carrying the requested typeId so callers
            // can still tell which error was asked for.
            return new() { TypeId = typeId };
        });

        AppStore.SetContent(content);

        return content;
    }

    /// <summary>
    /// Continuation for background page refreshes. Only a faulted task is logged, unwrapped from
    /// its AggregateException; completed or cancelled tasks are ignored.
    /// </summary>
    private void LogPageError<TPageType>(Task<TPageType> p) where TPageType : PageBaseDto, new()
    {
        switch (p.Status)
        {
            case TaskStatus.Faulted:
                Logger.LogingException(p.Exception.GetBaseException());
                break;
        }
    }

    /// <summary>
    /// Same fault-only logging for the untyped refresh started by LoadPageAsync(string).
    /// </summary>
    private void LogRoutedContentError(Task<RoutedContentBaseDto> p)
    {
        switch (p.Status)
        {
            case TaskStatus.Faulted:
                Logger.LogingException(p.Exception.GetBaseException());
                break;
        }
    }

    /// <summary>
    /// Same fault-only logging for archive refreshes.
    /// </summary>
    private void LogArchiveError<TPageType>(Task<TPageType> p) where TPageType : PageDto<TPageType>, new()
    {
        switch (p.Status)
        {
            case TaskStatus.Faulted:
                Logger.LogingException(p.Exception.GetBaseException());
                break;
        }
    }
    
    /// <summary>
    /// Same fault-only logging for post refreshes; faults from the state-service fetch surface
    /// here.
    /// </summary>
    private void LogPostError<TPostType>(Task<TPostType> p) where TPostType : PostBaseDto, new()
    {
        switch (p.Status)
        {
            case TaskStatus.Faulted:
                Logger.LogingException(p.Exception.GetBaseException());
                break;
        }
    }
}
