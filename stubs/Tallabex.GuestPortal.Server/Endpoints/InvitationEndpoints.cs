// Stand-in for the portal's back end: the guest's locations at events, the invitations a guest sends
// from them (send, resend, status, the invited guest's answer and dietary options by the public
// link), the tickets sent to invited guests and the guest list download.
using System.Text;
using FluentValidation;
using Tallabex.Cms.Posts;
using Tallabex.GuestPortal.Events.Dtos;
using Tallabex.GuestPortal.Invitations.Dtos;
using Tallabex.GuestPortal.Orders.Dtos;
using Tallabex.GuestPortal.Shared.Models;
using Tallabex.Ordering.EventsStashes;
using Tallabex.Ordering.EventsStashes.Dtos;
using Tallabex.Ordering.Guests;

namespace Tallabex.GuestPortal.Server.Endpoints;

/// <summary>A guest's location (stash) at an event, found by the event's and the package's slugs.</summary>
public class GuestStash
{
    public int GuestId { get; set; }

    public string EventSlug { get; set; } = default!;

    public string PackageSlug { get; set; } = default!;

    /// <summary>How many guests the location's holder may invite (declined invitations give theirs back).</summary>
    public int MaxInvitationForSend { get; set; }

    public StashesSubtypeEnum StashSubType { get; set; }

    /// <summary>Whether invited guests give their allergens and dietary requirements when they accept.</summary>
    public bool ShowDietaryOptions { get; set; }

    public EventStashDto Location { get; set; } = new();

    /// <summary>The tickets (seats) of the location at the event.</summary>
    public List<EventTicketSeatsDto> Seats { get; set; } = new();
}

/// <summary>An invitation as stored: sent by guest <see cref="GuestId"/>, with the invited guest's chosen dietary options.</summary>
public class GuestInvitation : InvitationItemDto
{
    public int GuestId { get; set; }

    /// <summary>When the invitation e-mail was last sent.</summary>
    public DateTime SentOn { get; set; }
}

public class InvitationData
{
    public List<GuestStash> Stashes { get; set; } = new();

    public List<GuestInvitation> Invitations { get; set; } = new();

    /// <summary>The allergens and dietary requirements an invited guest can choose from.</summary>
    public List<ListOptionDto> DietaryOptions { get; set; } = new();

    /// <summary>The events' CMS posts (blog "upcoming-events", slug of the event), served with the CMS content.</summary>
    public List<EventPostDto> EventPosts { get; set; } = new();
}

