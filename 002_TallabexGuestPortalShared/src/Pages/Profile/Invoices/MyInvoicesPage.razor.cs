/*
 * Shows the signed-in guest's invoices in a paged, server-backed grid, with a filter dropdown, a
 * download for each row, a pay dialog and a statement download. OnInitAsync sets the page info,
 * refreshes guest content and then builds the grid's items provider. That provider reads
 * SelectedFilter on every fetch, so ChangeFilter and a completed payment both re-run it through
 * Grid.RefreshDataAsync. The two download commands are built in the constructor and disposed with
 * the page. Both downloads pass a relative API URL to a JavaScript "download" function.
 */
using Flurl;
using Flurl.Http;
using Microsoft.AspNetCore.Components;
using Reactive.Bindings;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.Cms.Models;
using Tallabex.Grid;
using Tallabex.Grid.Blazor;
using Tallabex.GuestPortal.Invoices.Dtos;
using Tallabex.GuestPortal.Shared.Extensions;
using Tallabex.Models;
using Tallabex.Ordering.Events;

namespace Tallabex.GuestPortal.Shared.Pages.Profile.Invoices;

[Route("/profile/invoices")]
public partial class MyInvoicesPage : BasePage
{
    [Inject] protected PageLayout PageLayout { get; set; }
    [CascadingParameter] public DialogInstance? Dialog { get; set; }

    public string? SelectedFilter { get; set; }

    protected readonly AsyncReactiveCommand DownloadStatementCommand;
    private readonly AsyncReactiveCommand<InvoiceGridItemDto> DownloadInvoiceCommand;
    private HtmlGrid<InvoiceGridItemDto>? Grid;
    private GridItemsProvider<InvoiceGridItemDto>? itemsQueryable;

    /// <summary>
    /// The items provider reads these values. "true" and "false" parse as bool and filter on paid
    /// status. Any other value is tried as an EventCompetitionGenderEnum name, ignoring case. The
    /// empty value, or one that matches neither, adds no filter.
    /// </summary>
    protected List<SelectListItem> Filter = new()
    {
        new SelectListItem { Value = "", Text = "All" },
        new SelectListItem { Value = "men", Text = "Men’s games" },
        new SelectListItem { Value = "women", Text = "Women’s games" },
        new SelectListItem { Value = "false", Text = "Not Paid" },
        new SelectListItem { Value = "true", Text = "Paid" }
    };

    private PaginationState pagination = new PaginationState
    {
        ItemsPerPage = 15,
    };

    /// <summary>
    /// Holds the Id of the row whose invoice download is running, or null when none is running.
    /// </summary>
    private int? LoadingId;

    public MyInvoicesPage()
    {
        DownloadStatementCommand = new AsyncReactiveCommand()
            .WithSubscribe(DownloadStatement)
            .DisposeWith(this);

        DownloadInvoiceCommand = new AsyncReactiveCommand<InvoiceGridItemDto>()
            .WithSubscribe(DownloadInvoice)
            .DisposeWith(this);
    }

    protected async Task ChangeFilter(ChangeEventArgs e)
    {
        SelectedFilter = e.Value?.ToString();

        // Refreshing makes the grid call the items provider again, so the new SelectedFilter is
        // applied.
        await Grid!.RefreshDataAsync();
    }

    protected override async Task OnInitAsync()
    {
        var pageViewModel = new PageInfoDto
        {
            Title = "Invoices",
            Slug = Navigation.CurrentUrl.Path
        };

        SetPage(pageViewModel);

        await ContentStore.RefreshGuest();

        itemsQueryable = new GridItemsProvider<InvoiceGridItemDto>(async req =>
        {
            var request = Http.Request("invoices/guest", "Api");

            if (!string.IsNullOrWhiteSpace(SelectedFilter))
            {
                // The bool check runs first, so "false" becomes an isPaid filter and is never
                // tried as a gender. For example, "false" sends Invoices-isPaid-equals=False.
                if (bool.TryParse(SelectedFilter, out var value))
                {
                    request.SetQueryParam($"{nameof(Invoices)}-isPaid-equals", value.ToString(), false, NullValueHandling.Remove);
                }
                else if (Enum.TryParse<EventCompetitionGenderEnum>(SelectedFilter, true, out var result))
                {
                    request.SetQueryParam($"{nameof(Invoices)}-eventGender-equals", result.ToString(), false, NullValueHandling.Remove);
                }
            }

            // Sorting and paging from the grid request are added to the same request under the
            // same "Invoices" prefix.
            req.SetSortAndPaging<InvoiceGridItemDto>(nameof(Invoices), request);

            try
            {
                // The fetch is passed as a factory to StateService.GetOrAddValue under a fixed key
                // that includes neither the filter nor the page.
                return GridItemsProviderResult.From(await StateService.GetOrAddValue($"InvoiceGridItemDto",
                    () => request
                        .GetJsonAsync<RemoteGrid<InvoiceGridItemDto>>(
                            cancellationToken: req.CancellationToken)));
            }
            catch (Exception ex)
            {
                // On any failure the error is shown and the grid receives an empty list with a
                // total of zero, so the exception never reaches the grid.
                await this.AlertErrorAsync(ex);
                return GridItemsProviderResult.From(new List<InvoiceGridItemDto>(), 0);
            }
        });

        await base.OnInitAsync();
    }

    private async Task DownloadInvoice(InvoiceGridItemDto row)
    {
        try
        {
            // The finally block clears this marker whether the JavaScript call succeeds or throws.
            LoadingId = row.Id;

            // For example, Id 42 gives a query carrying Id=42 and the row's IsInvoice value. Null
            // properties are dropped from the query.
            var url = "api/reports/download-invoice".SetQueryParams(new { row.Id, row.IsInvoice }, NullValueHandling.Remove);
            await JSRunner.JsInvokeVoidAsync("download", url.ToString());
        }
        catch (Exception ex)
        {
            await this.AlertErrorAsync(ex);
        }
        finally
        {
            LoadingId = null;
        }
    }

    private async Task ShowPayDialog(InvoiceGridItemDto model)
    {
        // Copies only the fields needed for payment into the InvoiceDto that the modal receives as
        // its "Invoice" parameter.
        var invoice = new InvoiceDto()
        {
            Id = model.Id,
            Amount = model.Amount,
            DateApproved = model.DateApproved,
            EventId = model.EventId,
            StashId = model.StashId
        };

        var parameters = new DialogParameters
        {
            ["Invoice"] = invoice
        };
        var modal = await ModalService.Show<PayInvoiceModal>("Pay Invoice", parameters).Result;

        // When the modal was not cancelled, the enclosing dialog (if the page is hosted in one) is
        // closed, a success box is shown, and then the grid reloads to pick up the new paid
        // status.
        if (!modal.Cancelled)
        {
            if (Dialog is not null)
            {
                await Dialog.CloseAsync();
            }

            await ModalService.ShowSuccessBox("Invoice payment", Html(@"<h3>Thank You!</h3>
                        Your payment was successful."), "Continue", null, null, new DialogOptions
                        {
                            MaxWidth = "sm"
                        });

            await Grid!.RefreshDataAsync();
        }
    }


    private async Task DownloadStatement()
    {
        try
        {
            // Unlike the invoice download, this sets no loading marker; failures are only alerted.
            await JSRunner.JsInvokeVoidAsync("download", $"api/reports/download-invoice-statement");
        }
        catch (Exception ex)
        {
            await this.AlertErrorAsync(ex);
        }
    }
}
