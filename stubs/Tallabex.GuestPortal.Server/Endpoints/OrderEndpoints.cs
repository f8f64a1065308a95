// Stand-in for the portal's back end: the guests' events and locations (stashes), the guest's list of
// them (My Events), the pre-order menu built from them, saving, repeating and copying orders, allergens
// and accessibility, paying an order from the drawdown balance or by card (through the card billing
// stand-in, see CardBilling) and the order and menu downloads.
using System.Globalization;
using System.Text;
using System.Text.Json;
using FluentValidation;
using Tallabex.GuestPortal.Events.Dtos;
using Tallabex.GuestPortal.Hospitality;
using Tallabex.GuestPortal.Orders.Dtos;
using Tallabex.Ordering.Events.Dtos;
using Tallabex.Ordering.EventsStashes;
using Tallabex.Ordering.EventsStashes.Dtos;
using Tallabex.Ordering.Guests;
using Tallabex.Ordering.Menus.Dtos;
using Tallabex.Ordering.Stashes.Dtos;
using Tallabex.Ordering.SuiteOrders;
using Tallabex.Ordering.Suppliers.Dtos;
using Tallabex.Payment.Gateway.WebAssembly;

namespace Tallabex.GuestPortal.Server.Endpoints;

/// <summary>An event guests order for; its times are set from <see cref="DaysFromNow"/> when the data is first used.</summary>
public class OrderEvent
{
    public string Slug { get; set; } = default!;

    /// <summary>Kick-off is this many days from today at 15:00 (negative: a past event).</summary>
    public int DaysFromNow { get; set; }

    public EventDto Event { get; set; } = new();

    /// <summary>The type of event (sale group) and the competition, as the event filter offers them.</summary>
    public int SaleGroupId { get; set; }

    public int? CompetitionId { get; set; }

    /// <summary>Packages, enhancements and retail products (by id) not offered at this event.</summary>
    public List<int> NotOffered { get; set; } = new();
}

/// <summary>A location (stash) with the package it is sold as and its ordering rules.</summary>
public class OrderLocation
{
    public string PackageSlug { get; set; } = default!;

    public StashDto Stash { get; set; } = new();

    public StashesSubtypeEnum SubType { get; set; }

    public int MinGuestsAttending { get; set; }

    public int MaxGuestsAttending { get; set; }

    /// <summary>The adults a new order starts with.</summary>
    public int DefaultGuestsAttending { get; set; }

    public bool ShowDietaryOptions { get; set; }

    public bool ShowNoneForPackages { get; set; }

    public bool HideHighChair { get; set; }
}

/// <summary>A guest's location at an event, with the cards or purchase orders the guest can charge to it.</summary>
public class OrderBooking
{
    public int GuestId { get; set; }

    public int EventId { get; set; }

    public int StashId { get; set; }

    public List<NamedParameter> PaymentNumbers { get; set; } = new();
}

/// <summary>What a guest ordered for a location at an event: the selection not yet paid, and what was paid.</summary>
public class PlacedOrder
{
    public int GuestId { get; set; }

    public int EventId { get; set; }

    public int StashId { get; set; }

    /// <summary>The saved selection (packages, basket, guests, comments) not yet paid for.</summary>
    public SaveOrderDto Order { get; set; } = new();

    public List<FoodDietaryDto> Dietary { get; set; } = new();

    public AccessibilityDto? Accessibility { get; set; }

    /// <summary>What was paid for, by drawdown or card.</summary>
    public OrderInvoice Invoice { get; set; } = new();

    /// <summary>The tracking number of the card payment the order awaits, if any.</summary>
    public string? AwaitingPayment { get; set; }

    public int LastPreOrderId { get; set; }
}

public class OrderSeed
{
    public List<SupplierDto> Suppliers { get; set; } = new();

    public List<OrderLocation> Locations { get; set; } = new();

    public List<OrderEvent> Events { get; set; } = new();

    public List<OrderBooking> Bookings { get; set; } = new();

    public List<PackageDto> FoodMenuOptions { get; set; } = new();

    public List<PackageDto> KidsFoodMenuOptions { get; set; } = new();

    public List<PackageDto> DrinkMenuOptions { get; set; } = new();

    public List<PackageDto> KidsDrinkMenuOptions { get; set; } = new();

    public List<EnhancementDto> EnhancementOptions { get; set; } = new();

    public List<RetailOptionDto> RetailOptions { get; set; } = new();

    public List<PromotionDto> PromotionOptions { get; set; } = new();

    public List<ListOptionDto> DietaryOptions { get; set; } = new();

    public List<NamedParameter<decimal>> ServiceCharges { get; set; } = new();

    /// <summary>Menu and drink-list files the downloads and the menu viewer serve (PDFs are generated from the menu).</summary>
    public List<string> MenuFiles { get; set; } = new();

    public List<PlacedOrder> Orders { get; set; } = new();

    internal bool Dated { get; set; }
}

