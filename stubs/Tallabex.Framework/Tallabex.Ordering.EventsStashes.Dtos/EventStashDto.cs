// Stand-in for the maker's event location DTOs (Tallabex.Ordering.EventsStashes.Dtos).
using Tallabex.Ordering.Events.Dtos;
using Tallabex.Ordering.EventsStashes;
using Tallabex.Ordering.Stashes.Dtos;

namespace Tallabex.Ordering.EventsStashes.Dtos;

/// <summary>A location booked for an event.</summary>
public class EventStashDto
{
    public int EventId { get; set; }
    public int StashId { get; set; }
    public string? Name { get; set; }
    public StashTypeEnum StashType { get; set; }
    public EventDto? Event { get; set; }
    public StashDto Stash { get; set; } = new();
}
