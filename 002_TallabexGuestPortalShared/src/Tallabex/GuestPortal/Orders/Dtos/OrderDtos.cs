/*
 * Defines the data of the order page. GuestMenuDto brings the server's choices for one event and
 * location, the current selections and what has already been ordered. SaveOrderDto sends the
 * guest's selections back. Packages for adults and kids are referred to by option id, and other
 * purchases travel as OrderBasketItemDto lines. Dietary needs are recorded per person in
 * FoodDietaryDto. LastOrderDto and CopyOrderDto reuse an order from another event of the guest.
 */
using Tallabex.Ordering.Events.Dtos;
using Tallabex.Ordering.EventsStashes;
using Tallabex.Ordering.Guests;
using Tallabex.Ordering.Menus.Dtos;
using Tallabex.Ordering.Stashes.Dtos;
using Tallabex.Ordering.SuiteOrders;
using Tallabex.Ordering.Suppliers.Dtos;

namespace Tallabex.GuestPortal.Orders.Dtos;

/// <summary>Everything the order page needs for one event and location: choices, current order and invoice.</summary>
public class GuestMenuDto
{
    /// <summary>
    /// Both start as empty objects, so a DTO built in code never has them null. A JSON null can
    /// still set them to null.
    /// </summary>
    public EventDto Event { get; set; } = new();

    public StashDto Stash { get; set; } = new();

    public StashTypeEnum Type { get; set; }

    public StashesSubtypeEnum SubType { get; set; }

    public OrderInvoice Invoice { get; set; } = new();

    public List<SupplierDto> Suppliers { get; set; } = new();

    public int? SupplierId { get; set; }

    public int GuestsAttending { get; set; }

    public int MinGuestsAttending { get; set; }

    public int MaxGuestsAttending { get; set; }

    /// <summary>
    /// Nullable, unlike GuestsAttending, so a missing kids count stays distinct from zero.
    /// </summary>
    public int? KidsAttending { get; set; }

    public string? HostName { get; set; }

    public string? DietaryComment { get; set; }

    public bool ShowDietaryOptions { get; set; }

    public bool ShowNoneForPackages { get; set; }

    public int? FoodMenuOptionId { get; set; }

    public int? DrinkMenuOptionId { get; set; }

    public int? KidsFoodMenuOptionId { get; set; }

    public int? KidsDrinkMenuOptionId { get; set; }

    public List<PackageDto> FoodMenuOptions { get; set; } = new();

    public List<PackageDto> DrinkMenuOptions { get; set; } = new();

    public List<PackageDto> KidsFoodMenuOptions { get; set; } = new();

    public List<PackageDto> KidsDrinkMenuOptions { get; set; } = new();

    public List<EnhancementDto> EnhancementOptions { get; set; } = new();

    /// <summary>
    /// The enhancements already chosen, kept apart from EnhancementOptions, which lists all that
    /// are offered.
    /// </summary>
    public List<EnhancementDto> SelectedEnhancementsOptions { get; set; } = new();

    public List<RetailOptionDto> RetailOptions { get; set; } = new();

    public List<PromotionDto> PromotionOptions { get; set; } = new();

    public List<ListOptionDto> DietaryOptions { get; set; } = new();

    public List<FoodDietaryDto> SelectedDietaryOptions { get; set; } = new();

    public decimal? ServiceChargePercent { get; set; }

    /// <summary>
    /// The named service-charge rates on offer; ServiceChargePercent holds the one chosen.
    /// </summary>
    public List<NamedParameter<decimal>> ServiceCharges { get; set; } = new();

    public DateTime? ServingTime { get; set; }

    /// <summary>
    /// The named serving times on offer; ServingTime holds the one chosen.
    /// </summary>
    public List<NamedParameter<DateTime>> ServingTimes { get; set; } = new();

    public List<NamedParameter<int>> GuestsAttendingOptions { get; set; } = new();

    public List<NamedParameter<int>> KidsAttendingOptions { get; set; } = new();

    /// <summary>Other events of the guest the order can be copied to (name and event id).</summary>
    public List<NamedParameter> DestinationEvents { get; set; } = new();

    public List<NamedParameter> EventPaymentMethods { get; set; } = new();

    /// <summary>The guest's saved cards or purchase orders the order can be charged to.</summary>
    public List<NamedParameter> PaymentNumbers { get; set; } = new();

    public int? PaymentNumberId { get; set; }

    /// <summary>
    /// A non-nullable enum, so a payload without this value reads as the enum's zero value.
    /// </summary>
    public GuestPaymentTypeEnum SelectedPaymentMethod { get; set; }
}

/// <summary>What the guest has already ordered and paid for the event.</summary>
public class OrderInvoice
{
    /// <summary>
    /// Lines the guest already ordered, built from the same PackageDto type as the menu options.
    /// </summary>
    public List<PackageDto> Items { get; set; } = new();

    public List<ServiceChargeDto> ServiceCharges { get; set; } = new();
}