public static class OrderEndpoints
{
    public static void MapOrderEndpoints(this WebApplication app)
    {
        app.MapGet("/api/profile/menu", GetMenu);
        app.MapGet("/api/hospitality/profile/menu", GetMenu);

        // My Events: the guest's locations at events, by date.
        app.MapGet("/api/hospitality/profile/my-events", (HttpContext context, PortalStore store) =>
        {
            if (store.CurrentGuest(context) is not { } guest)
            {
                return Results.Unauthorized();
            }
            lock (store.Gate)
            {
                var data = Data(store);
                return Results.Ok(data.Bookings.Where(b => b.GuestId == guest.Id)
                    .Select(b => (Event: Event(data, b.EventId), Location: Location(data, b.StashId)))
                    .OrderBy(x => x.Event.Event.KickOffEventStart)
                    .Select(x => new GuestEventDto
                    {
                        EventSlug = x.Event.Slug,
                        PackageSlug = x.Location.PackageSlug,
                        SaleGroupId = x.Event.SaleGroupId,
                        Competition = store.Seed.EventFilter.Competitions.FirstOrDefault(c => c.Id == x.Event.CompetitionId),
                        Location = new EventStashDto { EventId = x.Event.Event.Id, StashId = x.Location.Stash.Id, Name = x.Location.Stash.Name, StashType = x.Location.Stash.Type, Event = Clone(x.Event.Event), Stash = Clone(x.Location.Stash) },
                    }).ToList());
            }
        });

        app.MapPost("/api/orders/save-order", (SaveOrderDto order, HttpContext context, PortalStore store) =>
            WithBooking(context, store, order.EventId, order.StashId, (guest, data, booking) =>
            {
                if (Check(data, booking, order) is { } refusal)
                {
                    return Refused(refusal);
                }
                var placed = PlacedFor(data, booking);
                placed.Order = Stored(placed, order);
                placed.Dietary = order.DietaryOptions;
                return Results.Ok(new SaveOrderCommandResponse());
            }));

        app.MapPost("/api/orders/save-dietary", (SaveDietaryDto dietary, HttpContext context, PortalStore store) =>
            WithBooking(context, store, dietary.EventId, dietary.StashId, (guest, data, booking) =>
            {
                if (string.IsNullOrWhiteSpace(dietary.PersonName))
                {
                    return Refused("Please enter the person's name.");
                }
                var placed = PlacedFor(data, booking);
                var entry = placed.Dietary.FirstOrDefault(d => d.PersonName == dietary.PersonName);
                if (dietary.DietaryOptions is null)
                {
                    if (entry is not null)
                    {
                        placed.Dietary.Remove(entry);
                    }
                    return Results.Ok(new SaveOrderCommandResponse());
                }
                if (entry is null && placed.Dietary.Count >= TotalGuests(data, booking, placed))
                {
                    return Refused("The guest list with food allergens is full.");
                }
                if (entry is null)
                {
                    placed.Dietary.Add(entry = new FoodDietaryDto { PersonName = dietary.PersonName });
                }
                entry.InvitationId = dietary.InvitationId;
                entry.DietaryOptions = dietary.DietaryOptions;
                return Results.Ok(new SaveOrderCommandResponse());
            }));

        app.MapGet("/api/hospitality/accessibility", (int eventId, int stashId, HttpContext context, PortalStore store) =>
            WithBooking(context, store, eventId, stashId, (guest, data, booking) =>
                Results.Ok(PlacedFor(data, booking).Accessibility
                    ?? new AccessibilityDto { HideHighChair = Location(data, booking.StashId).HideHighChair })));

        app.MapPut("/api/hospitality/accessibility", (UpdateAccessibilityDto update, HttpContext context, PortalStore store) =>
            WithBooking(context, store, update.EventId, update.StashId, (guest, data, booking) =>
            {
                var result = new AccessibilityDtoValidator().Validate(update.Accessibility);
                if (!result.IsValid)
                {
                    return Refused(result.Errors[0].ErrorMessage);
                }
                update.Accessibility.HideHighChair = Location(data, booking.StashId).HideHighChair;
                PlacedFor(data, booking).Accessibility = update.Accessibility;
                return Results.Ok(new OperationResult<bool> { Data = true });
            }));

        app.MapGet("/api/orders/get-last-order", (int suiteEventId, int stashId, HttpContext context, PortalStore store) =>
            WithBooking(context, store, suiteEventId, stashId, (guest, data, booking) =>
            {
                var last = new LastOrderDto();
                if (PreviousOrder(data, booking) is not { } previous)
                {
                    return Results.Ok(last);
                }
                var selection = Ordered(previous);
                last.FoodMenuOption = Find(data.FoodMenuOptions, selection.FoodMenuOptionId);
                last.KidsFoodMenuOption = Find(data.KidsFoodMenuOptions, selection.KidsFoodMenuOptionId);
                last.DrinkMenuOption = Find(data.DrinkMenuOptions, selection.DrinkMenuOptionId);
                last.KidsDrinkMenuOption = Find(data.KidsDrinkMenuOptions, selection.KidsDrinkMenuOptionId);
                last.EnhancementOptions = selection.Basket
                    .Where(line => !IsRetailOption(data, line))
                    .Select(line => EnhancementOf(data, line)).OfType<EnhancementDto>().ToList();
                var notOffered = Event(data, booking.EventId).NotOffered;
                last.HasItemsMissingInCurrentEvent = new[] { selection.FoodMenuOptionId, selection.KidsFoodMenuOptionId, selection.DrinkMenuOptionId, selection.KidsDrinkMenuOptionId }
                    .OfType<int>().Concat(selection.Basket.Select(b => b.ProductId)).Any(notOffered.Contains);
                return Results.Ok(last);
            }));

        app.MapPost("/api/orders/copy-order", (CopyOrderDto copy, HttpContext context, PortalStore store) =>
            WithBooking(context, store, copy.EventId, copy.StashId, (guest, data, booking) =>
            {
                var destination = data.Bookings.FirstOrDefault(b => b.GuestId == guest.Id && b.StashId == copy.StashId
                    && b.EventId == copy.DestinationEventId && b.EventId != copy.EventId);
                if (destination is null || Event(data, destination.EventId).Event.LastOrderDate <= DateTime.Now)
                {
                    return Refused("The order can't be copied to that event.");
                }
                var source = data.Orders.FirstOrDefault(o => Of(o, booking));
                if (source is null || !HasItems(Ordered(source)))
                {
                    return Refused("There is no order to copy.");
                }
                var selection = Ordered(source);
                var notOffered = Event(data, destination.EventId).NotOffered;
                int? Offered(int? id) => id is { } value && notOffered.Contains(value) ? null : id;
                selection.EventId = destination.EventId;
                selection.FoodMenuOptionId = Offered(selection.FoodMenuOptionId);
                selection.KidsFoodMenuOptionId = Offered(selection.KidsFoodMenuOptionId);
                selection.DrinkMenuOptionId = Offered(selection.DrinkMenuOptionId);
                selection.KidsDrinkMenuOptionId = Offered(selection.KidsDrinkMenuOptionId);
                if (selection.FoodMenuOptionId is null)
                {
                    selection.SelectedFoodMenuOptionItems = new();
                }
                selection.Basket = selection.Basket.Where(b => !notOffered.Contains(b.ProductId)).ToList();
                selection.Basket.ForEach(b => b.PreOrderId = null);
                var placed = PlacedFor(data, destination);
                placed.Order = Stored(placed, selection);
                return Results.Ok(new SaveOrderCommandResponse());
            }));

        app.MapPost("/api/orders/pay-drawdown-order", (SaveOrderDto order, HttpContext context, PortalStore store) =>
            WithBooking(context, store, order.EventId, order.StashId, (guest, data, booking) =>
            {
                if (guest.Account.SubPaymentTypeId != GuestSubPaymentTypeEnum.Drawdown)
                {
                    return Refused("Your account does not pay by drawdown.");
                }
                if (Check(data, booking, order) is { } refusal)
                {
                    return Refused(refusal);
                }
                var placed = PlacedFor(data, booking);
                var total = Total(data, placed, order);
                if (guest.Account.GetAvailableTotal() < total)
                {
                    return Refused("The account does not have sufficient funds to pay the order.");
                }
                guest.Account.CurrentBalance -= total;
                Pay(data, placed, Stored(placed, order));
                return Results.Ok(new OperationResult<bool> { Data = true });
            }));

        app.MapPost("/api/orders/pay-card-order", PayByCard);
        app.MapPost("/api/orders/pay-card-order/{online:int}", PayByCard);

        app.MapPost("/api/orders/verify-payment/{trackingNumber}", (string trackingNumber, string? transactionId, PortalStore store)
            => Results.Ok(new OperationResult<bool> { Data = store.Billing.Verify(trackingNumber, transactionId) }));

        app.MapPost("/api/payment/gateway/transport/{trackingNumber}", (string trackingNumber, PortalStore store)
            => Results.Ok(store.Billing.Transport(trackingNumber)));

        // The gateway's return to a payment page: it confirms the payment its query names, if the
        // gateway approved it.
        app.MapPost("/api/payment/gateway/verify/{gatewayName}", (string gatewayName, string? trackingNumber, string? transactionId, PortalStore store) =>
        {
            if (trackingNumber is not null)
            {
                store.Billing.Verify(trackingNumber, transactionId);
            }
            return Results.Ok();
        });

        app.MapGet("/api/reports/download-preorder", (int eventId, int stashId, HttpContext context, PortalStore store) =>
            WithBooking(context, store, eventId, stashId, (guest, data, booking) =>
            {
                var placed = data.Orders.FirstOrDefault(o => Of(o, booking));
                if (placed is null || !HasItems(Ordered(placed)))
                {
                    return Results.NotFound();
                }
                var ev = Event(data, booking.EventId);
                var lines = new List<string>
                {
                    $"{ev.Event.Name} - {ev.Event.KickOffEventStart:ddd dd MMM yyyy HH:mm}",
                    $"{Location(data, booking.StashId).Stash.Name} - host {placed.Order.HostName ?? guest.Name}",
                    $"Adults {placed.Order.GuestsAttending}, children {placed.Order.KidsAttending ?? 0}",
                    "",
                };
                var sign = Sign(store);
                foreach (var item in placed.Invoice.Items)
                {
                    lines.Add($"{item.Quantity} x {item.Name}  {sign}{item.Price * item.Quantity:N2}  (paid)");
                }
                foreach (var line in Lines(data, placed, placed.Order))
                {
                    lines.Add($"{line.Quantity} x {line.Item.Name}  {sign}{line.Unit * line.Quantity:N2}");
                }
                lines.Add("");
                lines.Add($"To pay: {sign}{Total(data, placed, placed.Order):N2}");
                return Results.File(SimplePdf.Create("Pre-order", lines), "application/pdf", $"preorder-{ev.Slug}.pdf");
            }));

        app.MapGet("/api/reports/download-enhancements-report", (int eventId, int stashId, HttpContext context, PortalStore store) =>
            WithBooking(context, store, eventId, stashId, (guest, data, booking) =>
            {
                var ev = Event(data, booking.EventId);
                var sign = Sign(store);
                var lines = data.EnhancementOptions.Where(e => !ev.NotOffered.Contains(e.Id))
                    .OrderBy(e => e.Type).ThenBy(e => e.CategoryOrderIndex)
                    .Select(e => $"{e.CategoryName}: {e.Name}  {sign}{e.Price:N2}").ToList();
                return Results.File(SimplePdf.Create($"Enhancements - {ev.Event.Name}", lines), "application/pdf", $"enhancements-{ev.Slug}.pdf");
            }));

        // Menu and drink-list files: by FoodMenus= (food menus) or FileName= (enhancements or, with
        // Path=DrinkMenus, beverage packages).
        // PurchaseOrders= (a purchase order's uploaded PDF) is served by PaymentTypeEndpoints.
        app.MapGet("/api/reports/download-pdf", (string? foodMenus, string? fileName, string? purchaseOrders, HttpContext context, PortalStore store) =>
            purchaseOrders is not null
                ? PaymentTypeEndpoints.PurchaseOrderFile(context, store, purchaseOrders)
                : MenuFile(store, foodMenus ?? fileName, inline: false));

        app.MapGet("/api/rts/FoodMenus/{fileName}", (string fileName, PortalStore store) =>
            MenuFile(store, fileName, inline: true));
    }

