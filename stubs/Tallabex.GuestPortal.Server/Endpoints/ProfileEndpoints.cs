// Stand-in for the portal's back end: the signed-in guest's profile (account details, avatar,
// password), purchase history, invoices and statement, and paying an invoice from the drawdown
// balance or by card (through the card billing stand-in).
using System.ComponentModel;
using System.Extensions;
using System.Globalization;
using System.Reflection;
using System.Text.Json.Serialization;
using Tallabex.Cms.Pages;
using Tallabex.Grid;
using Tallabex.GuestPortal.Invoices.Dtos;
using Tallabex.GuestPortal.Invoices.Write;
using Tallabex.GuestPortal.Payment.Dtos;
using Tallabex.GuestPortal.Users.Dtos;
using Tallabex.GuestPortal.Users.Validators;
using Tallabex.Models;
using Tallabex.Ordering;
using Tallabex.Ordering.Events;
using Tallabex.Ordering.GuestCards.Dto;
using Tallabex.Ordering.GuestHistory.Dtos;
using Tallabex.Ordering.Guests;
using Tallabex.Ordering.Payment;
using Tallabex.Payment.Gateway.WebAssembly;

namespace Tallabex.GuestPortal.Server.Endpoints;

/// <summary>The guests' account data behind the profile pages (seed key "profile").</summary>
public class ProfileData
{
    /// <summary>The countries (with dial codes) the account details form offers.</summary>
    public List<CountryDto> Countries { get; set; } = new();

    /// <summary>The CMS account details page (section titles); served by the CMS content endpoint.</summary>
    public List<AccountPageDto> AccountPages { get; set; } = new();

    /// <summary>Ids of the guests who are seasonal (premium) members.</summary>
    public List<int> SeasonalMembers { get; set; } = new();

    /// <summary>The locations (stashes) a card or purchase order can be kept for, each with its events.</summary>
    public List<SelectListItemWithEvents> Locations { get; set; } = new();

    public List<HistoryRecord> History { get; set; } = new();

    public List<InvoiceRecord> Invoices { get; set; } = new();

    public List<CardRecord> Cards { get; set; } = new();

    public List<PurchaseOrderRecord> PurchaseOrders { get; set; } = new();

    /// <summary>Uploaded files (avatars, purchase order PDFs) by stored name; kept in memory only.</summary>
    [JsonIgnore]
    public Dictionary<string, StoredFile> Files { get; } = new();
}

public sealed record StoredFile(byte[] Content, string ContentType, string FileName);

/// <summary>A purchase in a guest's history: the row the grid shows plus what it is filtered by.</summary>
public class HistoryRecord : GuestHistoryDto
{
    public int GuestId { get; set; }
    public int? EventId { get; set; }
    /// <summary>The transaction type's number, as the page's type filter sends it.</summary>
    public int TransactionType { get; set; }
}

public class InvoiceRecord : InvoiceGridItemDto
{
    public int GuestId { get; set; }
    public EventCompetitionGenderEnum EventGender { get; set; }
    public bool IsPaid { get; set; }
}

public class CardRecord : GuestCardDto
{
    public int GuestId { get; set; }
    public bool IsDefault { get; set; }
}

public class PurchaseOrderRecord : PurchaseOrderDto
{
    public int GuestId { get; set; }
}

public static class ProfileEndpoints
{
    private const int MaxAvatarSize = 3 * 1024 * 1024;

