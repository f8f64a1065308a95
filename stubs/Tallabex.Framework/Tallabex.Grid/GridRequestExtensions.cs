// Stand-in for the maker's Flurl helpers for grid requests (Tallabex.Grid).
// Query parameters SetSortAndPaging adds, each prefixed with the grid's name N (the stand-in server reads
// the same names):
//   N-skip   index of the first item of the page (always sent)
//   N-take   items per page (only when the grid is paged)
//   N-sort   the sorted column: its Name, else its sort's property path, e.g. EventName (only when sorted)
//   N-order  asc or desc (only when sorted)
// e.g. GuestHistory-skip=15&GuestHistory-take=15&GuestHistory-sort=EventDate&GuestHistory-order=desc
using Flurl.Http;
using Tallabex.Grid.Blazor;

namespace Tallabex.Grid;

public static class GridRequestExtensions
{
    public static IFlurlRequest SetSortAndPaging<T>(this GridItemsProviderRequest<T> gridRequest, string gridName, IFlurlRequest request)
    {
        request.SetQueryParam($"{gridName}-skip", gridRequest.StartIndex);
        if (gridRequest.Count is int take)
            request.SetQueryParam($"{gridName}-take", take);
        if (gridRequest.SortColumn is { } sort)
        {
            request.SetQueryParam($"{gridName}-sort", sort);
            request.SetQueryParam($"{gridName}-order", gridRequest.SortByAscending ? "asc" : "desc");
        }
        return request;
    }
}