    private static IResult GetMenu(string? eventSlug, string? packageSlug, int? locationId, HttpContext context, PortalStore store)
    {
        if (store.CurrentGuest(context) is not { } guest)
        {
            return Results.Unauthorized();
        }
        lock (store.Gate)
        {
            var data = Data(store);
            var ev = data.Events.FirstOrDefault(e => string.Equals(e.Slug, eventSlug, StringComparison.OrdinalIgnoreCase));
            var booking = ev is null ? null : data.Bookings.FirstOrDefault(b => b.GuestId == guest.Id && b.EventId == ev.Event.Id
                && string.Equals(Location(data, b.StashId).PackageSlug, packageSlug, StringComparison.OrdinalIgnoreCase)
                && (locationId is null || b.StashId == locationId));
            return ev is null || booking is null ? Results.NotFound() : Results.Ok(Menu(data, guest, ev, booking));
        }
    }

    private static GuestMenuDto Menu(OrderSeed data, Guest guest, OrderEvent ev, OrderBooking booking)
    {
        var location = Location(data, booking.StashId);
        var placed = data.Orders.FirstOrDefault(o => Of(o, booking));
        // An order is saved once it has its event; before that only allergens or accessibility may be kept.
        var order = placed?.Order is { EventId: not 0 } saved ? saved : null;
        bool Offered(PackageDto p) => !ev.NotOffered.Contains(p.Id);

        var eventDto = Clone(ev.Event);
        eventDto.HasLastEvent = PreviousOrder(data, booking) is not null;

        var food = data.FoodMenuOptions.Where(Offered).Select(Clone).ToList();
        if (food.FirstOrDefault(f => f.Id == order?.FoodMenuOptionId) is { } chosenFood)
        {
            foreach (var item in chosenFood.MenuCourses.SelectMany(c => c.Items))
            {
                item.IsSelected = order!.SelectedFoodMenuOptionItems.Any(s => s.Id == item.Id && s.MenuCourseId == item.MenuCourseId);
            }
        }
        var drinks = data.DrinkMenuOptions.Where(Offered).Select(Clone).ToList();
        if (drinks.FirstOrDefault(d => d.Id == order?.DrinkMenuOptionId) is { } chosenDrink)
        {
            chosenDrink.Quantity = order!.DrinkMenuQuantity ?? order.GuestsAttending;
        }
        var kidsDrinks = data.KidsDrinkMenuOptions.Where(Offered).Select(Clone).ToList();
        if (kidsDrinks.FirstOrDefault(d => d.Id == order?.KidsDrinkMenuOptionId) is { } chosenKidsDrink)
        {
            chosenKidsDrink.Quantity = order!.KidsDrinkMenuQuantity ?? order.KidsAttending ?? 0;
        }
        var retail = data.RetailOptions.Where(Offered).Select(Clone).ToList();
        foreach (var item in retail)
        {
            item.Quantity = (int)(order?.Basket.Where(b => b.ProductId == item.Id && IsRetailOption(data, b)).Sum(b => b.Quantity) ?? 0);
        }
        var dietary = data.DietaryOptions.Select(Clone).ToList();
        foreach (var option in dietary)
        {
            option.Quantity = placed?.Dietary.Count(d => d.DietaryOptions.Any(o => o.Id == option.Id)) ?? 0;
        }

        return new GuestMenuDto
        {
            Event = eventDto,
            Stash = Clone(location.Stash),
            Type = location.Stash.Type,
            SubType = location.SubType,
            Invoice = placed is null ? new() : Clone(placed.Invoice),
            Suppliers = data.Suppliers.Select(Clone).ToList(),
            SupplierId = order?.SupplierId,
            GuestsAttending = order?.GuestsAttending ?? location.DefaultGuestsAttending,
            MinGuestsAttending = location.MinGuestsAttending,
            MaxGuestsAttending = location.MaxGuestsAttending,
            KidsAttending = order?.KidsAttending ?? 0,
            HostName = order is null ? guest.Name : order.HostName,
            DietaryComment = order?.DietaryComment,
            ShowDietaryOptions = location.ShowDietaryOptions,
            ShowNoneForPackages = location.ShowNoneForPackages,
            FoodMenuOptionId = OrderEndpoints.Offered(order?.FoodMenuOptionId, ev),
            DrinkMenuOptionId = OrderEndpoints.Offered(order?.DrinkMenuOptionId, ev),
            KidsFoodMenuOptionId = OrderEndpoints.Offered(order?.KidsFoodMenuOptionId, ev),
            KidsDrinkMenuOptionId = OrderEndpoints.Offered(order?.KidsDrinkMenuOptionId, ev),
            FoodMenuOptions = food,
            DrinkMenuOptions = drinks,
            KidsFoodMenuOptions = data.KidsFoodMenuOptions.Where(Offered).Select(Clone).ToList(),
            KidsDrinkMenuOptions = kidsDrinks,
            EnhancementOptions = data.EnhancementOptions.Where(Offered).Select(Clone).ToList(),
            SelectedEnhancementsOptions = order?.Basket.Where(b => !IsRetailOption(data, b) && !ev.NotOffered.Contains(b.ProductId))
                .Select(b => EnhancementOf(data, b)).OfType<EnhancementDto>().ToList() ?? new(),
            RetailOptions = retail,
            PromotionOptions = data.PromotionOptions.Where(Offered).Select(Clone).ToList(),
            DietaryOptions = dietary,
            SelectedDietaryOptions = placed?.Dietary.Select(Clone).ToList() ?? new(),
            ServiceChargePercent = order?.ServiceChargePercent,
            ServiceCharges = data.ServiceCharges.Select(Clone).ToList(),
            ServingTime = order?.ServingTime,
            ServingTimes = EventHelper.GetEventServingTimes(ev.Event.StartTime, ev.Event.EndTime, ev.Event.GatesOpen, ev.Event.ServiceWindow)
                .Select(t => new NamedParameter<DateTime>(t.ToString("HH:mm", CultureInfo.InvariantCulture), t)).ToList(),
            DestinationEvents = data.Bookings
                .Where(b => b.GuestId == guest.Id && b.StashId == booking.StashId && b.EventId != booking.EventId)
                .Select(b => Event(data, b.EventId))
                .Where(e => e.Event.LastOrderDate > DateTime.Now)
                .OrderBy(e => e.Event.KickOffEventStart)
                .Select(e => (NamedParameter)new NamedParameter<string>($"{e.Event.Name} - {e.Event.KickOffEventStart:ddd dd MMM yyyy}", e.Event.Id.ToString(CultureInfo.InvariantCulture)))
                .ToList(),
            PaymentNumbers = booking.PaymentNumbers.ToList(),
            PaymentNumberId = order?.PaymentNumberId,
            SelectedPaymentMethod = order?.SelectedPaymentMethod ?? default,
        };
    }