    public static void MapProfileEndpoints(this WebApplication app)
    {
        // Only the methods the client uses: a GET of /profile/... is a client page.
        app.MapGet("/profile", (HttpContext context, PortalStore store) =>
        {
            if (store.CurrentGuest(context) is not { } guest)
            {
                return Results.Unauthorized();
            }
            lock (store.Gate)
            {
                return Results.Json(FormOf(store, guest), Program.Json);
            }
        });

        app.MapPost("/profile/update", async (HttpContext context, PortalStore store) =>
        {
            if (store.CurrentGuest(context) is not { } guest)
            {
                return Results.Unauthorized();
            }
            if (!context.Request.HasFormContentType)
            {
                return AuthEndpoints.Error("The profile must be sent as a form.");
            }
            var form = await context.Request.ReadFormAsync();
            var input = ProfileOfForm(form);
            if (AuthEndpoints.Invalid(new ProfileUpdateDtoValidator(), input) is { } invalid)
            {
                return invalid;
            }
            var avatar = form.Files.FirstOrDefault();
            if (avatar is not null && (avatar.Length > MaxAvatarSize || !avatar.ContentType.StartsWith("image/", StringComparison.OrdinalIgnoreCase)))
            {
                return AuthEndpoints.Error("The avatar must be an image of at most 3 MB.");
            }
            byte[]? picture = null;
            if (avatar is not null)
            {
                using var memory = new MemoryStream();
                await avatar.CopyToAsync(memory);
                picture = memory.ToArray();
            }

            lock (store.Gate)
            {
                var data = store.Seed.Profile;
                if (!data.Countries.Any(c => c.IsoCode == input.Country))
                {
                    return AuthEndpoints.Error("Please choose a country from the list.");
                }
                var profile = guest.Profile;
                profile.Titles = input.Titles;
                profile.Name = input.Name;
                profile.Surname = input.Surname;
                profile.JobTitle = input.JobTitle;
                profile.CompanyName = input.CompanyName;
                profile.ContactEmail = input.ContactEmail;
                profile.PhoneCode = input.PhoneCode;
                profile.MobileNumber = input.MobileNumber;
                profile.LandlineNumber = input.LandlineNumber;
                profile.BirthDay = input.BirthDay;
                profile.CompanyAddress = input.CompanyAddress;
                profile.BillingAddress = input.BillingAddress;
                profile.AddressLine3 = input.AddressLine3;
                profile.CityName = input.CityName;
                profile.PostalCode = input.PostalCode;
                profile.Country = input.Country;
                profile.ReceiveMarketingMaterials = input.ReceiveMarketingMaterials;
                guest.Name = $"{input.Name} {input.Surname}";
                guest.CountryIso = input.Country;

                var avatarName = $"avatar-{guest.Id}";
                if (picture is not null)
                {
                    data.Files[avatarName] = new StoredFile(picture, avatar!.ContentType, avatar.FileName);
                    profile.Avatar = $"/api/profile/avatar/{guest.Id}?v={Environment.TickCount64}";
                }
                else if (input.RemoveAvatar)
                {
                    data.Files.Remove(avatarName);
                    profile.Avatar = null;
                }
                return Results.Json<ProfileDto>(FormOf(store, guest), Program.Json);
            }
        });

        app.MapGet("/api/profile/avatar/{guestId:int}", (int guestId, PortalStore store) =>
        {
            lock (store.Gate)
            {
                return store.Seed.Profile.Files.TryGetValue($"avatar-{guestId}", out var file)
                    ? Results.File(file.Content, file.ContentType)
                    : Results.NotFound();
            }
        });

        // Refused when the current password is wrong; false when the new one breaks the password rules.
        app.MapPost("/profile/change-password", (ChangePasswordDto input, HttpContext context, PortalStore store) =>
        {
            if (store.CurrentGuest(context) is not { } guest)
            {
                return Results.Unauthorized();
            }
            lock (store.Gate)
            {
                if (guest.Password != input.CurrentPassword)
                {
                    return AuthEndpoints.Error("The current password is incorrect.");
                }
                if (!new ChangePasswordDtoValidator().Validate(input).IsValid)
                {
                    return Results.Ok(false);
                }
                guest.Password = input.Password;
                return Results.Ok(true);
            }
        });

        app.MapGet("/api/hospitality/profile/is-guest-seasonal-member", (HttpContext context, PortalStore store) =>
            store.CurrentGuest(context) is { } guest
                ? Results.Ok(new OperationResult<bool> { Data = store.Seed.Profile.SeasonalMembers.Contains(guest.Id) })
                : Results.Unauthorized());

        MapHistory(app);
        MapInvoices(app);
    }

    private static void MapHistory(WebApplication app)
    {
        // The events of the guest's own history, for the event filter.
        app.MapGet("/api/history/filter-events", (HttpContext context, PortalStore store) =>
        {
            if (store.CurrentGuest(context) is not { } guest)
            {
                return Results.Unauthorized();
            }
            lock (store.Gate)
            {
                return Results.Ok(store.Seed.Profile.History
                    .Where(h => h.GuestId == guest.Id && h.EventId is not null)
                    .GroupBy(h => h.EventId)
                    .Select(g => new SelectListItem { Value = g.Key!.Value.ToString(CultureInfo.InvariantCulture), Text = g.First().EventName })
                    .OrderBy(i => i.Text)
                    .ToList());
            }
        });

        app.MapGet("/api/history/list", (HttpContext context, PortalStore store) =>
        {
            if (store.CurrentGuest(context) is not { } guest)
            {
                return Results.Unauthorized();
            }
            var query = context.Request.Query;
            var type = IntOf(query["GuestHistory-TransactionTypeName-equals"]);
            var eventId = IntOf(query["GuestHistory-EventId-equals"]);
            lock (store.Gate)
            {
                var rows = store.Seed.Profile.History
                    .Where(h => h.GuestId == guest.Id)
                    .Where(h => type is null || h.TransactionType == type)
                    .Where(h => eventId is null || h.EventId == eventId)
                    .OrderByDescending(h => h.DateCreated)
                    .Select(h => new GuestHistoryDto
                    {
                        Id = h.Id,
                        EventName = h.EventName,
                        EventDate = h.EventDate,
                        TransactionTypeName = h.TransactionTypeName,
                        PaymentReference = h.PaymentReference,
                        DateCreated = h.DateCreated,
                        PackageName = h.PackageName,
                        NumberOfGuests = h.NumberOfGuests,
                    });
                return Results.Ok(Grid(rows, query, "GuestHistory"));
            }
        });
    }

