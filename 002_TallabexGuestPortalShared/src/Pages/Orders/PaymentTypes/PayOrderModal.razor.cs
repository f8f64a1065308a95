/*
 * A dialog that lets a guest pay an order either online through the configured gateway or with
 * their own payment type. On init it reads the provider and currency settings, refreshes the
 * current guest and decides whether the guest's own payment type can be offered. SelectedTab 0
 * renders the choice; the second button sets it to 1, which swaps in the card view, the drawdown
 * view or an unsupported message depending on the guest's payment type. The online button runs
 * PayCommand, which calls OnSubmit. OnSubmit starts a card payment on the server, passes the
 * result to the online payment transport and, for server-flow payments, verifies the transaction
 * before closing the dialog.
 */
using System.Extensions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Tallabex.AspNetCore.Components.Alerts;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.AspNetCore.WebAssembly.Settings;
using Tallabex.GuestPortal.Shared.Components;
using Tallabex.GuestPortal.Orders.Dtos;
using Tallabex.Ordering.Payments;
using Flurl;
using Flurl.Http;
using Reactive.Bindings;
using Tallabex.GuestPortal.Guests.Dtos;
using Tallabex.GuestPortal.Shared.Stores;
using Tallabex.GuestPortal.Shared.Icons;
using Tallabex.Payment.Gateway.WebAssembly;
using Tallabex.Ordering.Guests;
using Tallabex.Models;

namespace Tallabex.GuestPortal.Shared.Pages.Orders.PaymentTypes;

public class PayOrderModal : BaseDialogView
{
    /// <summary>
    /// 0 shows the choice buttons and 1 shows the payment-type content. The shown code only ever
    /// moves it from 0 to 1.
    /// </summary>
    int SelectedTab;
    private readonly AsyncReactiveCommand PayCommand;
    private string Provider;
    /// <summary>
    /// Set during init. It disables the second button and shows a reason beneath it.
    /// </summary>
    private bool UserPaymentTypeIsDisabled;
    private string CurrencySign;

    [Parameter]
    public SaveOrderDto Order { get; set; }

    [Inject] protected IOnlineClientPayment OnlinePayment { get; set; } = null!;

    /// <summary>
    /// Matching is exact and case-sensitive. An unknown gateway name yields an empty string, which
    /// leaves the svg use element with an empty href.
    /// </summary>
    public static string GetProviderIcon(string gateway) => gateway switch
    {
        "Stripe" => CustomIcons.Stripe,
        "FreedomPay" => CustomIcons.Freedompay,
        "Worldpay" => CustomIcons.Worldpay,
        _ => string.Empty
    };

    public PayOrderModal()
    {
        PayCommand = new AsyncReactiveCommand()
            .WithSubscribe(OnSubmit)
            .DisposeWith(this);
    }

    protected override async Task OnInitAsync()
    {
        // The numeric provider setting is turned into a gateway name. That name selects the icon
        // and, once lowercased, the CSS class matching the worldpay, freedompay and stripe rules
        // in the style block.
        var paymentProvider = await SettingProvider.GetAsync<short>("TransactionPaymentProvider");
        Provider = PaymentProviderParser.GetGatewayName(paymentProvider);
        CurrencySign = await SettingProvider.GetOrNullAsync("CurrencySign");
        // The guest is refreshed before it is read, so the checks below use the current balance
        // and payment settings.
        await ContentStore.RefreshGuest();

        var guest = ContentStore.CurrentGuest.Value;

        // The strict less-than means an equal balance is enough. For example, 10.00 available
        // against a 12.50 order disables the option, while 12.50 against 12.50 keeps it enabled.
        if (guest.SubPaymentTypeId == GuestSubPaymentTypeEnum.GuestCustomizedPaymentType
            && guest.GetAvailableTotal() < Order.TotalWithServiceChargeAmount)
        {
            UserPaymentTypeIsDisabled = true;
        }

        // Credit-card guests, identified by either sub type or payment type, need a card chosen on
        // the order; a null PaymentNumberId disables the option. Both checks can set the flag, and
        // nothing here clears it.
        if (guest.SubPaymentTypeId is GuestSubPaymentTypeEnum.GuestCreditCard
            || guest.PaymentTypeId is GuestPaymentTypeEnum.CreditCard)
        {
            if (Order.PaymentNumberId is null) UserPaymentTypeIsDisabled = true;
        }

        // The base init runs only after the fields above are set.
        await base.OnInitAsync();
    }

