// Stand-in for the portal's back end: the guest's inbox, message threads between the guest and the
// venue (new message, reply, edit, delete, read), the unread count, and the hub's InboxChanged
// event to the guest's clients after each new, edited or deleted message.
using Microsoft.AspNetCore.SignalR;
using Tallabex.GuestPortal.Messages.Dtos;
using Tallabex.GuestPortal.Messages.Validators;
using Tallabex.GuestPortal.Shared.Hubs;

namespace Tallabex.GuestPortal.Server.Endpoints;

/// <summary>A message of a guest's inbox: a thread (no parent) or a reply in one.</summary>
public class StoredMessage
{
    public const int VenueSenderId = -1;

    public int Id { get; set; }

    /// <summary>The guest whose inbox holds the message.</summary>
    public int GuestId { get; set; }

    public int? ParentMessageId { get; set; }

    /// <summary>The guest's id, or <see cref="VenueSenderId"/> for the venue's staff.</summary>
    public int SenderId { get; set; }

    public string? CreatedBy { get; set; }

    public DateTime CreatedOn { get; set; }

    public string? Subject { get; set; }

    public string? Body { get; set; }

    public int? EventId { get; set; }

    public int? StashId { get; set; }

    /// <summary>Not read yet by the guest (only the venue's messages are).</summary>
    public bool IsNew { get; set; }
}

public static class MessageEndpoints
{
    public static void MapMessageEndpoints(this WebApplication app)
    {
        app.MapGet("/api/message/unread-count", (HttpContext context, PortalStore store) =>
        {
            if (store.CurrentGuest(context) is not { } guest)
            {
                return Results.Unauthorized();
            }
            lock (store.Gate)
            {
                return Results.Ok(store.Seed.Messages.Count(m => m.GuestId == guest.Id && m.IsNew));
            }
        });

        app.MapGet("/api/message/get-all", (HttpContext context, PortalStore store) =>
        {
            if (store.CurrentGuest(context) is not { } guest)
            {
                return Results.Unauthorized();
            }
            lock (store.Gate)
            {
                var locations = store.Seed.Invitations.Stashes.Where(s => s.GuestId == guest.Id).Select(s => s.Location).ToList();
                var inbox = store.Seed.Messages.Where(m => m.GuestId == guest.Id).ToList();
                return Results.Ok(new MessageListDto
                {
                    Messages = inbox.Where(m => m.ParentMessageId is null).Select(thread =>
                    {
                        var replies = inbox.Where(m => m.ParentMessageId == thread.Id).OrderBy(m => m.CreatedOn).ToList();
                        var item = Item(thread, locations);
                        item.SubMessages = replies.Select(r => Item(r, locations)).ToList();
                        // The thread is new while any of the venue's messages in it is unread.
                        item.IsNew = thread.IsNew || replies.Any(r => r.IsNew);
                        item.NewMessageCount = replies.Append(thread).Count(m => m.IsNew);
                        return item;
                    }).ToList(),
                    Events = locations.Where(l => l.Event is not null).Select(l => l.Event!).DistinctBy(e => e.Id).ToList(),
                    Locations = locations.Select(l => l.Stash).DistinctBy(s => s.Id).ToList(),
                    EventStashes = locations,
                });
            }
        });

        // A new thread, or a reply with ParentMessageId (about the thread's event and location).
        app.MapPost("/api/message/send-message", async (UpdateMessageDto request, HttpContext context, PortalStore store, IHubContext<InboxHub> hub) =>
        {
            if (store.CurrentGuest(context) is not { } guest)
            {
                return Results.Unauthorized();
            }
            if (Invalid(request) is { } refusal)
            {
                return refusal;
            }
            lock (store.Gate)
            {
                var inbox = store.Seed.Messages;
                var message = new StoredMessage
                {
                    Id = inbox.Select(m => m.Id).DefaultIfEmpty().Max() + 1,
                    GuestId = guest.Id,
                    SenderId = guest.Id,
                    CreatedBy = guest.Name,
                    CreatedOn = DateTime.Now,
                    Subject = request.Subject!.Trim(),
                    Body = request.Body!.Trim(),
                };
                if (request.ParentMessageId is { } parentId)
                {
                    if (inbox.FirstOrDefault(m => m.Id == parentId && m.GuestId == guest.Id && m.ParentMessageId is null) is not { } thread)
                    {
                        return Results.NotFound();
                    }
                    message.ParentMessageId = thread.Id;
                    message.EventId = thread.EventId;
                    message.StashId = thread.StashId;
                }
                else
                {
                    // The event and location, when given, must be one of the guest's.
                    var locations = store.Seed.Invitations.Stashes.Where(s => s.GuestId == guest.Id).Select(s => s.Location).ToList();
                    if ((request.EventId is not null && !locations.Any(l => l.EventId == request.EventId))
                        || (request.StashId is not null && !locations.Any(l => l.StashId == request.StashId && (request.EventId is null || l.EventId == request.EventId))))
                    {
                        return InvitationEndpoints.Refused("Please choose one of your events and locations.");
                    }
                    message.EventId = request.EventId;
                    message.StashId = request.StashId;
                }
                inbox.Add(message);
            }
            await InboxChanged(hub, guest.Id);
            return InvitationEndpoints.Done(true);
        });

        app.MapPut("/api/message/update-message", async (UpdateMessageDto request, HttpContext context, PortalStore store, IHubContext<InboxHub> hub) =>
        {
            if (store.CurrentGuest(context) is not { } guest)
            {
                return Results.Unauthorized();
            }
            if (Invalid(request) is { } refusal)
            {
                return refusal;
            }
            lock (store.Gate)
            {
                // Only the guest's own messages can be changed.
                if (store.Seed.Messages.FirstOrDefault(m => m.Id == request.Id && m.GuestId == guest.Id && m.SenderId == guest.Id) is not { } message)
                {
                    return Results.NotFound();
                }
                message.Subject = request.Subject!.Trim();
                message.Body = request.Body!.Trim();
            }
            await InboxChanged(hub, guest.Id);
            return InvitationEndpoints.Done(true);
        });

        app.MapDelete("/api/message/delete-message", async (int? messageId, HttpContext context, PortalStore store, IHubContext<InboxHub> hub) =>
        {
            if (store.CurrentGuest(context) is not { } guest)
            {
                return Results.Unauthorized();
            }
            lock (store.Gate)
            {
                var inbox = store.Seed.Messages;
                if (inbox.FirstOrDefault(m => m.Id == messageId && m.GuestId == guest.Id && m.SenderId == guest.Id) is not { } message)
                {
                    return Results.NotFound();
                }
                // Once the venue answered, what it answered stays: a thread with a reply from the
                // venue, or a reply the venue answered later, is kept.
                var threadId = message.ParentMessageId ?? message.Id;
                if (inbox.Any(m => m.SenderId == StoredMessage.VenueSenderId
                        && (m.Id == threadId || m.ParentMessageId == threadId)
                        && (message.ParentMessageId is null || m.CreatedOn > message.CreatedOn)))
                {
                    return InvitationEndpoints.Refused("The message cannot be deleted once the venue has replied.");
                }
                inbox.RemoveAll(m => m.Id == message.Id || (message.ParentMessageId is null && m.ParentMessageId == message.Id));
            }
            await InboxChanged(hub, guest.Id);
            return InvitationEndpoints.Done(true);
        });

        app.MapPost("/api/message/read-message", (ReadMessageDto request, HttpContext context, PortalStore store) =>
        {
            if (store.CurrentGuest(context) is not { } guest)
            {
                return Results.Unauthorized();
            }
            lock (store.Gate)
            {
                foreach (var message in store.Seed.Messages.Where(m => m.GuestId == guest.Id && request.MessageIds.Contains(m.Id)))
                {
                    message.IsNew = false;
                }
            }
            return InvitationEndpoints.Done(true);
        });
    }

