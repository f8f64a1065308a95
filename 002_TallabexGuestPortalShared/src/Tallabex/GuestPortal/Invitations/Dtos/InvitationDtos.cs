/*
 * Carries invitations between the portal and the server. One class holds the guest's list of
 * invitations together with the limit set by the location, and the others are requests to send,
 * resend or change an invitation or to save an invitee's dietary choices. An invitation has an int
 * Id and an optional Guid, and it may be tied to an event and a location.
 */
using System.Text.Json.Serialization;
using Tallabex.GuestPortal.Orders.Dtos;
using Tallabex.Ordering.EventsStashes;
using Tallabex.Ordering.Guests;

namespace Tallabex.GuestPortal.Invitations.Dtos;

/// <summary>The guest's invitations and how many the location allows.</summary>
public class InvitationDto
{
    public List<InvitationItemDto> Invitations { get; set; } = new();

    public int MaxInvitationForSend { get; set; }
}

public class InvitationItemDto
{
    public int Id { get; set; }

    public Guid? Guid { get; set; }

    public int? EventId { get; set; }

    public int? StashId { get; set; }

    public StashesSubtypeEnum StashSubType { get; set; }

    public string? Name { get; set; }

    public string? Email { get; set; }

    public GuestInvitationStatusTypeEnum Status { get; set; }

    /// <summary>Seat ids of the tickets already sent to this invitee.</summary>
    public List<int>? TicketsSent { get; set; }

    public bool ShowDietaryOptions { get; set; }

    public List<ListOptionDto> DietaryOptions { get; set; } = new();

    /// <summary>
    /// Marked JsonIgnore, so the page's edit state is never sent to or read from the server.
    /// </summary>
    [JsonIgnore]
    public bool InEditMode { get; set; }
}

/// <summary>Sends, resends or changes the status of an invitation.</summary>
public class SendInvitationDto
{
    public int? Id { get; set; }

    public Guid? Guid { get; set; }

    public int? EventId { get; set; }

    public int? StashId { get; set; }

    public string? FullName { get; set; }

    public string? Email { get; set; }

    public GuestInvitationStatusTypeEnum? Status { get; set; }
}

public class UpdateInvitationDietaryDto
{
    public int Id { get; set; }

    public Guid? Guid { get; set; }

    public int? EventId { get; set; }

    public int? StashId { get; set; }

    public GuestInvitationStatusTypeEnum Status { get; set; }

    public List<ListOptionDto> DietaryOptions { get; set; } = new();
}
