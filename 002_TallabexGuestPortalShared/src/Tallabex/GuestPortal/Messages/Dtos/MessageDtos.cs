using Tallabex.Ordering.Events.Dtos;
using Tallabex.Ordering.EventsStashes.Dtos;
using Tallabex.Ordering.Stashes.Dtos;

namespace Tallabex.GuestPortal.Messages.Dtos;

public class MessageListDto
{
    public List<MessageListItemDto> Messages { get; set; } = new();

    /// <summary>The guest's events, locations and the locations at each event, for a new message.</summary>
    public List<EventDto> Events { get; set; } = new();

    public List<StashDto> Locations { get; set; } = new();

    public List<EventStashDto> EventStashes { get; set; } = new();
}

/// <summary>A message thread, or a reply in one; a sender id of -1 marks a message from the venue.</summary>
public class MessageListItemDto
{
    public int Id { get; set; }

    public int? ParentMessageId { get; set; }

    public string? Subject { get; set; }

    public string? Body { get; set; }

    public int SenderId { get; set; }

    public string? CreatedBy { get; set; }

    public DateTime CreatedOn { get; set; }

    public bool IsNew { get; set; }

    public int NewMessageCount { get; set; }

    public int? EventId { get; set; }

    public string? EventName { get; set; }

    public int? StashId { get; set; }

    public string? StashName { get; set; }

    public List<MessageListItemDto> SubMessages { get; set; } = new();

    /// <summary>When the thread last had a message.</summary>
    public DateTime MaxRequestedTime => SubMessages.Select(m => m.CreatedOn).Append(CreatedOn).Max();

    public string? NewSubMessageSubject { get; set; }

    public string? NewSubMessageBody { get; set; }

    public bool InEditMode { get; set; }

    public bool Toggle { get; set; }
}

/// <summary>A new message or reply (with <see cref="ParentMessageId"/>), or a change of message <see cref="Id"/>.</summary>
public class UpdateMessageDto
{
    public int? Id { get; set; }

    public int? ParentMessageId { get; set; }

    public string? Subject { get; set; }

    public string? Body { get; set; }

    public int? EventId { get; set; }

    public int? StashId { get; set; }
}

public class ReadMessageDto
{
    public List<int> MessageIds { get; set; } = new();
}