public class ServiceChargeDto
{
    /// <summary>The rate as a fraction, 0.125 for 12.5%.</summary>
    public decimal? Percent { get; set; }

    /// <summary>
    /// The charge amount that goes with Percent.
    /// </summary>
    public decimal? Value { get; set; }
}

public class SaveOrderDto
{
    public int EventId { get; set; }

    public int StashId { get; set; }

    public StashTypeEnum Type { get; set; }

    public int? SupplierId { get; set; }

    public int GuestsAttending { get; set; }

    public int? KidsAttending { get; set; }

    public string? HostName { get; set; }

    public string? DietaryComment { get; set; }

    public List<FoodDietaryDto> DietaryOptions { get; set; } = new();

    public int? FoodMenuOptionId { get; set; }

    public int? KidsFoodMenuOptionId { get; set; }

    public int? DrinkMenuOptionId { get; set; }

    public int? KidsDrinkMenuOptionId { get; set; }

    /// <summary>
    /// Nullable, so the count of drink packages can be left unset.
    /// </summary>
    public int? DrinkMenuQuantity { get; set; }

    public int? KidsDrinkMenuQuantity { get; set; }

    public List<PackageMenuItemDto> SelectedFoodMenuOptionItems { get; set; } = new();

    public List<OrderBasketItemDto> Basket { get; set; } = new();

    public DateTime? ServingTime { get; set; }

    public int? PaymentNumberId { get; set; }

    public GuestPaymentTypeEnum SelectedPaymentMethod { get; set; }

    /// <summary>
    /// Non-nullable here, unlike the guest's SubPaymentTypeId, so an absent value reads as the
    /// enum's zero value.
    /// </summary>
    public GuestSubPaymentTypeEnum SelectedSubPaymentMethod { get; set; }

    public decimal? ServiceChargePercent { get; set; }

    /// <summary>
    /// Nothing here derives this value from ServiceChargePercent, so the sender must set both to
    /// agree.
    /// </summary>
    public decimal ServiceChargeValue { get; set; }

    public decimal TotalAmount { get; set; }

    /// <summary>
    /// Computed on read: a TotalAmount of 200 and a ServiceChargeValue of 25 give 225. It has no
    /// setter, so it is only ever derived, never taken from input.
    /// </summary>
    public decimal TotalWithServiceChargeAmount => TotalAmount + ServiceChargeValue;
}

/// <summary>A basket line other than the food and beverage packages.</summary>
public class OrderBasketItemDto
{
    public int? PreOrderId { get; set; }

    public string? InternalId { get; set; }

    public int ProductId { get; set; }

    public string? Name { get; set; }

    /// <summary>
    /// A double, so fractional quantities fit, unlike the int counts elsewhere.
    /// </summary>
    public double Quantity { get; set; }

    public decimal Price { get; set; }

    public SuitePackageTypeEnum Type { get; set; }

    public int? SupplierId { get; set; }

    /// <summary>
    /// The modifiers chosen for this line, which go to the server together with it.
    /// </summary>
    public List<ModifierItemDto> Modifiers { get; set; } = new();
}

/// <summary>What the guest ordered for the same location at their previous event.</summary>
public class LastOrderDto
{
    public PackageDto? FoodMenuOption { get; set; }

    public PackageDto? KidsFoodMenuOption { get; set; }

    public PackageDto? DrinkMenuOption { get; set; }

    public PackageDto? KidsDrinkMenuOption { get; set; }

    public List<EnhancementDto> EnhancementOptions { get; set; } = new();

    /// <summary>
    /// True when some items of that earlier order are not offered at the current event.
    /// </summary>
    public bool HasItemsMissingInCurrentEvent { get; set; }
}

public class CopyOrderDto
{
    public int EventId { get; set; }

    public int StashId { get; set; }

    /// <summary>
    /// The event the order of EventId and StashId is copied to.
    /// </summary>
    public int DestinationEventId { get; set; }
}

public class SaveOrderCommandResponse
{
}

/// <summary>An allergen or dietary requirement, with the guest's comment when it allows one.</summary>
public class ListOptionDto
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public bool IsAllergen { get; set; }

    public bool AllowComment { get; set; }

    public string? Comment { get; set; }

    public bool Selected { get; set; }

    /// <summary>
    /// A double, like the basket quantities.
    /// </summary>
    public double Quantity { get; set; }
}

/// <summary>The allergens and dietary requirements of one person of the party.</summary>
public class FoodDietaryDto
{
    public string? PersonName { get; set; }

    public int? InvitationId { get; set; }

    public List<ListOptionDto> DietaryOptions { get; set; } = new();
}

public class SaveDietaryDto
{
    public int EventId { get; set; }

    public int StashId { get; set; }

    /// <summary>
    /// The package the dietary entry belongs to.
    /// </summary>
    public int PackageId { get; set; }

    public string? PersonName { get; set; }

    public int? InvitationId { get; set; }

    /// <summary>Null removes the person's entry.</summary>
    public List<ListOptionDto>? DietaryOptions { get; set; }
}
