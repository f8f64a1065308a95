// Stand-in for the portal's back end: the guest's payment method: saved cards (default, edit,
// delete, adding one through the card billing stand-in), topping up the drawdown balance by card,
// and purchase orders with their PDF.
using System.Globalization;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc;
using Tallabex.GuestPortal.Clients.Write;
using Tallabex.GuestPortal.Payment;
using Tallabex.GuestPortal.Payment.Dtos;
using Tallabex.GuestPortal.Payments.Write;
using Tallabex.Models;
using Tallabex.Ordering.GuestCards.Dto;
using Tallabex.Ordering.Payment;
using Tallabex.Payment.Gateway.WebAssembly;

namespace Tallabex.GuestPortal.Server.Endpoints;

public static class PaymentTypeEndpoints
{
    private const int MaxPurchaseOrderFileSize = 2 * 1024 * 1024;

    public static void MapPaymentTypeEndpoints(this WebApplication app)
    {
        MapCards(app);
        MapTopUp(app);
        MapPurchaseOrders(app);
    }

    private static void MapCards(WebApplication app)
    {
        app.MapGet("/api/payment/permanent-cards", (HttpContext context, PortalStore store) =>
        {
            if (store.CurrentGuest(context) is not { } guest)
            {
                return Results.Unauthorized();
            }
            lock (store.Gate)
            {
                return Results.Ok(new CreditCardsListDto
                {
                    CreditCards = CardsOf(store, guest)
                        .Select(c => new SelectListItem { Value = c.Id.ToString(CultureInfo.InvariantCulture), Text = ProfileEndpoints.CardText(c), Selected = c.IsDefault })
                        .ToList(),
                });
            }
        });

        // The body is the chosen card's id as a JSON string; an empty one ("None") clears the default.
        app.MapPost("/api/payment/set-default-card", ([FromBody] string? cardId, HttpContext context, PortalStore store) =>
        {
            if (store.CurrentGuest(context) is not { } guest)
            {
                return Results.Unauthorized();
            }
            var id = ProfileEndpoints.IntOf(cardId);
            lock (store.Gate)
            {
                var cards = CardsOf(store, guest).ToList();
                if (id is not null && cards.All(c => c.Id != id))
                {
                    return Results.Ok(new OperationResult<bool> { Data = false });
                }
                cards.ForEach(c => c.IsDefault = c.Id == id);
                return Results.Ok(new OperationResult<bool> { Data = true });
            }
        });

        app.MapGet("/api/payment/cards-grid", (HttpContext context, PortalStore store) =>
        {
            if (store.CurrentGuest(context) is not { } guest)
            {
                return Results.Unauthorized();
            }
            lock (store.Gate)
            {
                var rows = CardsOf(store, guest).Select(c => new GuestCardDto
                {
                    Id = c.Id,
                    CardName = c.CardName,
                    Type = c.Type,
                    MaskedCardNumber = c.MaskedCardNumber,
                    CardSchemeName = c.CardSchemeName,
                    EventId = c.EventId,
                    EventName = c.EventName,
                    StashId = c.StashId,
                    StashName = c.StashName,
                });
                return Results.Ok(ProfileEndpoints.Grid(rows, context.Request.Query, "CreditCards"));
            }
        });

        app.MapDelete("/api/payment/delete-card", (int cardId, HttpContext context, PortalStore store) =>
        {
            if (store.CurrentGuest(context) is not { } guest)
            {
                return Results.Unauthorized();
            }
            lock (store.Gate)
            {
                var removed = store.Seed.Profile.Cards.RemoveAll(c => c.GuestId == guest.Id && c.Id == cardId) > 0;
                return Results.Ok(new OperationResult<bool> { Data = removed });
            }
        });

        app.MapGet("/api/payment/card-event-stashes", (HttpContext context, PortalStore store) =>
        {
            if (store.CurrentGuest(context) is null)
            {
                return Results.Unauthorized();
            }
            lock (store.Gate)
            {
                return Results.Ok(new CreditCardEventStashesDto { Locations = store.Seed.Profile.Locations });
            }
        });

        app.MapPut("/api/payment/edit-card", (CreditCardDto input, HttpContext context, PortalStore store) =>
        {
            if (store.CurrentGuest(context) is not { } guest)
            {
                return Results.Unauthorized();
            }
            if (AuthEndpoints.Invalid(new CreditCardDtoValidator(), input) is { } invalid)
            {
                return invalid;
            }
            lock (store.Gate)
            {
                if (CardsOf(store, guest).FirstOrDefault(c => c.Id == input.Id) is not { } card)
                {
                    return Results.Ok(new OperationResult<bool> { Data = false });
                }
                if (input.Type == CreditCardTypeEnum.Event && Find(store, input.StashId, input.EventId) is null)
                {
                    return AuthEndpoints.Error("Please select an event of the location.");
                }
                card.CardName = input.CardName;
                card.Type = input.Type;
                Reserve(store, card, input.Type == CreditCardTypeEnum.Event ? input.StashId : null, input.Type == CreditCardTypeEnum.Event ? input.EventId : null);
                return Results.Ok(new OperationResult<bool> { Data = true });
            }
        });

        // The card is saved only when the billing stand-in's gateway step takes it.
        app.MapPost("/api/payment/tokenize", (TokenizedCardDto input, string? returnUrl, HttpContext context, PortalStore store) =>
        {
            if (store.CurrentGuest(context) is not { } guest)
            {
                return Results.Unauthorized();
            }
            if (AuthEndpoints.Invalid(new TokenizedCardDtoValidator(), input) is { } invalid)
            {
                return invalid;
            }
            if ((input.EventId is not null || input.StashId is not null) && Find(store, input.StashId, input.EventId) is null)
            {
                return AuthEndpoints.Error("The card can only be kept for an event of your locations.");
            }
            var trackingNumber = store.Billing.Start(returnUrl: returnUrl ?? "/", settle: () =>
            {
                lock (store.Gate)
                {
                    var cards = store.Seed.Profile.Cards;
                    var card = new CardRecord
                    {
                        Id = cards.Select(c => c.Id).DefaultIfEmpty().Max() + 1,
                        GuestId = guest.Id,
                        CardName = input.CardName,
                        Type = input.EventId is null ? CreditCardTypeEnum.General : CreditCardTypeEnum.Event,
                        MaskedCardNumber = "**** **** **** " + Random.Shared.Next(1000, 10000).ToString(CultureInfo.InvariantCulture),
                        CardSchemeName = "Visa",
                        IsDefault = !cards.Any(c => c.GuestId == guest.Id),
                    };
                    Reserve(store, card, input.StashId, input.EventId);
                    cards.Add(card);
                }
            });
            return Results.Ok(new PaymentClientResult { Type = TransportType.Gateway, TransportFlow = TransportFlow.Client, TrackingNumber = trackingNumber });
        });
    }