    private static IResult PayByCard(SaveOrderDto order, HttpContext context, PortalStore store) =>
        WithBooking(context, store, order.EventId, order.StashId, (guest, data, booking) =>
        {
            if (Check(data, booking, order) is { } refusal)
            {
                return Refused(refusal);
            }
            var placed = PlacedFor(data, booking);
            var stored = Stored(placed, order);
            placed.Order = stored;
            placed.Dietary = order.DietaryOptions;
            var total = Total(data, placed, stored);
            string? trackingNumber = null;
            trackingNumber = store.Billing.Start(() =>
            {
                lock (store.Gate)
                {
                    // Paid: the awaited selection moves to the invoice, unless it was changed since.
                    if (placed.AwaitingPayment == trackingNumber)
                    {
                        placed.AwaitingPayment = null;
                        Pay(data, placed, stored);
                    }
                }
            });
            placed.AwaitingPayment = trackingNumber;
            return Results.Ok(new PaymentClientResult
            {
                Type = TransportType.Gateway,
                TransportFlow = TransportFlow.Server,
                TrackingNumber = trackingNumber,
            });
        });

    /// <summary>Runs <paramref name="action"/> under the store's lock for the signed-in guest's booking of the location at the event.</summary>
    private static IResult WithBooking(HttpContext context, PortalStore store, int eventId, int stashId, Func<Guest, OrderSeed, OrderBooking, IResult> action)
    {
        if (store.CurrentGuest(context) is not { } guest)
        {
            return Results.Unauthorized();
        }
        lock (store.Gate)
        {
            var data = Data(store);
            var booking = data.Bookings.FirstOrDefault(b => b.GuestId == guest.Id && b.EventId == eventId && b.StashId == stashId);
            return booking is null ? Results.NotFound() : action(guest, data, booking);
        }
    }

