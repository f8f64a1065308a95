/*
 * Keeps a search text box and the "q" query parameter in sync in both directions. Typing updates
 * SearchTerm, which is written to the query only after 300 ms without further input and only when
 * it differs from the last value passed on. A query change from navigation is copied back into
 * SearchTerm and triggers a re-render.
 */
using Microsoft.AspNetCore.Components;
using Reactive.Bindings;
using System;
using System.Reactive.Linq;
using Tallabex.AspNetCore.Components;
using Tallabex.AspNetCore.WebAssembly.Location;

namespace Tallabex.GuestPortal.Shared.Pages.Search
{
    public partial class SearchResultInput : BaseComponent
    {
        private IQueryParameter<string> SearchTermQuery = default!;
        private ReactivePropertySlim<string?> SearchTerm = default!;

        protected override void OnInitialized()
        {
            SearchTermQuery = Navigation.QueryProperty<string>("q");

            SearchTerm = new ReactivePropertySlim<string?>(SearchTermQuery.Value).DisposeWith(this);

            var searchTermParameter = Navigation.QueryProperty<string>("q");

            SearchTerm
                .Throttle(TimeSpan.FromMilliseconds(300))
                .DistinctUntilChanged()
                .Subscribe(x => SearchTermQuery.Value = x).DisposeWith(this);

            var SearchTermSubscription = searchTermParameter.ValueStream.Subscribe(x =>
            {
                SearchTerm.Value = x;
                InvokeAsync(StateHasChanged);
            });

            SearchTermSubscription.DisposeWith(this);

            base.OnInitialized();
        }
    }
}
