/*
 * Shows a dialog form that pays one invoice with a saved card. On init it fetches the guest's
 * saved cards for the invoice's event and stash and preselects one. Submitting the form runs
 * PayCommand, which posts the chosen card with the invoice id and hands the server's reply to the
 * online payment gateway. When the reply asks for it, the command then has the server verify the
 * transaction before closing the dialog. Errors during payment are shown as an alert and leave the
 * dialog open. The markup is built by hand with RenderTreeBuilder.
 */
using System.Extensions;
using System.Linq.Expressions;
using Flurl;
using Flurl.Http;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Reactive.Bindings;
using Tallabex.ApiResults;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.GuestPortal.Invoices.Dtos;
using Tallabex.GuestPortal.Invoices.Write;
using Tallabex.GuestPortal.Payment.Dtos;
using Tallabex.Models;
using Tallabex.Payment.Gateway.WebAssembly;

namespace Tallabex.GuestPortal.Shared.Pages.Profile.Invoices;

public class PayInvoceCardView : BaseView
{
    /// <summary>
    /// As an AsyncReactiveCommand it is disabled while OnSubmit runs, and the Pay button reads that
    /// state through IsDisabled to show itself as busy.
    /// </summary>
    private readonly AsyncReactiveCommand<EditContext> PayCommand;
    [CascadingParameter]
    public DialogInstance Dialog { get; set; }
    [Parameter]
    public InvoiceDto Invoice { get; set; }
    [Inject]
    protected IOnlineClientPayment OnlinePayment { get; set; }
    private List<SelectListItem> PermanentCards { get; set; } = new List<SelectListItem>();
    /// <summary>
    /// Input keeps id 0. The invoice id is applied only to the copy made with a with expression at
    /// each post.
    /// </summary>
    private PayInvoiceDto Input { get; set; } = new PayInvoiceDto(0);
    
    public PayInvoceCardView()
    {
        PayCommand = new AsyncReactiveCommand<EditContext>()
            .WithSubscribe(OnSubmit)
            .DisposeWith(this);
    }

    protected override async Task OnInitAsync()
    {
        await LoadPermanentCardsAsync();

        await base.OnInitAsync();
    }

    private async Task LoadPermanentCardsAsync()
    {
        var result = await Http
            .Request("payment/credit-cards")
            .SetQueryParams(new
            {
                eventId = Invoice.EventId,
                stashId = Invoice.StashId
            })
            .GetJsonAsync<CreditCardsListDto>(cancellationToken: TokenSource.Token);
        PermanentCards = result.CreditCards;
        // The card flagged Selected wins, and the first card is used otherwise. For example, cards
        // "7" and "9" with "9" selected give CardId 9. An empty list leaves CardId null.
        var defaultCard = result.CreditCards.FirstOrDefault(card => card.Selected) ?? result.CreditCards.FirstOrDefault();
        Input.CardId = defaultCard?.Value.ConvertTo<int>();
    }

    private async Task OnSubmit(EditContext editContext)
    {
        try
        {
            var response = await Http
                .Request("payment/pay-invoice")
                .PostJsonAsync(Input with { Id = Invoice.Id })
                .ReceiveJson<PaymentClientResult>();
            
            // A null response neither closes the dialog nor raises an alert.
            if (response is not null)
            {
                // A NoCard reply closes the dialog without calling the gateway or verifying.
                if (response.Type == TransportType.NoCard)
                {
                    await Dialog.CloseAsync();
                    
                    return;
                }
               
                // A gateway failure becomes an exception, and the catch below shows it as an
                // alert.
                var result = await OnlinePayment.TransportAsync(response, TokenSource.Token);
                
                if (!result.IsSucceed)
                {
                    throw new TallabexException("Payment failed.");
                }
                
                // Only the Verify flow needs this second call, which sends the tracking number and
                // the gateway's transaction code back to the server. A false Data counts as a
                // failed payment.
                if (response.TransportFlow == TransportFlow.Verify)
                {
                    var verifyResult = await Http
                        .Request("payment/verify-payment")
                        .AppendPathSegment(response.TrackingNumber)
                        .SetQueryParam("transactionId", result.TransactionCode)
                        .PostJsonAsync(Input with { Id = Invoice.Id })
                        .ReceiveJson<OperationResult<bool>>();
                    
                    if(!verifyResult.Data)
                    {
                        throw new TallabexException("Payment failed");
                    }
                }
                await Dialog.CloseAsync();
            }
        }
        catch (Exception exception)
        {
            await this.AlertErrorAsync(exception);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The form binds to Input and is given PayCommand. BuildDialogActions supplies a submit
        // button with no click handler of its own.
        builder.OpenComponent<FormDialog>(0);
        builder.AddAttribute(1, "Model", Input);
        builder.AddAttribute(2, "Command", PayCommand);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildFormContent);
        builder.AddAttribute(4, "DialogActions", (RenderFragment)BuildDialogActions);
        builder.CloseComponent();
    }

