/*
 * Shows the signed-in guest's purchase history as a paged, sortable grid with two dropdown
 * filters: transaction type and event. The type options are fixed in code. The event options are
 * fetched from the API when the page starts, with an "All" entry put first. The grid's items
 * provider builds each list request from the current filter properties plus the grid's sort and
 * paging, so the change handlers only store the new selection and refresh the grid.
 */
using Flurl.Http;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using System.Extensions;
using Tallabex.Cms.Models;
using Tallabex.GuestPortal.Shared.Components;
using Tallabex.Grid;
using Tallabex.Grid.Blazor;
using Tallabex.Models;
using Tallabex.Ordering;
using Tallabex.Ordering.GuestHistory.Dtos;

namespace Tallabex.GuestPortal.Shared.Pages.Profile
{
    [Authorize]
    [Route("/profile/purchase-history")]
    public partial class HistoryPage
    {
        protected List<SelectListItem> TransactionTypeFilter = new List<SelectListItem>
        {
            new SelectListItem
            {
                // The empty value belongs to "All"; the other values are numeric type codes sent
                // to the API as text.
                Value = "",
                Text = "All"
            },
            new SelectListItem
            {
                Value = "0",
                Text = "Deposit"
            },
            new SelectListItem
            {
                Value = "1",
                Text = "Invoice"
            },
            new SelectListItem
            {
                Value = "2",
                Text = "Food payment"
            },
            new SelectListItem
            {
                Value = "3",
                Text = "Drink and Enhancement payment"
            },
            new SelectListItem
            {
                Value = "4",
                Text = "Refund"
            },
            new SelectListItem
            {
                Value = "13",
                Text = "Hospitality bookings"
            }
        };

        protected List<SelectListItem> EventsFilter = new List<SelectListItem>();
        public int? SelectedTransactionTypeFilter { get; set; }
        public int? SelectedEventFilter { get; set; }
        protected HtmlGrid<GuestHistoryDto> Grid = default!;
        /// <summary>
        /// Each list request asks for 15 rows per page.
        /// </summary>
        protected PaginationState pagination = new PaginationState { ItemsPerPage = 15 };
        
        private GridSort<GuestHistoryDto> paymentReferenceSort = GridSort<GuestHistoryDto>
        .ByAscending(x => x.PaymentReference);

        protected override async Task OnInitAsync()
        {
            var request = Http.Request("history/filter-events", "Api");
            EventsFilter = await request.GetJsonAsync<List<SelectListItem>>();
            // Inserted at index 0 so "All" stays above the events returned by the API.
            EventsFilter.Insert(0, new SelectListItem
            {
                Text = "All",
                Value = ""
            });
            await base.OnInitAsync();
        }
        protected GridItemsProvider<GuestHistoryDto> itemsQueryable = default!;
        protected override async Task OnInitializedAsync()
        {
            SetPage(new PageInfoDto
            {
                Title = "Purchase history",
                Slug = Navigation.CurrentUrl.Path
            });

            // The delegate runs on every grid load and refresh and reads the filter properties as
            // they are at that moment.
            itemsQueryable = new GridItemsProvider<GuestHistoryDto>(async (req) =>
            {
                var request = Http.Request("history/list", "Api");
                if (SelectedTransactionTypeFilter != null)
                {
                    // The stored code is sent as text, so picking "Invoice" sends "1"; a null
                    // selection adds no parameter.
                    request.SetQueryParam("GuestHistory-TransactionTypeName-equals", SelectedTransactionTypeFilter.ToString(), false, Flurl.NullValueHandling.Remove);
                }
                
                if (SelectedEventFilter != null)
                {
                    request.SetQueryParam("GuestHistory-EventId-equals", SelectedEventFilter.ToString(), false, Flurl.NullValueHandling.Remove);
                }

                // Copies the grid's current sort column and page window onto the request under the
                // "GuestHistory" prefix.
                req.SetSortAndPaging("GuestHistory", request);
                try
                {
                    // The HTTP call is the factory passed to StateService, keyed by the name of
                    // GuestHistoryDto.
                    return GridItemsProviderResult.From(await StateService.GetOrAddValue<RemoteGrid<GuestHistoryDto>>(nameof(GuestHistoryDto), () => request.GetJsonAsync<RemoteGrid<GuestHistoryDto>>()));
                }
                catch (Exception e)
                {
                    await AlertErrorAsync(e);
                    // An empty list with a total of 0 leaves the grid blank after the alert
                    // instead of failing the render.
                    return GridItemsProviderResult.From(new List<GuestHistoryDto>(), 0);
                }
            });

            await base.OnInitializedAsync();
        }

        protected async Task ChangeTransactionTypeFilter(ChangeEventArgs e)
        {
            // After the choice is stored, the refresh reruns the items provider with the new
            // filter.
            SelectedTransactionTypeFilter = e.Value!.ToString().ConvertTo<int?>();
            await Grid.RefreshDataAsync();
        }

        protected async Task ChangeEventFilter(ChangeEventArgs e)
        {
            SelectedEventFilter = e.Value?.ToString().ConvertTo<int?>();
            await Grid.RefreshDataAsync();
        }
    }
}
