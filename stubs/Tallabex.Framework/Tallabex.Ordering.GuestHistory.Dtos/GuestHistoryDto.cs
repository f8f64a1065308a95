// Stand-in for the maker's guest history DTOs (Tallabex.Ordering.GuestHistory.Dtos).
namespace Tallabex.Ordering.GuestHistory.Dtos;

/// <summary>One purchase in the guest's history.</summary>
public class GuestHistoryDto
{
    public int Id { get; set; }
    public string? EventName { get; set; }
    public DateTime? EventDate { get; set; }
    public string? TransactionTypeName { get; set; }
    public string? PaymentReference { get; set; }
    public DateTime DateCreated { get; set; }
    public string? PackageName { get; set; }
    public int? NumberOfGuests { get; set; }
}