    private async Task OnSubmit()
    {
        try
        {
            // The returnUrl is the current page's base-relative path with a leading slash, so a
            // path of orders/5 is sent as /orders/5.
            var result = await Http.Request("orders/pay-card-order/1", "Api")
                .SetQueryParam("returnUrl", Navigation.ToBaseRelativePath(Navigation.CurrentUrl).EnsureStartsWith('/'))
                .PostJsonAsync(Order)
                .ReceiveJson<PaymentClientResult>();

            // A null result returns silently, leaving the dialog open with no alert.
            if (result is null) return;

            // When no action is needed there is nothing to hand to the transport, so the dialog
            // closes at once.
            if (result.Type is TransportType.NoAction)
            {
                await Dialog.CloseAsync();
                return;
            }

            // TokenSource.Token is passed so the transport call can be cancelled.
            var transportResult = await OnlinePayment.TransportAsync(result, TokenSource.Token);
            if (!transportResult.IsSucceed)
            {
                throw new TallabexException($"Payment failed.");
            }

            // Only server-flow payments are confirmed by a second call, which uses the tracking
            // number as a path segment and the transport's transaction code as a query value.
            // Other flows close right after the transport succeeds.
            if (result.TransportFlow is TransportFlow.Server)
            {
                var verifyResult = await Http.Request("orders/verify-payment", "Api")
                    .AppendPathSegment(result.TrackingNumber!)
                    .SetQueryParam("transactionId", transportResult.TransactionCode)
                    .PostJsonAsync(Order)
                    .ReceiveJson<OperationResult<bool>>();

                // A false Data is thrown as a failure, so it is alerted and the dialog stays open.
                if (!verifyResult.Data)
                    throw new TallabexException($"Payment failed");
            }

            await Dialog.CloseAsync();
        }
        catch (Exception e)
        {
            // All failures from the calls above end here. Unlike the drawdown view, this method
            // does not refresh the guest afterwards.
            await this.AlertErrorAsync(e);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Style>(0);
        // Each provider icon gets its own size through a class chosen by the lowercased provider
        // name below.
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(style => style.AddMarkupContent(2,
            "\r\n    .worldpay {\r\n        height: 80px;\r\n        width: 80px;\r\n    }\r\n    .freedompay {\r\n        height: 16px;\r\n        width: 80px;\r\n        color: #4ace3c;\r\n    }\r\n    .stripe {\r\n        height: 24px;\r\n        width: 64px;\r\n    }\r\n")));
        builder.CloseComponent();

        builder.OpenComponent<Dialog>(4);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
        {
            var guest = ContentStore.CurrentGuest.Value;
            // Without a loaded guest the dialog body stays empty.
            if (guest is null) return;

            if (SelectedTab == 0)
            {
                content.OpenElement(6, "div");
                content.AddAttribute(7, "class", "grid gap-y-2 pb-4");
                content.OpenComponent<PageAlert>(8);
                content.CloseComponent();

                content.OpenElement(10, "div");
                content.AddAttribute(11, "class", "flex flex-col justify-center items-center gap-y-2 gap-x-6");
                content.OpenElement(12, "div");
                content.AddAttribute(13, "class", "w-full bg-surface-text/5 p-4 flex justify-between items-center gap-1");
                content.OpenElement(14, "span");
                content.AddAttribute(15, "class", "typography-h5");
                content.AddContent(16, "Amount: ");
                content.OpenElement(17, "strong");
                content.AddAttribute(18, "class", "ml-2");
                content.AddContent(19, (string)Currency.Create(CurrencySign, Order.TotalWithServiceChargeAmount));
                content.CloseElement();
                content.CloseElement();
                content.AddMarkupContent(21, "<span class=\"typography-subtitle2\">(Inc VAT)</span>");
                content.CloseElement();

                content.OpenComponent<Btn>(23);
                content.AddAttribute(24, "type", "button");
                content.AddAttribute(25, "Loading", PayCommand.IsDisabled());
                // The online option is disabled only while a payment is running; no balance or
                // card check applies to it.
                content.AddAttribute(26, "Disabled", PayCommand.IsDisabled());
                content.AddAttribute(27, "OnClick", EventCallback.Factory.Create(this, async () => await PayCommand.ExecuteAsync()));
                content.AddAttribute(28, "Class", "relative my-4 h-12 w-full lg:w-80 btn-surface-outline gap-x-4");
                content.AddAttribute(29, "ChildContent", (RenderFragment)(button =>
                {
                    button.AddMarkupContent(30, "<span>Online payment</span>");
                    button.OpenElement(31, "svg");
                    button.AddAttribute(32, "class", Provider.ToLowerInvariant());
                    button.OpenElement(33, "use");
                    button.AddAttribute(34, "href", GetProviderIcon(Provider));
                    button.CloseElement();
                    button.CloseElement();
                }));
                content.CloseComponent();

                content.OpenComponent<Btn>(36);
                content.AddAttribute(37, "type", "button");
                content.AddAttribute(38, "Disabled", PayCommand.IsDisabled() || UserPaymentTypeIsDisabled);
                content.AddAttribute(39, "OnClick", EventCallback.Factory.Create(this, () => { SelectedTab = 1; }));
                content.AddAttribute(40, "Class", "relative h-12 w-full lg:w-80 btn-surface-outline");
                content.AddAttribute(41, "ChildContent", (RenderFragment)(button =>
                    button.AddContent(42, guest.PaymentTypeId == GuestPaymentTypeEnum.CreditCard
                        ? GuestSubPaymentTypeEnum.GuestCreditCard.GetDescription(true)
                        : guest.SubPaymentTypeId.GetDescription(true))));
                content.CloseComponent();

                if (UserPaymentTypeIsDisabled)
                {
                    content.OpenElement(43, "span");
                    content.AddAttribute(44, "class", "ml-2 typography-subtitle2 block text-xs text-error");
                    // The message is chosen by sub type alone. A customized type reports
                    // insufficient funds, and any other cause reports that no card is selected.
                    content.AddContent(45, guest.SubPaymentTypeId == GuestSubPaymentTypeEnum.GuestCustomizedPaymentType
                        ? "The account does not have sufficient funds to pay the invoice."
                        : "No credit card selected.");
                    content.CloseElement();
                }
                content.CloseElement();
                content.CloseElement();
                // Returning here keeps the tab 1 content from rendering on the choice screen.
                return;
            }

            // The checks run in order. A CreditCard payment type wins over any sub type; next a
            // customized sub type gets the drawdown view, then a credit-card sub type gets the
            // card view, and anything else gets a nested dialog with an unsupported message.
            if (guest.PaymentTypeId == GuestPaymentTypeEnum.CreditCard)
            {
                content.OpenComponent<PayOrderCardView>(46);
                content.AddAttribute(47, "Order", Order);
                content.CloseComponent();
            }
            else if (guest.SubPaymentTypeId == GuestSubPaymentTypeEnum.GuestCustomizedPaymentType)
            {
                content.OpenComponent<PayOrderDrawdownView>(48);
                content.AddAttribute(49, "Order", Order);
                content.CloseComponent();
            }
            else if (guest.SubPaymentTypeId == GuestSubPaymentTypeEnum.GuestCreditCard)
            {
                content.OpenComponent<PayOrderCardView>(50);
                content.AddAttribute(51, "Order", Order);
                content.CloseComponent();
            }
            else
            {
                content.OpenComponent<Dialog>(52);
                content.AddAttribute(53, "Class", "py-8");
                content.AddAttribute(54, "ChildContent", (RenderFragment)(inner =>
                {
                    inner.OpenComponent<Alert>(55);
                    inner.AddAttribute(56, "Type", (AlertType?)AlertType.Error);
                    inner.AddAttribute(57, "ChildContent", (RenderFragment)(alert =>
                        alert.AddMarkupContent(58, "<p>Your payment type is not supported. Please contact online support.</p>")));
                    inner.CloseComponent();
                }));
                content.CloseComponent();
            }
        }));
        builder.AddAttribute(59, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenElement(60, "button");
            actions.AddAttribute(61, "type", "button");
            actions.AddAttribute(62, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
            actions.AddAttribute(63, "class", "btn-action w-fit ml-auto");
            actions.AddMarkupContent(64, "\r\n            Close\r\n        ");
            actions.CloseElement();
        }));
        builder.CloseComponent();
    }
}