    private static void MapTopUp(WebApplication app)
    {
        // The balance rises only when verify-topup confirms that the gateway took the payment.
        app.MapPost("/api/payment/topup", (TopUpAccountDto input, HttpContext context, PortalStore store) =>
        {
            if (store.CurrentGuest(context) is not { } guest)
            {
                return Results.Unauthorized();
            }
            if (AuthEndpoints.Invalid(new TopUpAccountDtoValidator(), input) is { } invalid)
            {
                return invalid;
            }
            lock (store.Gate)
            {
                if (CardsOf(store, guest).All(c => c.Id != input.CardId))
                {
                    return AuthEndpoints.Error("Please select one of your cards.");
                }
            }
            var amount = Math.Round((decimal)input.Amount!.Value, 2);
            var trackingNumber = store.Billing.Start(() =>
            {
                lock (store.Gate)
                {
                    guest.Account.CurrentBalance += amount;
                }
            });
            return Results.Ok(new PaymentClientResult { Type = TransportType.Gateway, TransportFlow = TransportFlow.OnDemand, TrackingNumber = trackingNumber });
        });

        app.MapPost("/api/payment/verify-topup/{trackingNumber}", (string trackingNumber, string? transactionId, HttpContext context, PortalStore store) =>
            store.CurrentGuest(context) is null
                ? Results.Unauthorized()
                : Results.Ok(new OperationResult<bool> { Data = store.Billing.Verify(trackingNumber, transactionId) }));
    }

