/*
 * Declares the inputs for a list of search results. EditorRequired makes the Razor compiler warn
 * when markup omits one, but null is still accepted.
 */
using Microsoft.AspNetCore.Components;
using System.Collections.Generic;
using Tallabex.SearchProvider;

namespace Tallabex.GuestPortal.Shared.Pages.Search
{
    public sealed partial class SearchResultsList
    {
        [Parameter, EditorRequired] public List<SearchResults>? SearchResults { get; set; }
        [Parameter, EditorRequired] public string? SearchTerm { get; set; }
        [Parameter, EditorRequired] public string? SearchCategory { get; set; }
    }
}
