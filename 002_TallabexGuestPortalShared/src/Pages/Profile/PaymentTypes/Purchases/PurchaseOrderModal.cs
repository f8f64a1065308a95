/*
 * A modal dialog that creates or edits a purchase order. On start it reads the currency sign
 * setting and loads the event list for the order from the server. On submit it checks whether a
 * PDF must be attached. It then posts a multipart form for a new order or puts JSON for an
 * existing one, and closes itself when the server returns true. Picking a file stores it and sets
 * an error message for a wrong extension or size, and any error during submit is shown as an
 * alert.
 */
using System.Extensions.Collections.Generic;

namespace Tallabex.GuestPortal.Shared.Pages.Profile.PaymentTypes.Purchases;
public partial class PurchaseOrderModal : BaseDialogView
{
    /// <summary>
    /// 2097152 bytes is 2 × 1024 × 1024, that is 2 MB; it is both the size check in OnFileChanged
    /// and the read limit when the upload stream is opened.
    /// </summary>
    private const int MaxFileSize = 2097152;
    protected string? CurrencySign;

    [Parameter] public PurchaseOrderDto Input { get; set; } = new();
    private List<SelectListItem> Events { get; set; } = new();
    /// <summary>
    /// An Id of 0 marks a new order; any other value routes submit to the edit endpoint.
    /// </summary>
    private bool IsEdit => Input.Id != 0;

    private IBrowserFile? File { get; set; }
    private string? FileError { get; set; }

    private AsyncReactiveCommand<EditContext> SubmitCommand { get; set; } = default!;

    protected override async Task OnInitAsync()
    {
        CurrencySign = await SettingProvider.GetOrNullAsync("CurrencySign");

        await LoadEventsAsync();
        await base.OnInitAsync();
    }

    private async Task LoadEventsAsync()
    {
        // Replaces Events with the list the server returns for this order id, and the component's
        // token can cancel the request.
        var dto = await Http
            .Request("payment/purchase-order-events")
            .SetQueryParam("purchaseOrderId", Input.Id, NullValueHandling.Ignore)
            .GetJsonAsync<PurchaseOrderEventsDto>(cancellationToken: TokenSource.Token);

        Events = dto.Events;
    }

    protected override void OnInitialized()
    {
        // The command is tied to the component's lifetime through DisposeWith.
        SubmitCommand = new AsyncReactiveCommand<EditContext>()
            .WithSubscribe(async editContext => await OnSubmit(editContext))
            .DisposeWith(this);
    }

    private async Task OnSubmit(EditContext editContext)
    {
        try
        {
            var requirePo = await SettingProvider.GetAsync<bool>("PORequirePDF");

            // A file that failed the extension or size check is still kept in File, so this test
            // alone does not stop an invalid PDF from being sent. An edit sends no file (the upload
            // is disabled then), so only a new order needs one.
            if (requirePo && !IsEdit && File == null)
            {
                FileError = "Please attach a purchase order file.";
                return;
            }

            OperationResult<bool> result;
            if (IsEdit)
            {
                result = await EditPurchaseOrder();
            }
            else
            {
                result = await AddPurchaseOrder();
            }

            // Only a true Data closes the dialog; false leaves it open with the form as entered.
            if (result.Data)
            {
                await Dialog.CloseAsync();
            }
        }
        catch (Exception ex)
        {
            await this.AlertErrorAsync(ex);
        }
    }

    private Task<OperationResult<bool>> AddPurchaseOrder()
    {
        Stream? stream = null;
        return Http
            .Request("payment/add-purchase-order")
            .PostMultipartAsync(builder =>
            {
                // The file part uses the file's name as both field name and file name, and the
                // order's fields follow as string parts.
                if (File != null)
                {
                    // OpenReadStream throws for a file above MaxFileSize, and the catch in
                    // OnSubmit turns that into an alert.
                    stream = File.OpenReadStream(MaxFileSize);
                    builder.AddFile(
                        name: File.Name,
                        content: stream,
                        fileName: File.Name,
                        contentType: File.ContentType);
                }

                builder.AddStringParts(Input);
            },
            cancellationToken: TokenSource.Token)
            .ReceiveJson<OperationResult<bool>>();
    }

    private Task<OperationResult<bool>> EditPurchaseOrder()
    {
        return Http
            .Request("payment/edit-purchase-order")
            .PutJsonAsync(Input, cancellationToken: TokenSource.Token)
            .ReceiveJson<OperationResult<bool>>();
    }

    private void OnFileChanged(InputFileChangeEventArgs e)
    {
        File = e.File;
        FileError = null;
        if (File != null)
        {
            // The comparison is case-sensitive, so "order.PDF" fails it; a 3 MB "order.pdf" passes
            // here and gets the size message instead.
            if (Path.GetExtension(File.Name) != ".pdf")
            {
                FileError = "The file must be pdf.";
                return;
            }
            if (e.File.Size > MaxFileSize)
            {
                FileError = $"Supplied file is too large. Max size is 2 MB";
                return;
            }
        }
    }
}
