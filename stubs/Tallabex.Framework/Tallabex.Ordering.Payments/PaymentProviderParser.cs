// Stand-in for the maker's ordering payment helpers (Tallabex.Ordering.Payments).
using Tallabex.Payment.FreedomPay.Blazor;
using Tallabex.Payment.Paystack.Blazor;
using Tallabex.Payment.Stripe.Blazor;
using Tallabex.Payment.Worldpay.Blazor;

namespace Tallabex.Ordering.Payments;

public static class PaymentProviderParser
{
    /// <summary>
    /// The gateway named by the "TransactionPaymentProvider" setting: 1 Stripe, 2 Paystack,
    /// 3 FreedomPay, 4 Worldpay; any other value names none (an empty name).
    /// </summary>
    public static string GetGatewayName(short provider) => provider switch
    {
        1 => StripeGateway.Name,
        2 => PaystackGateway.Name,
        3 => FreedomPayGateway.Name,
        4 => WorldpayGateway.Name,
        _ => string.Empty
    };
}