    private static void MapPurchaseOrders(WebApplication app)
    {
        app.MapGet("/api/payment/purchase-orders", (HttpContext context, PortalStore store) =>
        {
            if (store.CurrentGuest(context) is not { } guest)
            {
                return Results.Unauthorized();
            }
            lock (store.Gate)
            {
                var rows = store.Seed.Profile.PurchaseOrders.Where(p => p.GuestId == guest.Id).OrderByDescending(p => p.Date).Select(Copy);
                return Results.Ok(ProfileEndpoints.Grid(rows, context.Request.Query, "PurchaseOrders"));
            }
        });

        // The events a purchase order can be for: those without one yet, and its own when it is edited.
        app.MapGet("/payment/purchase-order-events", (int? purchaseOrderId, HttpContext context, PortalStore store) =>
        {
            if (store.CurrentGuest(context) is not { } guest)
            {
                return Results.Unauthorized();
            }
            lock (store.Gate)
            {
                var taken = store.Seed.Profile.PurchaseOrders
                    .Where(p => p.GuestId == guest.Id && p.Id != purchaseOrderId)
                    .Select(p => p.EventId)
                    .ToHashSet();
                return Results.Ok(new PurchaseOrderEventsDto
                {
                    Events = Events(store)
                        .Where(e => !taken.Contains(e.Id))
                        .Select(e => new SelectListItem { Value = e.Id.ToString(CultureInfo.InvariantCulture), Text = e.Name })
                        .ToList(),
                });
            }
        });

        app.MapPost("/payment/add-purchase-order", async (HttpContext context, PortalStore store) =>
        {
            if (store.CurrentGuest(context) is not { } guest)
            {
                return Results.Unauthorized();
            }
            if (!context.Request.HasFormContentType)
            {
                return AuthEndpoints.Error("The purchase order must be sent as a form.");
            }
            var form = await context.Request.ReadFormAsync();
            var input = new PurchaseOrderDto
            {
                Date = DateTime.TryParse(form[nameof(PurchaseOrderDto.Date)], CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date : null,
                Number = form[nameof(PurchaseOrderDto.Number)].ToString(),
                Amount = decimal.TryParse(form[nameof(PurchaseOrderDto.Amount)], NumberStyles.Number, CultureInfo.InvariantCulture, out var amount) ? amount : null,
                EventId = ProfileEndpoints.IntOf(form[nameof(PurchaseOrderDto.EventId)]) ?? 0,
                Comment = string.IsNullOrEmpty(form[nameof(PurchaseOrderDto.Comment)]) ? null : form[nameof(PurchaseOrderDto.Comment)].ToString(),
            };
            if (AuthEndpoints.Invalid(new PurchaseOrderDtoValidator(), input) is { } invalid)
            {
                return invalid;
            }
            var file = form.Files.FirstOrDefault();
            if (file is null && string.Equals(store.Seed.Settings.GetValueOrDefault("PORequirePDF"), "true", StringComparison.OrdinalIgnoreCase))
            {
                return AuthEndpoints.Error("Please attach a purchase order file.");
            }
            if (file is not null && (file.Length > MaxPurchaseOrderFileSize || !string.Equals(Path.GetExtension(file.FileName), ".pdf", StringComparison.OrdinalIgnoreCase)))
            {
                return AuthEndpoints.Error("The file must be a PDF of at most 2 MB.");
            }
            byte[]? content = null;
            if (file is not null)
            {
                using var memory = new MemoryStream();
                await file.CopyToAsync(memory);
                content = memory.ToArray();
            }
            lock (store.Gate)
            {
                var data = store.Seed.Profile;
                if (Events(store).FirstOrDefault(e => e.Id == input.EventId) is not { } chosen
                    || data.PurchaseOrders.Any(p => p.GuestId == guest.Id && p.EventId == input.EventId))
                {
                    return AuthEndpoints.Error("Please select an event without a purchase order.");
                }
                var order = new PurchaseOrderRecord
                {
                    Id = data.PurchaseOrders.Select(p => p.Id).DefaultIfEmpty().Max() + 1,
                    GuestId = guest.Id,
                    Date = input.Date,
                    Number = input.Number,
                    Amount = input.Amount,
                    Balance = (double)input.Amount!.Value,
                    EventId = chosen.Id,
                    EventName = chosen.Name,
                    Comment = input.Comment,
                };
                if (content is not null)
                {
                    order.FileName = $"po-{order.Id}-{Path.GetFileName(file!.FileName)}";
                    data.Files[order.FileName] = new StoredFile(content, "application/pdf", Path.GetFileName(file.FileName));
                }
                data.PurchaseOrders.Add(order);
                return Results.Ok(new OperationResult<bool> { Data = true });
            }
        });

        // An edit changes the number, event and comment; the date, amount and file stay.
        app.MapPut("/payment/edit-purchase-order", (PurchaseOrderDto input, HttpContext context, PortalStore store) =>
        {
            if (store.CurrentGuest(context) is not { } guest)
            {
                return Results.Unauthorized();
            }
            if (AuthEndpoints.Invalid(new PurchaseOrderDtoValidator(), input) is { } invalid)
            {
                return invalid;
            }
            lock (store.Gate)
            {
                var data = store.Seed.Profile;
                if (data.PurchaseOrders.FirstOrDefault(p => p.GuestId == guest.Id && p.Id == input.Id) is not { } order)
                {
                    return Results.Ok(new OperationResult<bool> { Data = false });
                }
                if (Events(store).FirstOrDefault(e => e.Id == input.EventId) is not { } chosen
                    || data.PurchaseOrders.Any(p => p.GuestId == guest.Id && p.EventId == input.EventId && p.Id != order.Id))
                {
                    return AuthEndpoints.Error("Please select an event without a purchase order.");
                }
                order.Number = input.Number;
                order.EventId = chosen.Id;
                order.EventName = chosen.Name;
                order.Comment = input.Comment;
                return Results.Ok(new OperationResult<bool> { Data = true });
            }
        });

        app.MapDelete("/api/payment/delete-purchase-order", (int purchaseOrderId, HttpContext context, PortalStore store) =>
        {
            if (store.CurrentGuest(context) is not { } guest)
            {
                return Results.Unauthorized();
            }
            lock (store.Gate)
            {
                var data = store.Seed.Profile;
                var order = data.PurchaseOrders.FirstOrDefault(p => p.GuestId == guest.Id && p.Id == purchaseOrderId);
                if (order is null || !string.IsNullOrEmpty(order.Invoices))
                {
                    return Results.Ok(new OperationResult<bool> { Data = false });
                }
                data.PurchaseOrders.Remove(order);
                if (order.FileName is not null)
                {
                    data.Files.Remove(order.FileName);
                }
                return Results.Ok(new OperationResult<bool> { Data = true });
            }
        });
    }

    /// <summary>A purchase order's uploaded PDF (GET api/reports/download-pdf?PurchaseOrders=, mapped with the menu files).</summary>
    public static IResult PurchaseOrderFile(HttpContext context, PortalStore store, string fileName)
    {
        if (store.CurrentGuest(context) is not { } guest)
        {
            return Results.Unauthorized();
        }
        lock (store.Gate)
        {
            var data = store.Seed.Profile;
            return data.PurchaseOrders.Any(p => p.GuestId == guest.Id && p.FileName == fileName)
                   && data.Files.TryGetValue(fileName, out var file)
                ? Results.File(file.Content, file.ContentType, file.FileName)
                : Results.NotFound();
        }
    }

    private static IEnumerable<CardRecord> CardsOf(PortalStore store, Guest guest)
        => store.Seed.Profile.Cards.Where(c => c.GuestId == guest.Id);

    private static PurchaseOrderDto Copy(PurchaseOrderRecord order)
        => JsonSerializer.Deserialize<PurchaseOrderDto>(JsonSerializer.SerializeToUtf8Bytes<PurchaseOrderDto>(order, Program.Json), Program.Json)!;

    private sealed record EventItem(int Id, string? Name);

    /// <summary>The events of all locations, once each.</summary>
    private static IEnumerable<EventItem> Events(PortalStore store)
        => store.Seed.Profile.Locations
            .SelectMany(l => l.Events)
            .Select(e => new EventItem(ProfileEndpoints.IntOf(e.Value) ?? 0, e.Text))
            .DistinctBy(e => e.Id)
            .OrderBy(e => e.Name);

    /// <summary>The location and its event, when the location offers the event.</summary>
    private static (SelectListItemWithEvents Location, SelectListItem Event)? Find(PortalStore store, int? stashId, int? eventId)
    {
        var location = store.Seed.Profile.Locations.FirstOrDefault(l => ProfileEndpoints.IntOf(l.Value) == stashId);
        var item = location?.Events.FirstOrDefault(e => ProfileEndpoints.IntOf(e.Value) == eventId);
        return location is null || item is null ? null : (location, item);
    }

    private static void Reserve(PortalStore store, CardRecord card, int? stashId, int? eventId)
    {
        var place = Find(store, stashId, eventId);
        card.StashId = place is null ? null : stashId;
        card.StashName = place?.Location.Text;
        card.EventId = place is null ? null : eventId;
        card.EventName = place?.Event.Text;
    }
}