    /// <summary>The order data, with the events' times set from their day offsets on first use.</summary>
    private static OrderSeed Data(PortalStore store)
    {
        var data = store.Seed.Orders;
        if (!data.Dated)
        {
            foreach (var ev in data.Events)
            {
                var kickOff = DateTime.Today.AddDays(ev.DaysFromNow).AddHours(15);
                ev.Event.KickOffEventStart = kickOff;
                ev.Event.StartTime = kickOff.AddHours(-3);
                ev.Event.GatesOpen = kickOff.AddHours(-2);
                ev.Event.EndTime = kickOff.AddHours(3);
                ev.Event.GoLiveDate = kickOff.AddDays(-3);
                ev.Event.LastOrderDate = kickOff.AddDays(-1);
                ev.Event.MovingSeatsCutOff = kickOff.AddDays(-7);
            }
            data.Dated = true;
        }
        return data;
    }

    /// <summary>Why the order can't be taken, or null.</summary>
    private static string? Check(OrderSeed data, OrderBooking booking, SaveOrderDto order)
    {
        var ev = Event(data, booking.EventId);
        var location = Location(data, booking.StashId);
        if (ev.Event.LastOrderDate <= DateTime.Now)
        {
            return "The ordering deadline for this event has passed.";
        }
        var current = data.Orders.FirstOrDefault(o => Of(o, booking))?.Order;
        var foodDeadline = location.Stash.Type == StashTypeEnum.Competition ? ev.Event.LastOrderDate : ev.Event.GoLiveDate;
        if (foodDeadline <= DateTime.Now && (order.FoodMenuOptionId != current?.FoodMenuOptionId || order.KidsFoodMenuOptionId != current?.KidsFoodMenuOptionId))
        {
            return "The food ordering deadline for this event has passed.";
        }
        var kids = order.KidsAttending ?? 0;
        if (order.GuestsAttending < location.MinGuestsAttending || order.GuestsAttending + kids > location.MaxGuestsAttending || kids < 0)
        {
            return $"The location takes {location.MinGuestsAttending} to {location.MaxGuestsAttending} guests.";
        }
        bool Unknown(List<PackageDto> options, int? id) => id is { } value && (ev.NotOffered.Contains(value) || options.All(o => o.Id != value));
        if (Unknown(data.FoodMenuOptions, order.FoodMenuOptionId) || Unknown(data.KidsFoodMenuOptions, order.KidsFoodMenuOptionId)
            || Unknown(data.DrinkMenuOptions, order.DrinkMenuOptionId) || Unknown(data.KidsDrinkMenuOptions, order.KidsDrinkMenuOptionId))
        {
            return "A package of the order is not offered at this event.";
        }
        foreach (var group in order.Basket.GroupBy(b => (b.ProductId, b.Type)))
        {
            var line = group.First();
            PackageDto? product = IsRetailOption(data, line) ? data.RetailOptions.First(r => r.Id == line.ProductId) : EnhancementOf(data, line);
            if (product is null || ev.NotOffered.Contains(line.ProductId) || group.Any(b => b.Quantity <= 0))
            {
                return $"{line.Name} is not offered at this event.";
            }
            if (product is EnhancementDto { Max: { } max } && group.Sum(b => b.Quantity) > max)
            {
                return $"At most {max} of {product.Name} can be ordered.";
            }
        }
        return null;
    }