    /// <summary>Tells the guest's clients (the messages page, the header's unread count) to load the inbox again.</summary>
    public static Task InboxChanged(IHubContext<InboxHub> hub, int guestId)
        => hub.Clients.Group(InboxHub.GroupOf(guestId)).SendAsync(InboxHub.InboxChanged, new HubEvent { Message = "InboxChanged" });

    /// <summary>Subject and body are required and limited as the client's form limits them.</summary>
    private static IResult? Invalid(UpdateMessageDto request)
        => string.IsNullOrWhiteSpace(request.Subject) ? InvitationEndpoints.Refused("Subject is required.")
            : string.IsNullOrWhiteSpace(request.Body) ? InvitationEndpoints.Refused("Message is required.")
            : request.Subject.Trim().Length > MessageListItemDtoValidator.MaxSubjectLength ? InvitationEndpoints.Refused($"Please use at most {MessageListItemDtoValidator.MaxSubjectLength} characters for the subject.")
            : request.Body.Trim().Length > MessageListItemDtoValidator.MaxBodyLength ? InvitationEndpoints.Refused($"Please use at most {MessageListItemDtoValidator.MaxBodyLength} characters.")
            : null;

    private static MessageListItemDto Item(StoredMessage message, List<Tallabex.Ordering.EventsStashes.Dtos.EventStashDto> locations)
    {
        var location = locations.FirstOrDefault(l => l.EventId == message.EventId && l.StashId == message.StashId);
        return new MessageListItemDto
        {
            Id = message.Id,
            ParentMessageId = message.ParentMessageId,
            Subject = message.Subject,
            Body = message.Body,
            SenderId = message.SenderId,
            CreatedBy = message.CreatedBy,
            CreatedOn = message.CreatedOn,
            IsNew = message.IsNew,
            NewMessageCount = message.IsNew ? 1 : 0,
            EventId = message.EventId,
            EventName = location?.Event?.Name ?? locations.FirstOrDefault(l => l.EventId == message.EventId)?.Event?.Name,
            StashId = message.StashId,
            StashName = location?.Stash.Name ?? locations.FirstOrDefault(l => l.StashId == message.StashId)?.Stash.Name,
        };
    }
}