public static class InvitationEndpoints
{
    public static void MapInvitationEndpoints(this WebApplication app)
    {
        app.MapGet("/api/hospitality/profile/guest-stash", (string? eventSlug, string? packageSlug, int? locationId, HttpContext context, PortalStore store) =>
        {
            if (store.CurrentGuest(context) is not { } guest)
            {
                return Results.Unauthorized();
            }
            lock (store.Gate)
            {
                var stash = store.Seed.Invitations.Stashes.FirstOrDefault(s => s.GuestId == guest.Id
                    && string.Equals(s.EventSlug, eventSlug, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(s.PackageSlug, packageSlug, StringComparison.OrdinalIgnoreCase)
                    && (locationId is null || s.Location.StashId == locationId));
                return stash is null ? Results.NotFound() : Results.Ok(stash.Location);
            }
        });

        app.MapGet("/api/invitations", (int? eventId, int? stashId, HttpContext context, PortalStore store) =>
        {
            if (store.CurrentGuest(context) is not { } guest)
            {
                return Results.Unauthorized();
            }
            lock (store.Gate)
            {
                var data = store.Seed.Invitations;
                if (FindStash(data, guest.Id, eventId, stashId) is not { } stash)
                {
                    return Results.NotFound();
                }
                // Every invitation the guest sent, for any event: the page offers earlier guests as suggestions.
                return Results.Ok(new InvitationDto
                {
                    Invitations = data.Invitations.Where(i => i.GuestId == guest.Id).Select(i => View(data, i)).ToList(),
                    MaxInvitationForSend = stash.MaxInvitationForSend,
                });
            }
        });

        app.MapPost("/api/invitations/send", (SendInvitationDto request, HttpContext context, PortalStore store) =>
        {
            if (store.CurrentGuest(context) is not { } guest)
            {
                return Results.Unauthorized();
            }
            lock (store.Gate)
            {
                var data = store.Seed.Invitations;
                if (request.Id is not null)
                {
                    // A resend of an invitation the guest sent.
                    var sent = data.Invitations.FirstOrDefault(i => i.GuestId == guest.Id && i.Id == request.Id && i.Guid == request.Guid);
                    if (sent is null)
                    {
                        return Results.NotFound();
                    }
                    if (HasStarted(FindStash(data, guest.Id, sent.EventId, sent.StashId)))
                    {
                        return Refused("The event has already started and you cannot send an invitation!");
                    }
                    sent.SentOn = DateTime.Now;
                    return Done(true);
                }

                var validation = new SendInvitationModelValidator().Validate(new SendInvitationModel { FullName = request.FullName!, Email = request.Email! });
                if (!validation.IsValid)
                {
                    return Refused(validation.Errors[0].ErrorMessage);
                }
                if (FindStash(data, guest.Id, request.EventId, request.StashId) is not { } stash)
                {
                    return Results.NotFound();
                }
                var ofStash = data.Invitations.Where(i => i.EventId == request.EventId && i.StashId == request.StashId).ToList();
                if (ofStash.Any(i => string.Equals(i.Email, request.Email!.Trim(), StringComparison.OrdinalIgnoreCase)))
                {
                    return Refused("This e-mail address has already been invited.");
                }
                if (ofStash.Count(i => i.Status != GuestInvitationStatusTypeEnum.Declined) >= stash.MaxInvitationForSend)
                {
                    return Refused("You have reached the limit of allowed email invitations!");
                }
                if (HasStarted(stash))
                {
                    return Refused("The event has already started and you cannot send an invitation!");
                }
                data.Invitations.Add(new GuestInvitation
                {
                    Id = data.Invitations.Select(i => i.Id).DefaultIfEmpty().Max() + 1,
                    Guid = Guid.NewGuid(),
                    GuestId = guest.Id,
                    EventId = request.EventId,
                    StashId = request.StashId,
                    Name = request.FullName!.Trim(),
                    Email = request.Email!.Trim(),
                    Status = GuestInvitationStatusTypeEnum.Pending,
                    SentOn = DateTime.Now,
                });
                return Done(true);
            }
        });

        // The status: changed by the host on the invitations page, or answered by the invited guest
        // through the public link (the invitation's guid is the key, no sign-in).
        app.MapPost("/api/invitations/update", (SendInvitationDto request, PortalStore store) =>
        {
            lock (store.Gate)
            {
                var data = store.Seed.Invitations;
                if (FindByGuid(data, request.Guid, request.Id) is not { } invitation || request.Status is not { } status)
                {
                    return Results.NotFound();
                }
                var stash = FindStash(data, invitation.GuestId, invitation.EventId, invitation.StashId);
                if (HasStarted(stash))
                {
                    return Refused("The event has already started and the invitation cannot be changed.");
                }
                // A declined invitation taken up again needs one of the location's invitations.
                if (invitation.Status == GuestInvitationStatusTypeEnum.Declined && status != GuestInvitationStatusTypeEnum.Declined
                    && data.Invitations.Count(i => i.EventId == invitation.EventId && i.StashId == invitation.StashId && i.Status != GuestInvitationStatusTypeEnum.Declined) >= stash!.MaxInvitationForSend)
                {
                    return Refused("You have reached the limit of allowed email invitations!");
                }
                invitation.Status = status;
                if (status == GuestInvitationStatusTypeEnum.Declined)
                {
                    // A guest who is not coming gives the tickets back.
                    invitation.TicketsSent = null;
                }
                return Done(true);
            }
        });

        app.MapPost("/api/invitations/update-dietary", (UpdateInvitationDietaryDto request, PortalStore store) =>
        {
            lock (store.Gate)
            {
                var data = store.Seed.Invitations;
                if (FindByGuid(data, request.Guid, request.Id) is not { } invitation)
                {
                    return Results.NotFound();
                }
                var stash = FindStash(data, invitation.GuestId, invitation.EventId, invitation.StashId);
                if (stash is not { ShowDietaryOptions: true, StashSubType: StashesSubtypeEnum.Standard })
                {
                    return Refused("Dietary options are not taken for this location.");
                }
                if (invitation.Status != GuestInvitationStatusTypeEnum.Confirmed)
                {
                    return Refused("Only a guest who accepted the invitation can give dietary options.");
                }
                var chosen = request.DietaryOptions.Where(o => o.Selected).ToList();
                if (chosen.Any(o => o.Comment?.Length > 255))
                {
                    return Refused("Please use at most 255 characters for a comment.");
                }
                // The chosen options of the list, with the comment where the option takes one.
                invitation.DietaryOptions = data.DietaryOptions
                    .Where(option => chosen.Any(o => o.Id == option.Id))
                    .Select(option => new ListOptionDto
                    {
                        Id = option.Id,
                        Name = option.Name,
                        IsAllergen = option.IsAllergen,
                        AllowComment = option.AllowComment,
                        Comment = option.AllowComment ? chosen.First(o => o.Id == option.Id).Comment?.Trim() : null,
                        Selected = true,
                    })
                    .ToList();
                return Done(true);
            }
        });

        app.MapGet("/api/invitations/guid", (Guid guid, PortalStore store) =>
        {
            lock (store.Gate)
            {
                var data = store.Seed.Invitations;
                return FindByGuid(data, guid, null) is { } invitation ? Results.Ok(View(data, invitation)) : Results.NotFound();
            }
        });

        app.MapGet("/api/hospitality/hospitality-event/get-guest-seats", (int? eventId, int? locationId, int? guestId, HttpContext context, PortalStore store) =>
        {
            if (store.CurrentGuest(context) is not { } guest)
            {
                return Results.Unauthorized();
            }
            if (guestId != guest.Id)
            {
                return Results.StatusCode(StatusCodes.Status403Forbidden);
            }
            lock (store.Gate)
            {
                return FindStash(store.Seed.Invitations, guest.Id, eventId, locationId) is { } stash
                    ? Results.Ok(stash.Seats)
                    : Results.NotFound();
            }
        });

        app.MapPost("/api/invitations/send-tickets", (SendTicketsDto request, HttpContext context, PortalStore store) =>
        {
            if (store.CurrentGuest(context) is not { } guest)
            {
                return Results.Unauthorized();
            }
            lock (store.Gate)
            {
                var data = store.Seed.Invitations;
                var invitation = data.Invitations.FirstOrDefault(i => i.GuestId == guest.Id && i.Id == request.Id && i.Guid == request.Guid);
                if (invitation is null || FindStash(data, guest.Id, invitation.EventId, invitation.StashId) is not { } stash)
                {
                    return Results.NotFound();
                }
                if (invitation.Status != GuestInvitationStatusTypeEnum.Confirmed)
                {
                    return Refused("Guest must confirm invitation to send tickets");
                }
                if (stash.Location.Event?.MovingSeatsCutOff is not { } cutOff || cutOff > DateTime.Now)
                {
                    return Refused("Tickets cannot be sent yet.");
                }
                var seatIds = request.SeatIds ?? [];
                var takenByOthers = data.Invitations
                    .Where(i => i != invitation && i.EventId == invitation.EventId && i.StashId == invitation.StashId && i.TicketsSent is not null)
                    .SelectMany(i => i.TicketsSent!);
                if (seatIds.Length == 0 || seatIds.Any(id => stash.Seats.All(s => s.SeatId != id)) || seatIds.Intersect(takenByOthers).Any())
                {
                    return Refused("Some of the tickets cannot be sent to this guest.");
                }
                invitation.TicketsSent = seatIds.Distinct().ToList();
                return Done(true);
            }
        });

        app.MapGet("/api/reports/download-invitations", (int? eventId, int? stashId, HttpContext context, PortalStore store) =>
        {
            if (store.CurrentGuest(context) is not { } guest)
            {
                return Results.Unauthorized();
            }
            lock (store.Gate)
            {
                var data = store.Seed.Invitations;
                if (FindStash(data, guest.Id, eventId, stashId) is not { } stash)
                {
                    return Results.NotFound();
                }
                var csv = new StringBuilder("Name,Email,Status,Tickets sent\r\n");
                foreach (var invitation in data.Invitations.Where(i => i.GuestId == guest.Id && i.EventId == eventId && i.StashId == stashId))
                {
                    var seats = stash.Seats.Where(s => invitation.TicketsSent?.Contains(s.SeatId) == true)
                        .Select(s => $"{s.Area} {s.Block} {s.Row}-{s.Seat}".Replace("  ", " "));
                    csv.Append(Cell(invitation.Name)).Append(',').Append(Cell(invitation.Email)).Append(',')
                        .Append(invitation.Status == GuestInvitationStatusTypeEnum.Confirmed ? "Confirmed" : invitation.Status.ToString()).Append(',')
                        .Append(Cell(string.Join("; ", seats))).Append("\r\n");
                }
                return Results.File(Encoding.UTF8.GetBytes(csv.ToString()), "text/csv", $"guest-list-{stash.EventSlug}-{stash.PackageSlug}.csv");
            }
        });
    }

    /// <summary>A refused request: the reason, for the client to show.</summary>
    internal static IResult Refused(string message) => Results.BadRequest(new { error = new { message } });

    internal static IResult Done(bool data) => Results.Ok(new OperationResult<bool> { Data = data });

    private static GuestStash? FindStash(InvitationData data, int guestId, int? eventId, int? stashId)
        => data.Stashes.FirstOrDefault(s => s.GuestId == guestId && s.Location.EventId == eventId && s.Location.StashId == stashId);

    private static GuestInvitation? FindByGuid(InvitationData data, Guid? guid, int? id)
        => guid is null ? null : data.Invitations.FirstOrDefault(i => i.Guid == guid && (id is null || i.Id == id));

    private static bool HasStarted(GuestStash? stash) => stash?.Location.Event is not { } e || e.StartTime <= DateTime.Now;

    /// <summary>The invitation as the client reads it: the location's dietary settings and every option, the chosen ones marked.</summary>
    private static InvitationItemDto View(InvitationData data, GuestInvitation invitation)
    {
        var stash = FindStash(data, invitation.GuestId, invitation.EventId, invitation.StashId);
        return new InvitationItemDto
        {
            Id = invitation.Id,
            Guid = invitation.Guid,
            EventId = invitation.EventId,
            StashId = invitation.StashId,
            StashSubType = stash?.StashSubType ?? default,
            ShowDietaryOptions = stash?.ShowDietaryOptions ?? false,
            Name = invitation.Name,
            Email = invitation.Email,
            Status = invitation.Status,
            TicketsSent = invitation.TicketsSent?.ToList(),
            DietaryOptions = data.DietaryOptions.Select(option => invitation.DietaryOptions.FirstOrDefault(c => c.Id == option.Id) is { } chosen
                ? new ListOptionDto { Id = option.Id, Name = option.Name, IsAllergen = option.IsAllergen, AllowComment = option.AllowComment, Comment = chosen.Comment, Selected = true }
                : new ListOptionDto { Id = option.Id, Name = option.Name, IsAllergen = option.IsAllergen, AllowComment = option.AllowComment }).ToList(),
        };
    }

    private static string Cell(string? value)
        => value is null ? "" : value.IndexOfAny([',', '"', '\r', '\n']) >= 0 ? "\"" + value.Replace("\"", "\"\"") + "\"" : value;
}
