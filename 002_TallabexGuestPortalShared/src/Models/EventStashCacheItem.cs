/*
 * Pairs an optional stash ID with an optional event ID for caching under CacheName.
 */
namespace Tallabex.GuestPortal.Shared.Models;

public class EventStashCacheItem
{
    public const string CacheName = "event_stash";
    
    public int? StashId { get; set; }
    public int? EventId { get; set; }

    public EventStashCacheItem(int? stashId, int? eventId)
    {
        StashId = stashId;
        EventId = eventId;
    }
}
