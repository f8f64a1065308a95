/*
 * Shows the guest's available balance next to the order total and lets them pay the order from
 * that balance. The Pay button runs PayCommand, which calls OnSubmit. OnSubmit checks funds again,
 * posts the order to the drawdown endpoint and closes the cascaded dialog on success. Any
 * exception is shown through the page alert, and the current guest is always refreshed afterwards
 * so the balance shown reflects the outcome. CanPay is used by rendering and by submitting, so the
 * banner, the button state and the submit guard all follow the same rule.
 */
using Flurl.Http;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Reactive.Bindings;
using Tallabex.AspNetCore.Components.Alerts;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.GuestPortal.Orders.Dtos;
using Tallabex.GuestPortal.Shared.Components;
using Tallabex.Models;
using Tallabex.Payment.Gateway.WebAssembly;

namespace Tallabex.GuestPortal.Shared.Pages.Orders.PaymentTypes;

public class PayOrderDrawdownView : BaseView
{
    /// <summary>
    /// While its async subscription is running, the reactive command reports itself disabled. The
    /// Pay button uses that state for both Loading and Disabled, which blocks a second submit while
    /// the first is in flight.
    /// </summary>
    private readonly AsyncReactiveCommand PayCommand;

    public PayOrderDrawdownView()
    {
        PayCommand = new AsyncReactiveCommand()
            .WithSubscribe(OnSubmit)
            .DisposeWith(this);
    }
    

    [Inject] protected IOnlineClientPayment OnlinePayment { get; set; } = null!;

    /// <summary>
    /// Supplied by the enclosing dialog and closed only after a confirmed payment.
    /// </summary>
    [CascadingParameter]
    public DialogInstance Dialog { get; set; } = null!;

    [Parameter] public SaveOrderDto Order { get; set; } = null!;


    /// <summary>
    /// Funds are enough when the available total is at least TotalWithServiceChargeAmount, so an equal amount
    /// passes: 25.00 available covers a 25.00 order.
    /// </summary>
    private bool CanPay()
    {
        return ContentStore.CurrentGuest.Value.GetAvailableTotal() >= Order.TotalWithServiceChargeAmount;
    }

    private async Task OnSubmit()
    {
        try
        {
            // Funds are checked again here because the balance may have changed since the last
            // render. Returning inside try still runs the finally block, so the guest is refreshed
            // even though no request or alert is made.
            if (!CanPay()) return;


            // The dialog closes only when the returned OperationResult reports the payment as made.
            var result = await Http.Request("orders/pay-drawdown-order", "Api")
                .PostJsonAsync(Order)
                .ReceiveJson<OperationResult<bool>>();
            // A null response and a false Data both count as failure. The thrown exception lands
            // in the catch below, so the dialog stays open and the error is shown in the page
            // alert.
            if (result?.Data != true)
            {
                throw new InvalidOperationException("The order could not be paid.");
            }

            await Dialog.CloseAsync();
        }
        catch (Exception exception)
        {
            // This also catches HTTP errors, since Flurl throws on non-success status codes by
            // default.
            await this.AlertErrorAsync(exception);
        }
        finally
        {
            // Runs after success, failure or the early return. The refreshed guest drives the
            // balance figures and CanPay on the next render.
            await ContentStore.RefreshGuest();
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "grid gap-y-8");
        builder.OpenComponent<PageAlert>(2);
        builder.CloseComponent();

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "flex flex-col gap-y-4");
        // The banner is chosen by the same comparison as submit. For example, 20.00 available
        // against a 25.00 order shows the error banner with the shortfall message, while 25.00
        // available shows the info banner.
        if (!CanPay())
        {
            builder.OpenComponent<Alert>(6);
            builder.AddAttribute(7, "Type", (AlertType?)AlertType.Error);
            builder.AddAttribute(8, "Banner", true);
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(content =>
            {
                content.AddMarkupContent(10, "<p>The account does not have sufficient funds to pay the invoice.</p>");
                content.OpenElement(11, "p");
                content.AddContent(12, "Your account balance is ");
                content.OpenElement(13, "strong");
                content.AddAttribute(14, "class", "text-lg");
                content.AddContent(15, (string)Currency.Create(CurrencySign, ContentStore.CurrentGuest.Value.GetAvailableTotal()));
                content.CloseElement();
                content.CloseElement();
            }));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<Alert>(16);
            builder.AddAttribute(17, "Type", (AlertType?)AlertType.Info);
            builder.AddAttribute(18, "Banner", true);
            builder.AddAttribute(19, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(20, "p");
                content.AddContent(21, "Your account balance is ");
                content.OpenElement(22, "strong");
                content.AddContent(23, (string)Currency.Create(CurrencySign, ContentStore.CurrentGuest.Value.GetAvailableTotal()));
                content.CloseElement();
                content.CloseElement();
            }));
            builder.CloseComponent();
        }

        builder.AddMarkupContent(24, "<span>Your order amount:</span>");
        builder.OpenElement(25, "div");
        builder.AddAttribute(26, "class", "bg-surface-text/5 p-4 flex justify-between items-center gap-1");
        builder.OpenElement(27, "span");
        builder.AddAttribute(28, "class", "typography-h5");
        builder.AddContent(29, "Amount: ");
        builder.OpenElement(30, "strong");
        builder.AddAttribute(31, "class", "ml-2");
        // This is the same TotalWithServiceChargeAmount that CanPay compares against, so the
        // figure shown is the one that decides whether payment is allowed.
        builder.AddContent(32, (string)Currency.Create(CurrencySign, Order.TotalWithServiceChargeAmount));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(34, "<span class=\"typography-subtitle2\">(Inc VAT)</span>");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(36, "div");
        builder.AddAttribute(37, "class", "border-t border-lines-default grid pt-4 mt-auto");
        builder.OpenComponent<Btn>(38);
        builder.AddAttribute(39, "type", "button");
        builder.AddAttribute(40, "Loading", PayCommand.IsDisabled());
        // Disabled while a payment runs or when funds are short. Loading reflects only the running
        // state.
        builder.AddAttribute(41, "Disabled", PayCommand.IsDisabled() || !CanPay());
        builder.AddAttribute(42, "OnClick", EventCallback.Factory.Create(this, async () => await PayCommand.ExecuteAsync()));
        builder.AddAttribute(43, "Class", "btn-secondary w-full md:w-fit md:ml-auto");
        builder.AddAttribute(44, "ChildContent", (RenderFragment)(content => content.AddContent(45, "Pay")));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }
}
