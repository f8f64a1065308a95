// Stand-in for the maker's HTML data grid component (Tallabex.Grid.Blazor).
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Options;
using Tallabex.Grid.Rendering;

namespace Tallabex.Grid.Blazor;

/// <summary>
/// A table over <see cref="Items"/> (sorted and paged in memory) or <see cref="ItemsProvider"/> (asked for
/// each page). It loads when its source is set and again whenever the sort or the <see cref="Pagination"/> page changes.
/// </summary>
[CascadingTypeParameter(nameof(TGridItem))]
public class HtmlGrid<TGridItem> : ComponentBase, IDisposable
{
    private readonly List<ColumnBase<TGridItem>> columns = new();
    private IReadOnlyList<TGridItem> currentItems = Array.Empty<TGridItem>();
    private object? loadedSource;
    private PaginationState? subscribedPagination;
    private CancellationTokenSource? pendingLoad;
    private ColumnBase<TGridItem>? sortColumn;
    private bool sortAscending = true;

    [Inject] private IOptions<HtmlGridOptions> OptionsAccessor { get; set; } = default!;

    [Parameter] public IQueryable<TGridItem>? Items { get; set; }
    [Parameter] public GridItemsProvider<TGridItem>? ItemsProvider { get; set; }
    [Parameter] public PaginationState? Pagination { get; set; }
    [Parameter] public Func<TGridItem, object>? ItemKey { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }
    [Parameter] public string? Class { get; set; }
    /// <summary>Adds the class <c>html-grid-{Theme}</c>; empty for none.</summary>
    [Parameter] public string? Theme { get; set; } = "default";
    [Parameter] public string? HeadClass { get; set; }
    [Parameter] public string? RowClass { get; set; }
    [Parameter(CaptureUnmatchedValues = true)] public IReadOnlyDictionary<string, object>? AdditionalAttributes { get; set; }

    protected override Task OnParametersSetAsync()
    {
        if (!ReferenceEquals(subscribedPagination, Pagination))
        {
            if (subscribedPagination is not null)
                subscribedPagination.CurrentPageIndexChanged -= OnPageChanged;
            subscribedPagination = Pagination;
            if (Pagination is not null)
                Pagination.CurrentPageIndexChanged += OnPageChanged;
        }

        object? source = (object?)ItemsProvider ?? Items;
        if (ReferenceEquals(source, loadedSource))
            return Task.CompletedTask;
        loadedSource = source;
        return RefreshDataAsync();
    }

    /// <summary>Loads the current page again (e.g. after a filter changed).</summary>
    public async Task RefreshDataAsync()
    {
        pendingLoad?.Cancel();
        var load = pendingLoad = new CancellationTokenSource();
        var perPage = Pagination?.ItemsPerPage;
        var request = new GridItemsProviderRequest<TGridItem>
        {
            StartIndex = (Pagination?.CurrentPageIndex ?? 0) * (perPage ?? 0),
            Count = perPage,
            SortBy = sortColumn?.SortByOrDefault,
            SortColumn = sortColumn?.SortName,
            SortByAscending = sortAscending,
            CancellationToken = load.Token,
        };

        GridItemsProviderResult<TGridItem>? result = null;
        try
        {
            if (ItemsProvider is not null)
            {
                result = await ItemsProvider(request);
            }
            else if (Items is not null)
            {
                var sorted = request.ApplySorting(Items);
                var page = sorted.Skip(request.StartIndex);
                result = GridItemsProviderResult.From((request.Count is int take ? page.Take(take) : page).ToList(), sorted.Count());
            }
        }
        catch (OperationCanceledException) when (load.IsCancellationRequested)
        {
        }

        if (load.IsCancellationRequested)
            return;
        currentItems = result?.Items ?? Array.Empty<TGridItem>();
        StateHasChanged();
        if (result is not null && Pagination is not null)
            await Pagination.SetTotalItemCountAsync(result.TotalItemCount);
    }

    internal void AddColumn(ColumnBase<TGridItem> column)
    {
        columns.Add(column);
        StateHasChanged();
    }

    internal void RemoveColumn(ColumnBase<TGridItem> column)
    {
        if (columns.Remove(column))
        {
            if (ReferenceEquals(sortColumn, column))
                sortColumn = null;
            InvokeAsync(StateHasChanged);
        }
    }

    private Task OnPageChanged(int pageIndex) => InvokeAsync(RefreshDataAsync);

    private async Task SortByColumnAsync(ColumnBase<TGridItem> column)
    {
        sortAscending = !ReferenceEquals(sortColumn, column) || !sortAscending;
        sortColumn = column;
        if (Pagination is { CurrentPageIndex: > 0 })
            await Pagination.SetCurrentPageIndexAsync(0);
        else
            await RefreshDataAsync();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<HtmlGrid<TGridItem>>>(0);
        builder.AddComponentParameter(1, "Value", this);
        builder.AddComponentParameter(2, "IsFixed", true);
        builder.AddComponentParameter(3, "ChildContent", ChildContent);
        builder.CloseComponent();

        var options = OptionsAccessor.Value;
        builder.OpenElement(10, "table");
        builder.AddMultipleAttributes(11, AdditionalAttributes);
        builder.AddAttribute(12, "class", Classes("html-grid", string.IsNullOrEmpty(Theme) ? null : $"html-grid-{Theme}", Class));

        builder.OpenElement(20, "thead");
        builder.AddAttribute(21, "class", HeadClass);
        builder.OpenElement(22, "tr");
        foreach (var column in columns)
        {
            var sorted = ReferenceEquals(column, sortColumn);
            builder.OpenElement(23, "th");
            builder.SetKey(column);
            builder.AddAttribute(24, "class", Classes(CellFormatter.AlignClass(column.Align), column.Class, column.HeaderClass));
            builder.AddAttribute(25, "style", options.ResizableColumns ? "resize: horizontal; overflow: hidden;" : null);
            builder.AddAttribute(26, "aria-sort", sorted ? (sortAscending ? "ascending" : "descending") : null);
            if (column.IsSortable)
            {
                builder.OpenElement(27, "button");
                builder.AddAttribute(28, "type", "button");
                builder.AddAttribute(29, "class", "html-grid-sort inline-flex items-center gap-1");
                builder.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SortByColumnAsync(column)));
                builder.AddContent(31, column.HeaderTitle);
                if (sorted && options.SortIconTemplate is not null)
                    builder.AddContent(32, options.SortIconTemplate(!sortAscending));
                builder.CloseElement();
            }
            else
            {
                builder.AddContent(33, column.HeaderTitle);
            }
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(40, "tbody");
        for (var i = 0; i < currentItems.Count; i++)
        {
            var item = currentItems[i];
            builder.OpenElement(41, "tr");
            if (ItemKey is not null)
                builder.SetKey(ItemKey(item));
            builder.AddAttribute(42, "class", RowClass);
            foreach (var column in columns)
            {
                builder.OpenElement(43, "td");
                builder.AddAttribute(44, "class", Classes(CellFormatter.AlignClass(column.Align), column.Class));
                column.RenderCell(builder, 45, item, i);
                builder.CloseElement();
            }
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
    }

    private static string Classes(params string?[] classes) => string.Join(" ", classes.Where(c => !string.IsNullOrWhiteSpace(c)));

    public void Dispose()
    {
        pendingLoad?.Cancel();
        if (subscribedPagination is not null)
            subscribedPagination.CurrentPageIndexChanged -= OnPageChanged;
    }
}