    /// <summary>The order as kept: lines get their order line ids.</summary>
    private static SaveOrderDto Stored(PlacedOrder placed, SaveOrderDto order)
    {
        var stored = Clone(order);
        foreach (var line in stored.Basket.Where(b => b.PreOrderId is null))
        {
            line.PreOrderId = ++placed.LastPreOrderId;
        }
        return stored;
    }

    /// <summary>Marks the selection paid: its lines go to the invoice and the order keeps its guests and comments.</summary>
    private static void Pay(OrderSeed data, PlacedOrder placed, SaveOrderDto order)
    {
        var lines = Lines(data, placed, order);
        foreach (var (item, unit, quantity, _) in lines)
        {
            item.Price = unit;
            item.VatPrice = 0;
            item.VatIncluded = true;
            item.Quantity = quantity;
            placed.Invoice.Items.Add(item);
        }
        if (order.ServiceChargePercent is { } percent && ServiceCharge(lines, percent) is > 0 and var value)
        {
            placed.Invoice.ServiceCharges.Add(new ServiceChargeDto { Percent = percent, Value = value });
        }
        var rest = Clone(order);
        rest.FoodMenuOptionId = rest.KidsFoodMenuOptionId = rest.DrinkMenuOptionId = rest.KidsDrinkMenuOptionId = null;
        rest.DrinkMenuQuantity = rest.KidsDrinkMenuQuantity = null;
        rest.SelectedFoodMenuOptionItems = new();
        rest.Basket = new();
        placed.Order = rest;
    }

    /// <summary>
    /// The priced lines of a selection, as the order page prices them: packages by the guests,
    /// a bespoke menu by its chosen dishes, a drink package by the chosen (or paid) food package,
    /// a beverage enhancement free when the drink package holds it without limit, modifiers added.
    /// </summary>
    private static List<(PackageDto Item, decimal Unit, int Quantity, bool Retail)> Lines(OrderSeed data, PlacedOrder placed, SaveOrderDto order)
    {
        var lines = new List<(PackageDto, decimal, int, bool)>();
        var paidFood = placed.Invoice.Items.FirstOrDefault(i => i.Type == SuitePackageTypeEnum.Food)?.Id;
        var paidDrink = placed.Invoice.Items.FirstOrDefault(i => i.Type == SuitePackageTypeEnum.Drink)?.Id;
        var foodId = order.FoodMenuOptionId ?? paidFood;
        var drink = Find(data.DrinkMenuOptions, order.DrinkMenuOptionId ?? paidDrink);

        if (Find(data.FoodMenuOptions, order.FoodMenuOptionId) is { } food)
        {
            foreach (var item in food.MenuCourses.SelectMany(c => c.Items))
            {
                item.IsSelected = order.SelectedFoodMenuOptionItems.Any(s => s.Id == item.Id && s.MenuCourseId == item.MenuCourseId);
            }
            var unit = food.IsBespokeMenu
                ? food.MenuCourses.SelectMany(c => c.Items).Where(i => i.IsSelected && i.Price > 0).DistinctBy(i => i.Id).Sum(i => i.Price)
                : food.Price;
            lines.Add((food, unit, order.GuestsAttending, false));
        }
        if (Find(data.KidsFoodMenuOptions, order.KidsFoodMenuOptionId) is { } kidsFood && order.KidsAttending > 0)
        {
            lines.Add((kidsFood, kidsFood.Price, order.KidsAttending.Value, false));
        }
        if (Find(data.DrinkMenuOptions, order.DrinkMenuOptionId) is { } drinkPackage)
        {
            var price = drinkPackage.Prices.FirstOrDefault(p => p.PackageId == foodId) ?? drinkPackage.Prices.FirstOrDefault(p => p.PackageId is null);
            lines.Add((drinkPackage, price?.Price ?? drinkPackage.Price, order.DrinkMenuQuantity ?? order.GuestsAttending, false));
        }
        if (Find(data.KidsDrinkMenuOptions, order.KidsDrinkMenuOptionId) is { } kidsDrink)
        {
            var price = kidsDrink.Prices.FirstOrDefault(p => p.PackageId is null);
            lines.Add((kidsDrink, price?.Price ?? kidsDrink.Price, order.KidsDrinkMenuQuantity ?? order.KidsAttending ?? 0, false));
        }
        foreach (var line in order.Basket)
        {
            if (IsRetailOption(data, line))
            {
                var retail = Clone(data.RetailOptions.First(r => r.Id == line.ProductId));
                lines.Add((retail, retail.Price, (int)line.Quantity, true));
                continue;
            }
            if (EnhancementOf(data, line) is not { } enhancement)
            {
                continue;
            }
            var basePrice = enhancement.Type == SuitePackageTypeEnum.BeverageEnhancement
                && drink?.Items.Any(i => i.StockUnitId == enhancement.Id && i.Quantity is null) == true
                    ? 0
                    : enhancement.Type == SuitePackageTypeEnum.BeverageEnhancement
                        ? enhancement.Prices.FirstOrDefault(p => p.PackageId is null)?.Price ?? enhancement.Price
                        : enhancement.Price;
            var modifiers = enhancement.ModifierGroups.SelectMany(g => g.Modifiers).Where(m => m.Selected).DistinctBy(m => m.Id).Sum(m => m.Price);
            lines.Add((enhancement, basePrice + modifiers, (int)line.Quantity,
                enhancement.Type == SuitePackageTypeEnum.Retail || enhancement.ProductType == Tallabex.Ordering.CategoryProduct.CategoryProductGroupEnum.RetailMerchandise));
        }
        return lines;
    }

