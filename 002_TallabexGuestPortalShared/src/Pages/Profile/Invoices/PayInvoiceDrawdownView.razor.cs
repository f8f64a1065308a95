/*
 * Shows a dialog that pays one invoice out of the guest's drawdown balance. On init it refreshes
 * the current guest so the available total is up to date. CanPay compares that total with the
 * invoice amount and decides both the alert shown and whether Pay is enabled. Clicking Pay runs
 * PayCommand, which posts the invoice id to the drawdown endpoint and closes the dialog only on a
 * true result. The guest is refreshed again whatever the outcome.
 */
using Flurl;
using Flurl.Http;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using OneOf.Types;
using Reactive.Bindings;
using Tallabex.ApiResults;
using Tallabex.AspNetCore.Components.Alerts;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.AspNetCore.WebAssembly.Theming.Users;
using Tallabex.GuestPortal.Invoices.Dtos;
using Tallabex.GuestPortal.Invoices.Write;
using Tallabex.Models;

namespace Tallabex.GuestPortal.Shared.Pages.Profile.Invoices;

public class PayInvoiceDrawdownView : BaseView
{
    /// <summary>
    /// The command is disabled while OnSubmit runs, and the Pay button shows that state as busy.
    /// </summary>
    private readonly AsyncReactiveCommand PayCommand;

    [Inject]
    protected Tallabex.Payment.Gateway.WebAssembly.IOnlineClientPayment OnlinePayment { get; set; }
    
    [CascadingParameter]
    public DialogInstance Dialog { get; set; }
    
    [Parameter]
    public InvoiceDto Invoice { get; set; }
  
    public PayInvoiceDrawdownView()
    {
        PayCommand = new AsyncReactiveCommand()
            .WithSubscribe(OnSubmit)
            .DisposeWith(this);
    }
    
  
    protected override async Task OnInitAsync()
    {
        await LoadAsync();

        await base.OnInitAsync();
    }
    
    private async Task LoadAsync()
    {
        await ContentStore.RefreshGuest();
    }

    /// <summary>
    /// Equal amounts pass. For example, an available total of 100 against an invoice of 100 is
    /// true, and 99.99 is false. CurrentGuest.Value is read without a null check, so a loaded guest
    /// is required.
    /// </summary>
    private bool CanPay()
    {
        return ContentStore.CurrentGuest.Value.GetAvailableTotal() >= (decimal)Invoice.Amount;
    }
    private async Task OnSubmit()
    {
        try
        {
            // Checked again at submit time, because the balance may have changed since the last
            // render. An insufficient balance returns silently, but the finally block still
            // refreshes the guest.
            if (!CanPay())
            {
                return;
            }
            var result = await Http
                .Request("payment/drawdown-invoice")
                .PostJsonAsync(new PayInvoiceByDrawdownDto(Invoice.Id))
                .ReceiveJson<OperationResult<bool>>();

            // The dialog closes only when the returned OperationResult reports the payment as made.
            if (result?.Data != true)
            {
                throw new InvalidOperationException("The invoice could not be paid.");
            }
            await Dialog.CloseAsync();
        }
        catch (Exception exception)
        {
            await this.AlertErrorAsync(exception);
        }
        finally
        {
            // Refreshing in finally keeps the shown balance current after a success, a failure or
            // the early return.
            await ContentStore.RefreshGuest();
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Unlike the card view, this is a plain Dialog with no form model, so the Pay button runs
        // the command through its own OnClick.
        builder.OpenComponent<Dialog>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)BuildDialogContent);
        builder.AddAttribute(2, "DialogActions", (RenderFragment)BuildDialogActions);
        builder.CloseComponent();
    }

    private void BuildDialogContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "flex flex-col gap-y-4 gap-x-6");

        builder.OpenElement(2, "section");
        builder.AddAttribute(3, "class", "bg-surface-text/5 p-4 flex flex-col gap-1");
        builder.OpenElement(4, "label");
        builder.AddContent(5, "Invoice: ");
        builder.OpenElement(6, "strong");
        builder.AddAttribute(7, "class", "ml-2");
        builder.AddContent(8, Invoice.Id);
        builder.CloseElement();
        builder.AddContent(9, " / ");
        builder.OpenElement(10, "strong");
        builder.AddContent(11, Invoice.DateApproved.ToString("MM-dd-yyyy"));
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(12, "label");
        builder.AddContent(13, "Amount: ");
        builder.OpenElement(14, "strong");
        builder.AddAttribute(15, "class", "ml-2");
        builder.AddContent(16, (string)Currency.Create(CurrencySign, (decimal)Invoice.Amount));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<PageAlert>(17);
        builder.CloseComponent();

        // A short balance gets a danger alert with an explanation plus the balance. Otherwise an
        // info alert shows the balance alone.
        if (!CanPay())
        {
            builder.OpenComponent<Alert>(18);
            builder.AddAttribute(19, "Type", (AlertType?)AlertType.Danger);
            builder.AddAttribute(20, "ChildContent", (RenderFragment)(content =>
            {
                content.AddMarkupContent(0, "<p>The account does not have sufficient funds to pay the invoice.</p>");
                BuildBalance(content);
            }));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<Alert>(21);
            builder.AddAttribute(22, "Type", (AlertType?)AlertType.Info);
            builder.AddAttribute(23, "ChildContent", (RenderFragment)BuildBalance);
            builder.CloseComponent();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Both alert branches share this helper. Its sequence numbers belong to whichever fragment
    /// builder calls it.
    /// </summary>
    private void BuildBalance(RenderTreeBuilder builder)
    {
        builder.OpenElement(1, "p");
        builder.AddContent(2, "Your account balance is ");
        builder.OpenElement(3, "strong");
        builder.AddContent(4, (string)Currency.Create(CurrencySign, ContentStore.CurrentGuest.Value.GetAvailableTotal()));
        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildDialogActions(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Button>(0);
        builder.AddAttribute(1, "ButtonType", ButtonType.Submit);
        builder.AddAttribute(2, "IsBusy", PayCommand.IsDisabled());
        // Disables the button when funds are short. OnSubmit still repeats the check.
        builder.AddAttribute(3, "IsEnabled", CanPay());
        // The click executes PayCommand directly instead of relying on form submission.
        builder.AddAttribute(4, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async () => await PayCommand.ExecuteAsync()));
        builder.AddAttribute(5, "Class", "btn btn-md btn-secondary w-full md:w-fit md:ml-auto");
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Pay")));
        builder.CloseComponent();
    }
}
