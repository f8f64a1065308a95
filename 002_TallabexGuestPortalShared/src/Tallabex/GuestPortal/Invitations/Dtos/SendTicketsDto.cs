/*
 * The request body posted to invitations/send-tickets. It holds invitation details together with
 * the seat ids chosen for the guest.
 */
using System;

namespace Tallabex.GuestPortal.Invitations.Dtos;

public class SendTicketsDto
{
    public int? Id { get; set; }

    public int? EventId { get; set; }

    public int? StashId { get; set; }

    public string Email { get; set; }

    public string FullName { get; set; }

    public string Status { get; set; }

    public Guid? Guid { get; set; }

    public int[] SeatIds { get; set; }
}
