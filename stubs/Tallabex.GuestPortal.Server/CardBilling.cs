// Stand-in for the portal's back end: the card billing. It is a billing stand-in, not a gateway: a
// card payment it starts answers unpaid at the gateway step unless a test's own call has set
// Approves through Server.Store; there is no setting or request that makes it pay.
using System.Security.Cryptography;
using Tallabex.Payment.Gateway.WebAssembly;

namespace Tallabex.GuestPortal.Server;

public sealed class CardBilling
{
    private sealed class CardPayment
    {
        public required int GuestId { get; init; }
        public required decimal Amount { get; init; }
        public required Action Settle { get; init; }
        public string? TransactionCode { get; set; }
        public bool Settled { get; set; }
        /// <summary>Settled by the gateway step itself (saving a card), with no verify call after it.</summary>
        public bool SettlesAtGateway { get; init; }
    }

    private readonly Dictionary<string, CardPayment> _payments = new();

    /// <summary>Whether the gateway step succeeds. Only a test sets it; by default every card payment fails there.</summary>
    public bool Approves { get; set; }

    /// <summary>
    /// Starts a card payment of <paramref name="amount"/>; <paramref name="settle"/> runs once when it
    /// is verified as paid, or, with <paramref name="settlesAtGateway"/>, when the gateway approves it.
    /// </summary>
    public string Start(int guestId, decimal amount, Action settle, bool settlesAtGateway = false)
    {
        var trackingNumber = Convert.ToHexString(RandomNumberGenerator.GetBytes(8));
        lock (_payments)
        {
            _payments[trackingNumber] = new CardPayment { GuestId = guestId, Amount = amount, Settle = settle, SettlesAtGateway = settlesAtGateway };
        }
        return trackingNumber;
    }

    /// <summary>The gateway step: a transaction code when the billing approves, else unpaid.</summary>
    public PaymentTransportResult Transport(string trackingNumber)
    {
        CardPayment? payment;
        bool settleNow;
        lock (_payments)
        {
            if (!Approves || !_payments.TryGetValue(trackingNumber, out payment))
            {
                return new PaymentTransportResult();
            }
            payment.TransactionCode ??= "TX" + Convert.ToHexString(RandomNumberGenerator.GetBytes(6));
            settleNow = payment.SettlesAtGateway && !payment.Settled;
            payment.Settled |= settleNow;
        }
        if (settleNow)
        {
            payment.Settle();
        }
        return new PaymentTransportResult { IsSucceed = true, TransactionCode = payment.TransactionCode };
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
