using Tallabex.Ordering.Guests;

namespace Tallabex.GuestPortal.Guests.Dtos;

/// <summary>The signed-in guest's account: payment type and drawdown balance.</summary>
public class GuestDto
{
    public GuestPaymentTypeEnum PaymentTypeId { get; set; }

    public GuestSubPaymentTypeEnum? SubPaymentTypeId { get; set; }

    public bool CreditCheckApproved { get; set; }

    public decimal CurrentBalance { get; set; }

    /// <summary>The balance at which the guest is reminded to top up.</summary>
    public decimal MinThresholdBalance { get; set; }

    /// <summary>What the guest can spend from the drawdown balance.</summary>
    public decimal GetAvailableTotal() => Math.Max(0, CurrentBalance);
}