    private static void MapInvoices(WebApplication app)
    {
        app.MapGet("/api/invoices/guest", (HttpContext context, PortalStore store) =>
        {
            if (store.CurrentGuest(context) is not { } guest)
            {
                return Results.Unauthorized();
            }
            var query = context.Request.Query;
            bool? paid = bool.TryParse(query["Invoices-isPaid-equals"], out var p) ? p : null;
            EventCompetitionGenderEnum? gender = Enum.TryParse<EventCompetitionGenderEnum>(query["Invoices-eventGender-equals"], true, out var g) ? g : null;
            lock (store.Gate)
            {
                var rows = InvoicesOf(store, guest)
                    .Where(i => paid is null || (i.IsInvoice && i.IsPaid == paid))
                    .Where(i => gender is null || i.EventGender == gender)
                    .OrderByDescending(i => i.DateApproved)
                    .Select(RowOf);
                return Results.Ok(Grid(rows, query, "Invoices"));
            }
        });

        // Pays the invoice from the drawdown balance: refused when the balance is short.
        app.MapPost("/payment/drawdown-invoice", (PayInvoiceByDrawdownDto input, HttpContext context, PortalStore store) =>
        {
            if (store.CurrentGuest(context) is not { } guest)
            {
                return Results.Unauthorized();
            }
            lock (store.Gate)
            {
                if (PayableInvoice(store, guest, input.Id) is not { } invoice)
                {
                    return AuthEndpoints.Error("The invoice cannot be paid.");
                }
                var amount = (decimal)invoice.Amount;
                if (guest.Account.GetAvailableTotal() < amount)
                {
                    return AuthEndpoints.Error("The account does not have sufficient funds to pay the invoice.");
                }
                guest.Account.CurrentBalance -= amount;
                MarkPaid(store, invoice);
                return Results.Ok(new OperationResult<bool> { Data = true });
            }
        });

        // The saved cards usable for an event and location: general cards and the cards kept for it.
        app.MapGet("/payment/credit-cards", CreditCards);
        app.MapGet("/api/payment/credit-cards", CreditCards);

        // Starts a card payment of the invoice; it is paid when the verify call confirms the gateway took it.
        app.MapPost("/payment/pay-invoice", (PayInvoiceDto input, HttpContext context, PortalStore store) =>
        {
            if (store.CurrentGuest(context) is not { } guest)
            {
                return Results.Unauthorized();
            }
            if (AuthEndpoints.Invalid(new PayInvoiceDtoValidator(), input) is { } invalid)
            {
                return invalid;
            }
            lock (store.Gate)
            {
                if (PayableInvoice(store, guest, input.Id) is not { } invoice)
                {
                    return AuthEndpoints.Error("The invoice cannot be paid.");
                }
                if (!store.Seed.Profile.Cards.Any(c => c.GuestId == guest.Id && c.Id == input.CardId))
                {
                    return AuthEndpoints.Error("Please select one of your cards.");
                }
                var trackingNumber = store.Billing.Start(() =>
                {
                    lock (store.Gate)
                    {
                        MarkPaid(store, invoice);
                    }
                });
                return Results.Ok(new PaymentClientResult { Type = TransportType.Gateway, TransportFlow = TransportFlow.Verify, TrackingNumber = trackingNumber });
            }
        });

        app.MapPost("/payment/verify-payment/{trackingNumber}", (string trackingNumber, string? transactionId, HttpContext context, PortalStore store) =>
            store.CurrentGuest(context) is null
                ? Results.Unauthorized()
                : Results.Ok(new OperationResult<bool> { Data = store.Billing.Verify(trackingNumber, transactionId) }));

        app.MapGet("/api/reports/download-invoice", (int id, bool? isInvoice, HttpContext context, PortalStore store) =>
        {
            if (store.CurrentGuest(context) is not { } guest)
            {
                return Results.Unauthorized();
            }
            lock (store.Gate)
            {
                var invoice = InvoicesOf(store, guest).FirstOrDefault(i => i.Id == id && (isInvoice is null || i.IsInvoice == isInvoice));
                if (invoice is null)
                {
                    return Results.NotFound();
                }
                var sign = store.Seed.Settings.GetValueOrDefault("CurrencySign");
                var kind = invoice.IsInvoice ? "Invoice" : "Statement";
                var pdf = SimplePdf.Create($"{kind} {invoice.Id}",
                [
                    $"Guest: {guest.Name}",
                    $"Type: {invoice.InvoiceType}",
                    $"Event: {invoice.EventName}",
                    $"Location: {invoice.StashName}",
                    $"Approved: {invoice.DateApproved:dd MMM yyyy}",
                    $"Amount: {Currency.Create(sign, invoice.AmountTotal)}",
                    $"Status: {StatusOf(invoice)}" + (invoice.PaymentDate is { } paidOn ? $" on {paidOn:dd MMM yyyy HH:mm}" : ""),
                ]);
                return Results.File(pdf, "application/pdf", $"{kind.ToLowerInvariant()}-{invoice.Id}.pdf");
            }
        });

        app.MapGet("/api/reports/download-invoice-statement", (HttpContext context, PortalStore store) =>
        {
            if (store.CurrentGuest(context) is not { } guest)
            {
                return Results.Unauthorized();
            }
            lock (store.Gate)
            {
                var sign = store.Seed.Settings.GetValueOrDefault("CurrencySign");
                var invoices = InvoicesOf(store, guest).OrderBy(i => i.DateApproved).ToList();
                var outstanding = invoices.Where(i => i.IsInvoice && !i.IsPaid).Sum(i => i.AmountTotal);
                var lines = invoices
                    .Select(i => $"{i.DateApproved:dd MMM yyyy}  #{i.Id}  {i.InvoiceType}  {i.EventName}  {Currency.Create(sign, i.AmountTotal)}  {StatusOf(i)}")
                    .Append("")
                    .Append($"Outstanding: {Currency.Create(sign, outstanding)}")
                    .Append($"Account balance: {Currency.Create(sign, guest.Account.CurrentBalance)}");
                return Results.File(SimplePdf.Create($"Statement for {guest.Name}", lines), "application/pdf", "statement.pdf");
            }
        });
    }

