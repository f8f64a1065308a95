// Stand-in for the maker's guest card DTOs (Tallabex.Ordering.GuestCards.Dto).
using Tallabex.Ordering.Payment;

namespace Tallabex.Ordering.GuestCards.Dto;

public class GuestCardDto
{
    public int Id { get; set; }
    public string? CardName { get; set; }
    public CreditCardTypeEnum Type { get; set; }
    public string? MaskedCardNumber { get; set; }
    public string? CardSchemeName { get; set; }
    public int? EventId { get; set; }
    public string? EventName { get; set; }
    public int? StashId { get; set; }
    public string? StashName { get; set; }
}
