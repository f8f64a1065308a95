/*
 * Shows one category's search hits as a heading with a result count, a two-column grid of result
 * items and a pager, and fetches other pages of that category on demand. The pager draws page
 * buttons in blocks of five and reports a zero-based page index through its PageChanged callback.
 * CategoryResultsList stores that index in currentPage, and LoadResults requests the page from the
 * search API at six hits per page, replacing SearchResults with the first result set returned.
 * Nothing is rendered until SearchResults holds a value.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.GuestPortal.Search.Dtos;
using Tallabex.GuestPortal.Shared.Helpers;
using Tallabex.GuestPortal.Shared.Stores;
using Tallabex.Grid;
using Tallabex.SearchProvider;
using System.Linq;
using Tallabex.Grid.Blazor;

namespace Tallabex.GuestPortal.Shared.Pages.Search;


public sealed class CategoryResultsList : BaseDomComponent
{
    [Inject]
    public UrlHelper UrlHelper { get; set; } = default!;

    [Inject]
    private IContentStore ContentStore { get; set; } = default!;

    [CascadingParameter]
    public SearchPage SearchPage { get; set; } = default!;

    [Parameter, EditorRequired]
    public SearchResults SearchResults { get; set; } = default!;

    [Parameter, EditorRequired]
    public string SearchTerm { get; set; } = default!;

    [Parameter, EditorRequired]
    public string SearchCategory { get; set; } = default!;

    /// <summary>
    /// Zero-based index of the page being shown; it starts at 0, so the first request built from it
    /// asks the server for page 1.
    /// </summary>
    private int currentPage;

    /// <summary>
    /// Runs when Pagination reports a click; the index has to be stored before LoadResults because
    /// the request is built from currentPage.
    /// </summary>
    private async Task PageChanged(int page)
    {
        currentPage = page;
        await LoadResults();
    }

    /// <summary>
    /// Re-queries the same term and category for currentPage and swaps in the new hits; on any
    /// exception the error goes to AlertErrorAsync and the previous SearchResults stay in place.
    /// </summary>
    public async Task LoadResults()
    {
        // The server page is one-based, so index 2 is sent as Page 3; PerPage 6 matches
        // Pagination.ItemsPerPage, which the viewed-count text depends on. With no site loaded,
        // SiteId falls back to Guid.Empty.
        var searchRequest = new SearchRequestDto
        {
            Text = SearchTerm,
            SiteId = ContentStore.Site.Value?.Id ?? Guid.Empty,
            Page = currentPage + 1,
            Categories = new []{SearchCategory},
            PerPage = 6,
        };
        
        try
        {
            var response = 
                await 
                Http.Request("search", "Api").SetQueryParams(searchRequest)
                .GetJsonAsync<SearchResponseDto>();
            
            // Only the first result set is used because the request names a single category; an
            // empty list yields null, which makes BuildRenderTree render nothing.
            SearchResults= response.SearchResults.FirstOrDefault();
        }
        catch (Exception ex)
        {
            await this.AlertErrorAsync(ex);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Nothing is drawn before results arrive or after a response carried no result sets.
        if (SearchResults is null)
        {
            return;
        }

        builder.OpenElement(0, "h3");
        builder.AddAttribute(1, "class", "flex items-center font-heading typography-body1 text-xl lg:text-2xl gap-2 mt-10 mb-6");
        builder.AddContent(2, SearchCategory);
        builder.AddMarkupContent(3, " ");
        builder.OpenElement(4, "span");
        builder.AddAttribute(5, "class", "search-results-counter");
        builder.AddContent(6, "(");
        builder.AddContent(7, SearchResults.NumberOfResultsFound);
        builder.AddContent(8, ")");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(9, "section");
        builder.AddAttribute(10, "class", "flex-1 grid gap-6 lg:grid-cols-2");
        foreach (var entity in SearchResults.Hits)
        {
            builder.OpenComponent<SearchResultItem>(11);
            builder.AddAttribute(12, "Entity", entity);
            // Keying by Id lets Blazor match result items by entity rather than by position when a
            // new page replaces the hits.
            builder.SetKey(entity.Id);
            builder.CloseComponent();
        }
        builder.CloseElement();

        builder.OpenComponent<Pagination>(13);
        // Clamps the index so the pager never receives a negative page.
        builder.AddAttribute(14, "CurrentPageIndex", Math.Max(currentPage, 0));
        builder.AddAttribute(15, "TotalItemCount", SearchResults.NumberOfResultsFound);
        builder.AddAttribute(16, "TotalPages", SearchResults.TotalPages);
        // Routes the pager's zero-based index back into PageChanged, which reloads this
        // component's results.
        builder.AddAttribute(17, "PageChanged", EventCallback.Factory.Create<int>(this, page => PageChanged(page)));
        builder.CloseComponent();
    }
}

/// <summary>
/// Renders a numbered page bar for a zero-based CurrentPageIndex, with arrows that move through
/// blocks of VisibleCount page buttons and jump to a page in the new block.
/// </summary>
public sealed class Pagination : ComponentBase
{
    [Inject]
    NavigationManager NavigationManager { get; set; } = default!;

    /// <summary>
    /// Page size used only for the "You've viewed" text; it has to match the PerPage value of the
    /// search request for that count to be right.
    /// </summary>
    private const int ItemsPerPage = 6;
    private const int MaxVisibleCount = 5;
    private const int VisibleCount = 5;

    /// <summary>
    /// One-based number of the block of five page buttons on screen: block 1 covers indexes 0 to 4
    /// and block 2 covers 5 to 9. It changes only through the arrow buttons.
    /// </summary>
    private int CurrentVisiblePage = 1;

    [Parameter, EditorRequired]
    public int CurrentPageIndex { get; set; }

    [Parameter, EditorRequired]
    public int TotalPages { get; set; }

    [Parameter, EditorRequired]
    public int TotalItemCount { get; set; }

    [Parameter]
    public EventCallback<int> PageChanged { get; set; }


    private string? PageButtonClass(int pageIndex) => CurrentPageIndex == pageIndex
        ? "bg-primary text-primary-text"
        : null;

    private string? AriaCurrentValue(int pageIndex) => CurrentPageIndex == pageIndex
        ? "page"
        : null;

    /// <summary>
    /// Updates the highlighted page immediately, then lets the parent load the data for idx.
    /// </summary>
    private async Task GoToPage(int idx)
    {
        CurrentPageIndex = idx;
        await PageChanged.InvokeAsync(idx);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "grid-paginator pt-6 grid place-content-center gap-y-4");

        if (TotalPages > 1)
        {
            builder.OpenElement(2, "span");
            builder.AddAttribute(3, "class", "typography-body1 text-sm text-center");
            builder.AddContent(4, "You've viewed ");
            // Caps the count at the total: with index 2 and 14 items, min(6 × 3, 14) gives 14.
            builder.AddContent(5, Math.Min(ItemsPerPage * (CurrentPageIndex + 1), TotalItemCount));
            builder.AddContent(6, " of ");
            builder.AddContent(7, TotalItemCount);
            builder.AddContent(8, " items");
            builder.CloseElement();

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "grid grid-flow-col auto-cols-max gap-6 mx-auto");

            builder.OpenElement(11, "button");
            builder.AddAttribute(12, "type", "button");
            // Previous is disabled on the first block because nothing comes before index 0.
            builder.AddAttribute(13, "disabled", CurrentVisiblePage == 1);
            builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => PreviousIndex()));
            builder.AddAttribute(15, "class", "btn-icon bg-background text-text-primary rounded-full transition hover:opacity-70 w-7 h-7");
            builder.AddMarkupContent(16, "<i class=\"fa-solid fa-chevron-left\"></i>");
            builder.CloseElement();

            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "flex items-center gap-2");
            // Index of the block's first page: block 3 gives 3 × 5 − 5 = 10. With 12 pages the
            // range count is min(12 − 10, 5) = 2, so buttons for indexes 10 and 11 appear,
            // labelled 11 and 12.
            var firstVisibleIndex = CurrentVisiblePage * VisibleCount - VisibleCount;
            foreach (var i in Enumerable.Range(firstVisibleIndex, Math.Min(TotalPages - firstVisibleIndex, VisibleCount)))
            {
                // The lambda binds this iteration's index, so each button reports its own page.
                var capturedIndex = i;
                builder.OpenElement(19, "button");
                builder.AddAttribute(20, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GoToPage(capturedIndex)));
                builder.AddAttribute(21, "disabled", TotalPages <= capturedIndex);
                builder.AddAttribute(22, "class", "btn-icon h-7 w-7 bg-grey-lighter " + PageButtonClass(capturedIndex));
                // A null value leaves aria-current off every button except the current page's.
                builder.AddAttribute(23, "aria-current", AriaCurrentValue(capturedIndex));
                builder.AddAttribute(24, "aria-label", "Go to page " + (capturedIndex + 1));
                builder.SetKey(capturedIndex);
                builder.AddContent(25, capturedIndex + 1);
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(26, "button");
            builder.AddAttribute(27, "type", "button");
            // Next is disabled once this block reaches the last page: block 2 with 10 pages gives
            // 2 × 5 = 10 ≥ 10.
            builder.AddAttribute(28, "disabled", CurrentVisiblePage * VisibleCount >= TotalPages);
            builder.AddAttribute(29, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NextIndex()));
            builder.AddAttribute(30, "class", "btn-icon bg-background text-text-primary rounded-full transition hover:opacity-70 w-7 h-7");
            builder.AddMarkupContent(31, "<i class=\"fa-solid fa-chevron-right\"></i>");
            builder.CloseElement();

            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Advances one block and selects its first page, for example from block 1 to block 2 and index
    /// 5.
    /// </summary>
    async Task NextIndex()
    {
        CurrentVisiblePage = CurrentVisiblePage+1;
        await GoToPage(CurrentVisiblePage * VisibleCount - VisibleCount);
    }
    
    /// <summary>
    /// Steps back one block and selects that block's last page, for example from block 2 to block 1
    /// and index 4; on block 1 nothing happens.
    /// </summary>
    async Task PreviousIndex()
    {
        if (CurrentVisiblePage> 1) {
            CurrentVisiblePage = CurrentVisiblePage-1;
            await GoToPage(CurrentVisiblePage * VisibleCount - 1);
        }
    }
}
