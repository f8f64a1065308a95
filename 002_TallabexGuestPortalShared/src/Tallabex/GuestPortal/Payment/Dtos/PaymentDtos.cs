using Tallabex.Models;
using Tallabex.Ordering.Payment;

namespace Tallabex.GuestPortal.Payment.Dtos;

/// <summary>A saved card's name and the event or location it is reserved for.</summary>
public class CreditCardDto
{
    public int Id { get; set; }

    public string? CardName { get; set; }

    public CreditCardTypeEnum Type { get; set; }

    public int? StashId { get; set; }

    public int? EventId { get; set; }
}

/// <summary>The guest's cards as select items; the default card is marked selected.</summary>
public class CreditCardsListDto
{
    public List<SelectListItem> CreditCards { get; set; } = new();
}

/// <summary>The locations a card can be reserved for, each with its events.</summary>
public class CreditCardEventStashesDto
{
    public List<SelectListItemWithEvents> Locations { get; set; } = new();
}

public class PurchaseOrderDto
{
    public int Id { get; set; }

    public DateTime? Date { get; set; }

    public string? Number { get; set; }

    public decimal? Amount { get; set; }

    /// <summary>What is left of the amount after the invoices charged to the purchase order.</summary>
    public double Balance { get; set; }

    public int EventId { get; set; }

    public string? EventName { get; set; }

    /// <summary>The numbers of the invoices charged to the purchase order.</summary>
    public string? Invoices { get; set; }

    public string? Comment { get; set; }

    /// <summary>The uploaded PDF, if any.</summary>
    public string? FileName { get; set; }
}

public class PurchaseOrderEventsDto
{
    public List<SelectListItem> Events { get; set; } = new();
}
