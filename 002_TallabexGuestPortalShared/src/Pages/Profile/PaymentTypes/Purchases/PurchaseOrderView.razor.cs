/*
 * Shows purchase orders in a paged grid fed by the payment API, and lets the user add, edit, view,
 * download and delete them. OnInitializedAsync builds the provider that the grid calls for each
 * page, and it applies the grid's sort and paging to the request. Add, edit and delete each open a
 * dialog. When the dialog is confirmed or the delete succeeds, they call RefreshDataAsync on Grid
 * so the provider runs again. Viewing builds a URL from the RTSAddress setting and shows it in an
 * iframe dialog. Downloading passes a report URL to a JavaScript download function.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Flurl;
using Flurl.Http;
using Tallabex.AspNetCore.Components;
using Tallabex.AspNetCore.Components.ExceptionHandling;
using Tallabex.AspNetCore.WebAssembly.Animation;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.GuestPortal.Payment.Dtos;
using Tallabex.GuestPortal.Shared.Dialogs;
using Tallabex.Grid;
using Tallabex.Grid.Blazor;

namespace Tallabex.GuestPortal.Shared.Pages.Profile.PaymentTypes.Purchases;

public partial class PurchaseOrderView : BaseView
{
    private PaginationState pagination = new PaginationState { ItemsPerPage = 10 };
    private GridItemsProvider<PurchaseOrderDto> itemsQueryable;
    private HtmlGrid<PurchaseOrderDto> Grid;

    protected override async Task OnInitializedAsync()
    {
        itemsQueryable = new GridItemsProvider<PurchaseOrderDto>(async req =>
        {
            var request = Http.Request("payment/purchase-orders", "Api");
            // Copies the grid's sort column and page window onto the outgoing request, under the
            // PurchaseOrders name, before it is sent.
            req.SetSortAndPaging("PurchaseOrders", request);

            try
            {
                // The fetch is wrapped in a delegate and handed to StateService with the fixed key
                // PurchaseOrderDto, so the HTTP call runs only if the service invokes it; the
                // grid's cancellation token is passed to that call.
                return GridItemsProviderResult.From(await StateService.GetOrAddValue("PurchaseOrderDto",
                    () => request.GetJsonAsync<RemoteGrid<PurchaseOrderDto>>(cancellationToken: req.CancellationToken)));
            }
            catch (Exception ex)
            {
                await AlertErrorAsync(ex);
                // On any failure the user sees the error, and the grid gets an empty page with a
                // total of zero instead of an exception.
                return GridItemsProviderResult.From<PurchaseOrderDto>(new List<PurchaseOrderDto>(), 0);
            }
        });

        await base.OnInitializedAsync();
    }

    private async Task AddNewPurchaseOrder()
    {
        // show modal
        var modal = ModalService.Show<PurchaseOrderModal>("Enter Purchase Order Details");

        var result = await modal.Result;

        if (!result.Cancelled)
        {
            await Grid.RefreshDataAsync();
        }
    }

    private async Task OpenFileView(string fileName)
    {
        // Each file is addressed as RTSAddress/PurchaseOrders/fileName, so a file named a.pdf
        // becomes that address followed by /PurchaseOrders/a.pdf.
        var url = (await SettingProvider.GetOrNullAsync("RTSAddress")).AppendPathSegment("PurchaseOrders");

        var parameters = new DialogParameters
        {
            ["Source"] = url.AppendPathSegment(fileName).ToString()
        };

        ModalService.Show<IFrameDialog>("Purchase Order", parameters, new DialogOptions { MaxWidth = "lg" });
    }

    private async Task DownloadPurchaseOrderAsync(string fileName)
    {
        var url = "api/reports/download-pdf"
            .SetQueryParams(new
            {
                PurchaseOrders = fileName
            }).ToString();

        try
        {
            // The JavaScript download function reports whether the file was found; a false result
            // becomes a warning rather than an error.
            var exists = await JSRunner.JsInvokeAsync<bool>("download", url);

            if (exists == false)
            {
                await NotificationService.Warn("File not found");
            }
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    private async Task DeletePurchaseOrder(int? orderId)
    {
        var result =
            await ModalService.ShowMessageBox("Delete", "Are you sure you want to delete the selected purchase order?",
                "Delete", null, "Cancel", new DialogOptions
                {
                    MaxWidth = "sm",
                    CloseButton = false,
                    TransitionEnter = AnimateBook.Build(AnimateBook.ZoomEntrances.ZoomIn)
                });

        // Only an explicit true proceeds; a false or null result leaves the order in place.
        if (result == true)
        {
            // A null id is sent as 0.
            var url = Http.Request("payment/delete-purchase-order", "Api").SetQueryParam("purchaseOrderId", orderId ?? 0);

            try
            {
                var deleted = await url.DeleteAsync(cancellationToken: TokenSource.Token).ReceiveJson<OperationResult<bool>>();

                // The grid reloads only when the server's result data is true; a false result
                // leaves the grid as it is.
                if (deleted.Data)
                {
                    await Grid.RefreshDataAsync();
                }
            }
            catch (Exception ex)
            {
                await UserExceptionInformer.InformAsync(new UserExceptionInformerContext(ex));
            }
        }
    }

    private async Task EditPurchaseOrder(PurchaseOrderDto model)
    {
        var parameters = new DialogParameters
        {
            ["Input"] = model
        };

        var modal = ModalService.Show<PurchaseOrderModal>("Edit Purchase Order", parameters);

        var result = await modal.Result;

        // Any close that is not a cancel reloads the grid, the same as after adding.
        if (!result.Cancelled)
        {
            await Grid.RefreshDataAsync();
        }
    }
}
