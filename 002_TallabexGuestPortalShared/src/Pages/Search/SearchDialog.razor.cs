/*
 * Provides a search dialog. Opening it subscribes to the search term, throttled by 300 ms and
 * deduplicated, so each settled term runs LoadResults, which fetches up to six results for the
 * current site into searchResults. Closing it disposes that subscription. SetPosition reads the
 * bottom edge of ".second-bar" into Top and adds or removes the "relative" class on ".app" to
 * match IsOpen. It runs on every toggle and, after first render, on each window resize. GoToSearch
 * closes the dialog and navigates to the search page, passing the term as query parameter "q".
 */
using Reactive.Bindings;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Tallabex.AspNetCore.Components;
using Tallabex.AspNetCore.Components.Web.JSInterop;
using Tallabex.GuestPortal.Search.Dtos;
using Tallabex.GuestPortal.Shared.Helpers;
using Tallabex.GuestPortal.Shared.Icons;
using Tallabex.GuestPortal.Shared.Models;
using Tallabex.GuestPortal.Shared.Stores;
using Microsoft.AspNetCore.Components;
using System.Reactive.Subjects;
using Tallabex.SearchProvider;
using Flurl;
using Flurl.Http;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.AspNetCore.WebAssembly.Animation;
using Microsoft.AspNetCore.Components.Routing;

namespace Tallabex.GuestPortal.Shared.Pages.Search;

public sealed partial class SearchDialog : BaseDomComponent
{
    [Inject] UrlHelper UrlHelper { get; set; }
    [Inject] SearchRequestHelper SearchRequestHelper { get; set; }
    [Inject] IContentStore ContentStore { get; set; }

    bool IsOpen;
    double Top { get; set; }
    string HeightClass { get; set; }

    List<SearchResults> searchResults;

    ReactivePropertySlim<string> SearchTerm;

    IDisposable _disposable;

    public SearchDialog()
    {
        // DistinctUntilChanged ignores assigning the same term twice. RaiseLatestValueOnSubscribe
        // makes each new subscription in OpenModal receive the current term, so reopening reloads
        // results after the throttle without retyping.
        SearchTerm = new ReactivePropertySlim<string>(mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe).DisposeWith(this);
    }

    protected override void OnInitialized()
    {
        base.OnInitialized();
    }

    protected override Task OnFirstAfterRenderAsync()
    {
        ResizeListener.OnResize().SubscribeAsync(async x =>
        {
        	await SetPosition();
        	await InvokeStateHasChanged();
        }).DisposeWith(this);

        return base.OnFirstAfterRenderAsync();
    }

    void GoToSearch(string category)
    {
        IsOpen = false;
        // The search form passes no category (all results); Flurl refuses a null path segment.
        Navigation.NavigateTo("search"
            .AppendPathSegment(category ?? string.Empty)
            .SetQueryParam("q", SearchTerm.Value));
    }

    async Task OpenModal()
    {
        IsOpen = !IsOpen;

        // Disposing before resubscribing keeps at most one live subscription, and closing leaves
        // none.
        _disposable?.Dispose();

        if (IsOpen)
        {
            _disposable = SearchTerm
                         .Throttle(TimeSpan.FromMilliseconds(300))
                         .DistinctUntilChanged()
                         .SubscribeAsync(LoadResults).DisposeWith(this);
        }

        await SetPosition();
    }

    async Task SetPosition()
    {

        var header = await JSRunner.GetElementInfo(".second-bar");
        Top = header.BoundingClientRect.Bottom;

        if (IsOpen)
        {
            await JSRunner.AddClassAsync(".app", "relative");
        }
        else
        {
            await JSRunner.RemoveClassAsync(".app", "relative");
        }
    }

    public async Task LoadResults(string searchValue, CancellationToken cancellationToken)
    {
        IsLoading.TurnOn();
        await InvokeStateHasChanged();   
        var categories = await SearchRequestHelper.GetCategories();

        // SiteId falls back to Guid.Empty when no site is loaded. Page 1 with PerPage 6 asks only
        // for a six-item preview.
        var request = new SearchRequestDto
        {
            Text = searchValue,
            SiteId = ContentStore.Site.Value?.Id ?? Guid.Empty,
            Page = 1,
            PerPage = 6,
            Categories = categories,
        };

        try
        {
            // On any failure, searchResults keeps its previous value and the error is shown as an
            // alert. The finally block turns loading off in both cases.
            searchResults = (
            await Http.Request("search", "Api")
                .SetQueryParams(request)
                .GetJsonAsync<SearchResponseDto>(cancellationToken: cancellationToken))
                .SearchResults;
        }
        catch (Exception ex)
        {
            await this.AlertErrorAsync(ex);
        }
        finally
        {
            IsLoading.TurnOff();
            await InvokeStateHasChanged();   
        }

       
    }
}