    private static decimal ServiceCharge(List<(PackageDto Item, decimal Unit, int Quantity, bool Retail)> lines, decimal percent)
        => lines.Where(l => !l.Retail).Sum(l => l.Unit * l.Quantity) * percent;

    /// <summary>What the selection costs: its lines and the service charge on all but retail.</summary>
    private static decimal Total(OrderSeed data, PlacedOrder placed, SaveOrderDto order)
    {
        var lines = Lines(data, placed, order);
        return lines.Sum(l => l.Unit * l.Quantity) + (order.ServiceChargePercent is { } percent ? ServiceCharge(lines, percent) : 0);
    }

    /// <summary>Everything ordered: the unpaid selection with what was paid put back into it.</summary>
    private static SaveOrderDto Ordered(PlacedOrder placed)
    {
        var selection = Clone(placed.Order);
        foreach (var item in placed.Invoice.Items)
        {
            switch (item.Type)
            {
                case SuitePackageTypeEnum.Food when selection.FoodMenuOptionId is null:
                    selection.FoodMenuOptionId = item.Id;
                    selection.SelectedFoodMenuOptionItems = item.MenuCourses.SelectMany(c => c.Items).Where(i => i.IsSelected).ToList();
                    break;
                case SuitePackageTypeEnum.KidsFood when selection.KidsFoodMenuOptionId is null:
                    selection.KidsFoodMenuOptionId = item.Id;
                    break;
                case SuitePackageTypeEnum.Drink when selection.DrinkMenuOptionId is null:
                    selection.DrinkMenuOptionId = item.Id;
                    selection.DrinkMenuQuantity = item.Quantity;
                    break;
                case SuitePackageTypeEnum.KidsDrinks when selection.KidsDrinkMenuOptionId is null:
                    selection.KidsDrinkMenuOptionId = item.Id;
                    selection.KidsDrinkMenuQuantity = item.Quantity;
                    break;
                case SuitePackageTypeEnum.Food or SuitePackageTypeEnum.KidsFood or SuitePackageTypeEnum.Drink or SuitePackageTypeEnum.KidsDrinks:
                    break;
                default:
                    selection.Basket.Add(new OrderBasketItemDto
                    {
                        ProductId = item.Id,
                        Name = item.Name,
                        Quantity = item.Quantity,
                        Type = item.Type,
                        SupplierId = item.SupplierId,
                        Modifiers = (item as EnhancementDto)?.ModifierGroups.SelectMany(g => g.Modifiers).ToList() ?? new(),
                    });
                    break;
            }
        }
        return selection;
    }

    private static bool HasItems(SaveOrderDto order)
        => order.FoodMenuOptionId is not null || order.KidsFoodMenuOptionId is not null || order.DrinkMenuOptionId is not null
           || order.KidsDrinkMenuOptionId is not null || order.Basket.Count > 0;

    /// <summary>The guest's order for the same location at the latest earlier event, if it has anything in it.</summary>
    private static PlacedOrder? PreviousOrder(OrderSeed data, OrderBooking booking)
    {
        var kickOff = Event(data, booking.EventId).Event.KickOffEventStart;
        return data.Orders
            .Where(o => o.GuestId == booking.GuestId && o.StashId == booking.StashId && o.EventId != booking.EventId
                        && Event(data, o.EventId).Event.KickOffEventStart < kickOff && HasItems(Ordered(o)))
            .MaxBy(o => Event(data, o.EventId).Event.KickOffEventStart);
    }

