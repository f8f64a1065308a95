/*
 * Pays a card order from a dialog. A reactive command runs OnSubmit, which posts the order to the
 * pay endpoint with a return URL taken from the current page. If the server reports the payment as
 * processing, the dialog simply closes. Otherwise the result is handed to the injected online
 * payment client, and for capture flows the server is asked to verify the transaction before the
 * dialog closes. Any exception is shown as an error alert and the dialog stays open.
 */
using Reactive.Bindings;
using Flurl.Http;
using System.Extensions;
using System.Reactive.Disposables;
using Tallabex.AspNetCore.Components;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.GuestPortal.Orders.Dtos;
using Tallabex.Models;
using Tallabex.Payment.Gateway.WebAssembly;
using Tallabex.Payment.Stripe.Blazor;
using Tallabex.Payment.Paystack.Blazor;
using Tallabex.Payment.FreedomPay.Blazor;
using Tallabex.Payment.Worldpay.Blazor;

namespace Tallabex.GuestPortal.Shared.Pages.Orders.PaymentTypes
{
    public partial class PayOrderCardView : BaseView
    {
        [CascadingParameter]
        public DialogInstance Dialog { get; set; }

        [Parameter]
        public SaveOrderDto Order { get; set; }

        [Inject]
        protected IOnlineClientPayment OnlinePayment { get; set; }


        private readonly AsyncReactiveCommand PayCommand;

        public PayOrderCardView()
        {
            // The command is disposed along with the view, which ends its subscription to
            // OnSubmit. AsyncReactiveCommand cannot execute again while a run is in progress, so
            // repeated clicks do not post the order twice.
            PayCommand = new AsyncReactiveCommand().WithSubscribe(OnSubmit).DisposeWith(this);
        }

        private async Task OnSubmit()
        {
            try
            {
                var paymentResult = await Http
                    .Request("orders/pay-card-order", "Api")
                    .SetQueryParam("returnUrl", Navigation.ToBaseRelativePath(Navigation.CurrentUrl).EnsureStartsWith('/'))
                    .PostJsonAsync(Order)
                    .ReceiveJson<PaymentClientResult>();

                // A null result falls through silently: no alert is shown and the dialog stays
                // open.
                if (paymentResult is not null)
                {
                    if (paymentResult.Type is TransportType.Processing)
                    {
                        await Dialog.CloseAsync();
                    }
                    else
                    {
                        var resultTransportResult = await OnlinePayment.TransportAsync(paymentResult, TokenSource.Token);
                        if (!resultTransportResult.IsSucceed)
                        {
                            throw new TallabexException("Payment failed.");
                        }

                        // Only capture flows are verified on the server. Other flows close the
                        // dialog right after a successful transport.
                        if (paymentResult.TransportFlow is TransportFlow.Capture)
                        {
                            // The tracking number goes into the path, the transport's transaction
                            // code goes into the query, and the order is posted again as the body.
                            var verifyPaymentResult = await Http
                                .Request("orders/verify-payment", "Api").AppendPathSegment(paymentResult.TrackingNumber)
                                .SetQueryParam("transactionId", resultTransportResult.TransactionCode)
                                .PostJsonAsync(Order)
                                .ReceiveJson<OperationResult<bool>>();

                            // A false Data is treated like a failed transport. The thrown
                            // exception reaches the catch below, so the user sees an alert and the
                            // dialog stays open.
                            if (!verifyPaymentResult.Data)
                            {
                                throw new TallabexException("Payment failed");
                            }
                        }

                        await Dialog.CloseAsync();
                    }
                }
            }
            catch (Exception e)
            {
                await this.AlertErrorAsync(e);
            }
        }
    }
}
