namespace Tallabex.GuestPortal.Clients.Write;

/// <summary>Tops up the guest's drawdown balance from a saved card.</summary>
public class TopUpAccountDto
{
    public double? Amount { get; set; }

    public int? CardId { get; set; }
}
