// Stand-in for the maker's Blazor grid data types: sorting, item providers, pagination, options (Tallabex.Grid.Blazor).
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;

namespace Tallabex.Grid.Blazor;

public enum Align
{
    Start,
    Center,
    End,
    Left,
    Right,
}

public class HtmlGridOptions
{
    /// <summary>Renders a sorted column's icon; the argument is true when the sort is descending.</summary>
    public RenderFragment<bool>? SortIconTemplate { get; set; }

    /// <summary>Lets the user drag the header cells' edges to resize the columns.</summary>
    public bool ResizableColumns { get; set; }
}

public record GridItemContext<TGridItem>(TGridItem Item, int Index);

public sealed class GridSort<TGridItem>
{
    private readonly Func<IQueryable<TGridItem>, bool, IOrderedQueryable<TGridItem>> apply;

    private GridSort(string propertyName, Func<IQueryable<TGridItem>, bool, IOrderedQueryable<TGridItem>> apply)
    {
        PropertyName = propertyName;
        this.apply = apply;
    }

    /// <summary>The sorted member's path, e.g. "PaymentReference"; sent to the server as the sort column.</summary>
    public string PropertyName { get; }

    public static GridSort<TGridItem> ByAscending<TKey>(Expression<Func<TGridItem, TKey>> keySelector)
        => new(ExpressionPath.Of(keySelector), (source, ascending) => ascending ? source.OrderBy(keySelector) : source.OrderByDescending(keySelector));

    internal IOrderedQueryable<TGridItem> Apply(IQueryable<TGridItem> source, bool ascending) => apply(source, ascending);
}

public delegate ValueTask<GridItemsProviderResult<TGridItem>> GridItemsProvider<TGridItem>(GridItemsProviderRequest<TGridItem> request);

public sealed class GridItemsProviderRequest<TGridItem>
{
    public int StartIndex { get; init; }
    /// <summary>Items per page; null when the grid is not paged.</summary>
    public int? Count { get; init; }
    public GridSort<TGridItem>? SortBy { get; init; }
    /// <summary>Name of the sorted column (its Name, else its sort's property path); null when unsorted.</summary>
    public string? SortColumn { get; init; }
    public bool SortByAscending { get; init; } = true;
    public CancellationToken CancellationToken { get; init; }

    internal IQueryable<TGridItem> ApplySorting(IQueryable<TGridItem> source)
        => SortBy is null ? source : SortBy.Apply(source, SortByAscending);
}

public sealed record GridItemsProviderResult<TGridItem>(IReadOnlyList<TGridItem> Items, int TotalItemCount);

public static class GridItemsProviderResult
{
    public static GridItemsProviderResult<T> From<T>(IReadOnlyCollection<T> items, int? totalItemCount = null)
        => new(items as IReadOnlyList<T> ?? items.ToList(), totalItemCount ?? items.Count);

    public static GridItemsProviderResult<T> From<T>(RemoteGrid<T> grid) => new(grid.Items, grid.TotalCount);
}

/// <summary>The page shown by a grid and its paginator, shared between them.</summary>
public class PaginationState
{
    public int ItemsPerPage { get; set; } = 10;
    public int CurrentPageIndex { get; private set; }
    /// <summary>Null until the grid has loaded its first page.</summary>
    public int? TotalItemCount { get; private set; }
    public int TotalPages => TotalItemCount is int total && ItemsPerPage > 0 ? (total + ItemsPerPage - 1) / ItemsPerPage : 0;

    public event EventHandler<int?>? TotalItemCountChanged;
    /// <summary>Raised with the new index; a grid reloads its items before the returned task ends.</summary>
    public event Func<int, Task>? CurrentPageIndexChanged;

    public async Task SetCurrentPageIndexAsync(int pageIndex)
    {
        pageIndex = Math.Max(0, TotalItemCount is null ? pageIndex : Math.Min(pageIndex, TotalPages - 1));
        CurrentPageIndex = pageIndex;
        if (CurrentPageIndexChanged is { } handlers)
            foreach (var handler in handlers.GetInvocationList().Cast<Func<int, Task>>())
                await handler(pageIndex);
    }

    /// <summary>Sets the total; when it shrinks below the current page, moves to the last page.</summary>
    public async Task SetTotalItemCountAsync(int totalItemCount)
    {
        if (TotalItemCount == totalItemCount)
            return;
        TotalItemCount = totalItemCount;
        TotalItemCountChanged?.Invoke(this, totalItemCount);
        if (CurrentPageIndex > 0 && CurrentPageIndex >= TotalPages)
            await SetCurrentPageIndexAsync(TotalPages - 1);
    }
}

/// <summary>Base of the paginators; the app maps it to its own through the component mapper.</summary>
public abstract class Paginator : ComponentBase, IDisposable
{
    private PaginationState? subscribed;

    [Parameter, EditorRequired]
    public PaginationState Value { get; set; } = default!;

    protected override void OnParametersSet()
    {
        if (ReferenceEquals(subscribed, Value))
            return;
        if (subscribed is not null)
            subscribed.CurrentPageIndexChanged -= OnPageChanged;
        subscribed = Value;
        Value.CurrentPageIndexChanged += OnPageChanged;
    }

    protected Task GoToPageAsync(int pageIndex) => Value.SetCurrentPageIndexAsync(pageIndex);

    private Task OnPageChanged(int pageIndex) => InvokeAsync(StateHasChanged);

    public virtual void Dispose()
    {
        if (subscribed is not null)
            subscribed.CurrentPageIndexChanged -= OnPageChanged;
    }
}