    private void BuildFormContent(RenderTreeBuilder builder)
    {
        // Enables FluentValidation for the form model, and the ValidationMessage further down
        // shows its errors for CardId.
        builder.OpenComponent<FluentValidationValidator>(0);
        builder.CloseComponent();

        builder.OpenElement(1, "section");
        builder.AddAttribute(2, "class", "flex flex-col gap-y-4 gap-x-6");
        builder.OpenComponent<PageAlert>(3);
        builder.CloseComponent();

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "bg-surface-text/5 p-4 flex flex-col gap-1");
        builder.OpenElement(6, "label");
        builder.AddContent(7, "Invoice: ");
        builder.OpenElement(8, "strong");
        builder.AddAttribute(9, "class", "ml-2");
        builder.AddContent(10, Invoice.Id);
        builder.CloseElement();
        builder.AddContent(11, " / ");
        builder.OpenElement(12, "strong");
        builder.AddContent(13, Invoice.DateApproved.ToString("MM-dd-yyyy"));
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(14, "label");
        builder.AddContent(15, "Amount: ");
        builder.OpenElement(16, "strong");
        builder.AddAttribute(17, "class", "ml-2");
        builder.AddContent(18, (string)Currency.Create(CurrencySign, (decimal)Invoice.Amount));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(19, "div");
        builder.AddMarkupContent(20, "<label class=\"form-label\">Select payment card:</label>");
        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "input-validation");
        builder.OpenComponent<InputSelect<int?>>(23);
        builder.AddAttribute(24, "class", "form-input");
        builder.AddAttribute(25, "placeholder", "Select payment card");
        builder.AddAttribute(26, "Value", Input.CardId);
        // ValueChanged writes the chosen card back into Input.CardId. ValueExpression lets
        // validation and ValidationMessage locate that field.
        builder.AddAttribute(27, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => { Input.CardId = value; }));
        builder.AddAttribute(28, "ValueExpression", (Expression<Func<int?>>)(() => Input.CardId));
        builder.AddAttribute(29, "ChildContent", (RenderFragment)BuildCardOptions);
        builder.CloseComponent();
        builder.OpenComponent<ValidationMessage<int?>>(30);
        builder.AddAttribute(31, "For", (Expression<Func<int?>>)(() => Input.CardId));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildCardOptions(RenderTreeBuilder builder)
    {
        // With no saved cards a lone "None" option with an empty value is shown, which the int?
        // select binds as null.
        if (PermanentCards.Count == 0)
        {
            builder.AddMarkupContent(0, "<option value>None</option>");
        }
        foreach (var card in PermanentCards)
        {
            builder.OpenElement(1, "option");
            builder.AddAttribute(2, "value", card.Value.ConvertTo<int>());
            // The option is marked selected when its value string equals the current CardId as
            // text. For example, CardId 9 matches value "9".
            builder.AddAttribute(3, "selected", Input.CardId?.ToString() == card.Value);
            // Keying on the card value keeps each option matched to its card when the list changes
            // between renders.
            builder.SetKey(card.Value);
            builder.AddContent(4, card.Text);
            builder.CloseElement();
        }
    }

    private void BuildDialogActions(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Button>(0);
        builder.AddAttribute(1, "ButtonType", ButtonType.Submit);
        // The button shows as busy while PayCommand is executing.
        builder.AddAttribute(2, "IsBusy", PayCommand.IsDisabled());
        builder.AddAttribute(3, "Class", "btn btn-md btn-secondary w-full md:w-fit md:ml-auto");
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, "Pay")));
        builder.CloseComponent();
    }
}
