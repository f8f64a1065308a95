/*
 * Runs a site search whose text comes from the "q" query parameter and whose category comes from
 * the SelectedTab parameter, and reloads whenever either changes. Both subscriptions in
 * OnInitialized call LoadResults. LoadResults fetches the category list, builds a first-page
 * request and stores the response in searchResults for rendering. Tab clicks only navigate and
 * never call LoadResults themselves.
 */
using Flurl;
using Flurl.Http;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Tallabex.AspNetCore.Components;
using Tallabex.AspNetCore.WebAssembly.Location;
using Tallabex.AspNetCore.WebAssembly.Settings;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.AspNetCore.WebAssembly.Theming.Components.Enums;
using Tallabex.Cms;
using Tallabex.Cms.Core;
using Tallabex.Cms.Fields;
using Tallabex.Cms.Models;
using Tallabex.Cms.Pages;
using Tallabex.GuestPortal.Search.Dtos;
using Tallabex.SearchProvider;

namespace Tallabex.GuestPortal.Shared.Pages.Search
{
    public sealed partial class SearchPage : ContentPage<StandardPageDto>, IAsyncDisposable
    {
        private List<SearchResults>? searchResults;
        private IQueryParameter<string> SearchTermQuery = default!;
        private string[]? categories;
        [Parameter]
        public string? SelectedTab { get; set; }
        [Inject]
        private SearchRequestHelper SearchRequestHelper { get; set; } = default!;

        public SearchPage()
        {
            Slug = "search";
        }

        protected override void OnInitialized()
        {
            SearchTermQuery = Navigation.QueryProperty<string>("q");
            // Skip(1) drops the stream's first value, so only later tab changes reload here. This
            // reload uses the page-wide TokenSource token rather than a per-emission token.
            ObserveParameter(() => SelectedTab).Skip(1).SubscribeAsync(async _ =>
            {
                await LoadResults(TokenSource.Token);
                await InvokeStateHasChanged();
            }).DisposeWith(this);
            // SubscribeAsync supplies a cancellation token c for each value, and LoadResults
            // passes it to the HTTP call.
            SearchTermQuery.ValueStream.SubscribeAsync(async (x, c) =>
             {
                 await LoadResults(c);
                 await InvokeStateHasChanged();
             }).DisposeWith(this);
            base.OnInitialized();
        }

        private void Tab_Clicked(string name)
        {
            // Example: clicking "Events" while on search?q=golf navigates to search/Events?q=golf,
            // so the current search text is kept.
            var url = Slug.AppendPathSegment(name).SetQueryParams(Navigation.CurrentUrl.QueryParams);
            Navigation.NavigateTo(url);
        }

        public async Task LoadResults(CancellationToken cancellationToken)
        {
            IsLoading.TurnOn();

            // Categories are fetched on every load because the Video entry depends on a setting
            // that is read each time.
            categories = await SearchRequestHelper.GetCategories();

            // The request always asks for page 1 with 6 results. When no site is loaded, SiteId
            // falls back to Guid.Empty.
            var searchRequestDto = new SearchRequestDto()
            {
                Text = SearchTermQuery.Value,
                SiteId = ContentStore.Site.Value?.Id ?? Guid.Empty,
                Page = 1,
                PerPage = 6
            };

            // A non-blank tab narrows the search to that single category; otherwise every category
            // from GetCategories is sent.
            if (!string.IsNullOrWhiteSpace(SelectedTab))
            {
                searchRequestDto.Categories = new[] { SelectedTab };
            }
            else
            {
                searchRequestDto.Categories = categories;
            }

            try
            {
                // Flurl sends the DTO's properties as query parameters. Any exception, including
                // cancellation, goes to AlertErrorAsync and leaves the previous searchResults
                // unchanged.
                var response = await Http.Request("search", "Api").SetQueryParams(searchRequestDto).GetJsonAsync<SearchResponseDto>(cancellationToken: cancellationToken);
                searchResults = response.SearchResults;
            }
            catch (Exception ex)
            {
                await AlertErrorAsync(ex);
            }
            finally
            {
                IsLoading.TurnOff();
            }
        }

        /// <summary>
        /// Completes synchronously by delegating to Dispose.
        /// </summary>
        public ValueTask DisposeAsync()
        {
            Dispose();
            return ValueTask.CompletedTask;
        }
    }

    internal class SearchRequestHelper
    {
        private readonly ISettingProvider settingProvider;

        public SearchRequestHelper(ISettingProvider settingProvider)
        {
            this.settingProvider = settingProvider;
        }

        /// <summary>
        /// Returns the categories in a fixed order. Video is inserted before Other only when the
        /// ShowVideoCategory setting is true, giving five or six entries.
        /// </summary>
        public async Task<string[]> GetCategories()
        {
            var categories = new List<string>(4);
            categories.Add("Events");
            categories.Add("Hospitality Packages");
            categories.Add("Seasonal Packages");
            categories.Add("News & Articles");

            if (await settingProvider.IsTrueAsync("ShowVideoCategory"))
            {
                categories.Add("Video");
            }

            categories.Add("Other");

            return categories.ToArray();
        }
    }
}