    /// <summary>The enhancement (or promotion) a basket line is, with the line's quantity, order line id and chosen modifiers.</summary>
    private static EnhancementDto? EnhancementOf(OrderSeed data, OrderBasketItemDto line)
    {
        EnhancementDto? option = data.EnhancementOptions.FirstOrDefault(e => e.Id == line.ProductId && e.Type == line.Type);
        option ??= data.PromotionOptions.FirstOrDefault(e => e.Id == line.ProductId && e.Type == line.Type);
        if (option is null)
        {
            return null;
        }
        var enhancement = Clone(option);
        enhancement.Quantity = (int)line.Quantity;
        enhancement.PreOrderId = line.PreOrderId;
        foreach (var modifier in enhancement.ModifierGroups.SelectMany(g => g.Modifiers))
        {
            modifier.Selected = line.Modifiers.Any(m => m.Id == modifier.Id && m.GroupId == modifier.GroupId && m.Selected);
        }
        return enhancement;
    }

    private static bool IsRetailOption(OrderSeed data, OrderBasketItemDto line)
        => line.Type == SuitePackageTypeEnum.Retail && data.RetailOptions.Any(r => r.Id == line.ProductId)
           && !data.EnhancementOptions.Any(e => e.Id == line.ProductId && e.Type == line.Type);

    private static int TotalGuests(OrderSeed data, OrderBooking booking, PlacedOrder placed)
        => placed.Order.EventId == 0
            ? Location(data, booking.StashId).DefaultGuestsAttending
            : placed.Order.GuestsAttending + (placed.Order.KidsAttending ?? 0);

    private static PlacedOrder PlacedFor(OrderSeed data, OrderBooking booking)
    {
        var placed = data.Orders.FirstOrDefault(o => Of(o, booking));
        if (placed is null)
        {
            data.Orders.Add(placed = new PlacedOrder { GuestId = booking.GuestId, EventId = booking.EventId, StashId = booking.StashId });
        }
        return placed;
    }

    private static bool Of(PlacedOrder order, OrderBooking booking)
        => order.GuestId == booking.GuestId && order.EventId == booking.EventId && order.StashId == booking.StashId;

    private static OrderEvent Event(OrderSeed data, int eventId) => data.Events.First(e => e.Event.Id == eventId);

    private static OrderLocation Location(OrderSeed data, int stashId) => data.Locations.First(l => l.Stash.Id == stashId);

    private static int? Offered(int? id, OrderEvent ev) => id is { } value && ev.NotOffered.Contains(value) ? null : id;

    private static T? Find<T>(List<T> options, int? id) where T : PackageDto
        => id is null ? null : options.FirstOrDefault(o => o.Id == id) is { } found ? Clone(found) : null;

    private static string Sign(PortalStore store) => store.Seed.Settings.GetValueOrDefault("CurrencySign") ?? "";

    private static IResult MenuFile(PortalStore store, string? fileName, bool inline)
    {
        lock (store.Gate)
        {
            var data = Data(store);
            if (fileName is null || !data.MenuFiles.Contains(fileName, StringComparer.OrdinalIgnoreCase))
            {
                return Results.NotFound();
            }
            var packages = data.FoodMenuOptions.Concat(data.KidsFoodMenuOptions).Concat(data.DrinkMenuOptions).Concat(data.KidsDrinkMenuOptions)
                .Where(p => string.Equals(p.PdfFilename, fileName, StringComparison.OrdinalIgnoreCase)).ToList();
            var sign = Sign(store);
            var lines = packages.SelectMany(p => new[] { $"{p.Name}  {sign}{p.Price:N2} per person", p.Description ?? "" }
                    .Concat(p.Items.Select(i => $"  {i.Name}: {(i.Quantity is { } q ? q.ToString("0", CultureInfo.InvariantCulture) : "unlimited")}"))
                    .Concat(p.MenuCourses.SelectMany(c => c.Items.Select(i => $"  {c.Name}: {i.Name}"))))
                .ToList();
            var pdf = SimplePdf.Create(Path.GetFileNameWithoutExtension(fileName), lines);
            return inline ? Results.File(pdf, "application/pdf") : Results.File(pdf, "application/pdf", fileName);
        }
    }

    private static IResult Refused(string message) => Results.BadRequest(new { error = new { message } });

    private static T Clone<T>(T value)
        => JsonSerializer.Deserialize<T>(JsonSerializer.SerializeToUtf8Bytes(value, Program.Json), Program.Json)!;
}

/// <summary>A one-page PDF of text lines (Helvetica, WinAnsi), for the generated reports.</summary>
internal static class SimplePdf
{
    public static byte[] Create(string title, IEnumerable<string> lines)
    {
        static string Text(string value) => value.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
        var content = new StringBuilder($"BT /F1 16 Tf 50 790 Td ({Text(title)}) Tj /F1 11 Tf 0 -30 Td");
        foreach (var line in lines.Take(44))
        {
            content.Append($" ({Text(line)}) Tj 0 -16 Td");
        }
        content.Append(" ET");
        var encoding = Encoding.Latin1;
        var stream = encoding.GetBytes(content.ToString());
        var objects = new[]
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
            $"<< /Length {stream.Length} >>\nstream\n{encoding.GetString(stream)}\nendstream",
        };
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (var i = 0; i < objects.Length; i++)
        {
            offsets.Add(encoding.GetByteCount(pdf.ToString()));
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        var xref = encoding.GetByteCount(pdf.ToString());
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        foreach (var offset in offsets)
        {
            pdf.Append($"{offset:D10} 00000 n \n");
        }
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return encoding.GetBytes(pdf.ToString());
    }
}
