/*
 * Holds a basket line's modifiers, keyed by a Guid InternalId and optional product ID.
 */
using Tallabex.Ordering.Menus.Dtos;

namespace Tallabex.GuestPortal.Shared.Models;

public class BasketItemModifierModel
{
    public Guid InternalId { get; set; }
    public int? ProductId { get; set; }
    public ICollection<ModifierItemDto> Modifiers { get; set; }
}