    private static IResult CreditCards(int? eventId, int? stashId, HttpContext context, PortalStore store)
    {
        if (store.CurrentGuest(context) is not { } guest)
        {
            return Results.Unauthorized();
        }
        lock (store.Gate)
        {
            return Results.Ok(new CreditCardsListDto
            {
                CreditCards = store.Seed.Profile.Cards
                    .Where(c => c.GuestId == guest.Id)
                    .Where(c => c.Type == CreditCardTypeEnum.General || (c.EventId == eventId && c.StashId == stashId))
                    .Select(c => new SelectListItem { Value = c.Id.ToString(CultureInfo.InvariantCulture), Text = CardText(c), Selected = c.IsDefault })
                    .ToList(),
            });
        }
    }

    internal static string CardText(GuestCardDto card) => $"{card.CardName} ({card.MaskedCardNumber})";

    private static IEnumerable<InvoiceRecord> InvoicesOf(PortalStore store, Guest guest)
        => store.Seed.Profile.Invoices.Where(i => i.GuestId == guest.Id);

    private static InvoiceRecord? PayableInvoice(PortalStore store, Guest guest, int id)
        => InvoicesOf(store, guest).FirstOrDefault(i => i.Id == id && i.IsInvoice && !i.IsPaid);

    /// <summary>Marks the invoice paid and adds the payment to the guest's purchase history.</summary>
    private static void MarkPaid(PortalStore store, InvoiceRecord invoice)
    {
        if (invoice.IsPaid)
        {
            return;
        }
        invoice.IsPaid = true;
        invoice.PaymentDate = DateTime.Now;
        var history = store.Seed.Profile.History;
        history.Add(new HistoryRecord
        {
            Id = history.Select(h => h.Id).DefaultIfEmpty().Max() + 1,
            GuestId = invoice.GuestId,
            EventId = invoice.EventId,
            EventName = invoice.EventName,
            TransactionType = 1,
            TransactionTypeName = "Invoice",
            PaymentReference = $"INV-{invoice.Id}",
            DateCreated = DateTime.Now,
        });
    }

    /// <summary>Statements are not paid themselves.</summary>
    private static string StatusOf(InvoiceRecord invoice) => !invoice.IsInvoice ? "N/A" : invoice.IsPaid ? "Paid" : "Not Paid";

