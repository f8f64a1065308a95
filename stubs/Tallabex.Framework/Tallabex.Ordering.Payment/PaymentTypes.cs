// Stand-in for the maker's ordering payment types (Tallabex.Ordering.Payment).
using Tallabex.Models;

namespace Tallabex.Ordering.Payment;

/// <summary>Whether a saved card can be used for everything or is kept for one event and location.</summary>
public enum CreditCardTypeEnum
{
    General = 0,
    Event = 1
}

/// <summary>A location as a select item, with its events.</summary>
public class SelectListItemWithEvents : SelectListItem
{
    public List<SelectListItem> Events { get; set; } = new();
}
