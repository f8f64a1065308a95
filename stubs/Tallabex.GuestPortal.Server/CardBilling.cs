// Stand-in for the portal's back end: the card billing. It is a billing stand-in, not a gateway: a
// card payment it starts answers unpaid at the gateway step unless a test's own call has set
// Approves through Server.Store; there is no setting or request that makes it pay.
using System.Security.Cryptography;
using Flurl;
using Tallabex.Payment.Gateway.WebAssembly;

namespace Tallabex.GuestPortal.Server;

public sealed class CardBilling
{
    private sealed class CardPayment
    {
        public required Action Settle { get; init; }
        public string? TransactionCode { get; set; }
        public bool Settled { get; set; }
        /// <summary>
        /// Where a payment settled by the gateway step itself (saving a card), with no verify call after
        /// it, sends the browser back to, like a hosted payment page.
        /// </summary>
        public string? ReturnUrl { get; init; }
    }

    private readonly Dictionary<string, CardPayment> _payments = new();

    /// <summary>Whether the gateway step succeeds. Only a test sets it; by default every card payment fails there.</summary>
    public bool Approves { get; set; }

    /// <summary>
    /// Starts a card payment; <paramref name="settle"/> runs once when it is verified as paid, or, with
    /// a <paramref name="returnUrl"/>, when the gateway approves it.
    /// </summary>
    public string Start(Action settle, string? returnUrl = null)
    {
        var trackingNumber = Convert.ToHexString(RandomNumberGenerator.GetBytes(8));
        lock (_payments)
        {
            _payments[trackingNumber] = new CardPayment { Settle = settle, ReturnUrl = returnUrl };
        }
        return trackingNumber;
    }

    /// <summary>
    /// The gateway step: a transaction code when the billing approves, else unpaid; a payment with a
    /// return URL ends on the card result pages instead (code 101).
    /// </summary>
    public PaymentTransportResult Transport(string trackingNumber)
    {
        CardPayment? payment;
        bool settleNow;
        lock (_payments)
        {
            if (!_payments.TryGetValue(trackingNumber, out payment) || !Approves)
            {
                return new PaymentTransportResult { RedirectUrl = payment?.ReturnUrl is { } back ? "payment/cancelled/101".SetQueryParam("returnUrl", back) : null };
            }
            payment.TransactionCode ??= "TX" + Convert.ToHexString(RandomNumberGenerator.GetBytes(6));
            settleNow = payment.ReturnUrl is not null && !payment.Settled;
            payment.Settled |= settleNow;
        }
        if (settleNow)
        {
            payment.Settle();
        }
        return new PaymentTransportResult
        {
            IsSucceed = true,
            TransactionCode = payment.TransactionCode,
            RedirectUrl = payment.ReturnUrl is { } returnUrl
                ? "payment/completed/101".SetQueryParams(new { returnUrl, trackingNumber }) : null
        };
    }

    /// <summary>
    /// Confirms the payment the gateway approved with <paramref name="transactionCode"/> and settles
    /// it (once); false when the gateway never approved it.
    /// </summary>
    public bool Verify(string trackingNumber, string? transactionCode)
    {
        CardPayment? payment;
        lock (_payments)
        {
            if (!_payments.TryGetValue(trackingNumber, out payment) || payment.TransactionCode is null
                || payment.TransactionCode != transactionCode)
            {
                return false;
            }
            if (payment.Settled)
            {
                return true;
            }
            payment.Settled = true;
        }
        payment.Settle();
        return true;
    }
}