    private static InvoiceGridItemDto RowOf(InvoiceRecord i) => new()
    {
        Id = i.Id,
        IsInvoice = i.IsInvoice,
        InvoiceType = i.InvoiceType,
        EventId = i.EventId,
        EventName = i.EventName,
        StashId = i.StashId,
        StashName = i.StashName,
        Amount = i.Amount,
        AmountTotal = i.AmountTotal,
        DateApproved = i.DateApproved,
        PaymentDate = i.PaymentDate,
        PaymentStatus = StatusOf(i),
        CanBePaid = i.IsInvoice && !i.IsPaid,
    };

    /// <summary>The account details form: the stored profile with the country list and the payment method.</summary>
    private static ProfileUpdateDto FormOf(PortalStore store, Guest guest)
    {
        var account = guest.Account;
        return guest.Profile with
        {
            Countries = store.Seed.Profile.Countries.ToList(),
            BirthDay = new BirthDayDto { Day = guest.Profile.BirthDay.Day, Month = guest.Profile.BirthDay.Month, Year = guest.Profile.BirthDay.Year },
            PaymentType = account.PaymentTypeId == GuestPaymentTypeEnum.Account && account.SubPaymentTypeId is { } sub
                ? sub.GetDescription()
                : account.PaymentTypeId.GetDescription(),
            RemoveAvatar = false,
        };
    }

    /// <summary>The form's fields as the client's multipart names them (property names, BirthDay.Day ...).</summary>
    private static ProfileUpdateDto ProfileOfForm(IFormCollection form)
    {
        string? Text(string name) => string.IsNullOrEmpty(form[name]) ? null : form[name].ToString();
        return new ProfileUpdateDto
        {
            Titles = Text(nameof(ProfileDto.Titles)),
            Name = Text(nameof(ProfileDto.Name)),
            Surname = Text(nameof(ProfileDto.Surname)),
            JobTitle = Text(nameof(ProfileDto.JobTitle)),
            CompanyName = Text(nameof(ProfileDto.CompanyName)),
            ContactEmail = Text(nameof(ProfileDto.ContactEmail)),
            PhoneCode = Text(nameof(ProfileDto.PhoneCode)),
            MobileNumber = Text(nameof(ProfileDto.MobileNumber)),
            LandlineNumber = Text(nameof(ProfileDto.LandlineNumber)),
            BirthDay = new BirthDayDto
            {
                Day = IntOf(form["BirthDay.Day"]) ?? 0,
                Month = IntOf(form["BirthDay.Month"]) ?? 0,
                Year = IntOf(form["BirthDay.Year"]) ?? 0,
            },
            CompanyAddress = Text(nameof(ProfileDto.CompanyAddress)),
            BillingAddress = Text(nameof(ProfileDto.BillingAddress)),
            AddressLine3 = Text(nameof(ProfileDto.AddressLine3)),
            CityName = Text(nameof(ProfileDto.CityName)),
            PostalCode = Text(nameof(ProfileDto.PostalCode)),
            Country = Text(nameof(ProfileDto.Country)),
            ReceiveMarketingMaterials = bool.TryParse(form[nameof(ProfileDto.ReceiveMarketingMaterials)], out var marketing) && marketing,
            RemoveAvatar = bool.TryParse(form[nameof(ProfileUpdateDto.RemoveAvatar)], out var remove) && remove,
        };
    }

    internal static int? IntOf(string? value)
        => int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number) ? number : null;

    /// <summary>
    /// One page of <paramref name="rows"/> as a grid asks for it: sorted by the column "N-sort"
    /// names ("N-order" asc or desc), from "N-skip", "N-take" rows (see GridRequestExtensions).
    /// </summary>
    internal static RemoteGrid<T> Grid<T>(IEnumerable<T> rows, IQueryCollection query, string grid)
    {
        var list = rows.ToList();
        if (query[$"{grid}-sort"].ToString() is { Length: > 0 } sort
            && typeof(T).GetProperty(sort, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase) is { } property)
        {
            list = string.Equals(query[$"{grid}-order"], "desc", StringComparison.OrdinalIgnoreCase)
                ? list.OrderByDescending(row => property.GetValue(row)).ToList()
                : list.OrderBy(row => property.GetValue(row)).ToList();
        }
        var skip = Math.Max(0, IntOf(query[$"{grid}-skip"]) ?? 0);
        var take = IntOf(query[$"{grid}-take"]);
        return new RemoteGrid<T>
        {
            Items = list.Skip(skip).Take(take ?? int.MaxValue).ToList(),
            TotalCount = list.Count,
        };
    }
}
