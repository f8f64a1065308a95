using Tallabex.Ordering.Events;
using Tallabex.Ordering.EventsStashes.Dtos;

namespace Tallabex.GuestPortal.Events.Dtos;

/// <summary>The choices of the event filter dialog.</summary>
public class FilterDataDto
{
    public List<SaleGroupFilterItemDto> SaleGroups { get; set; } = new();

    public List<EventCategoryFilterItemDto> EventCategories { get; set; } = new();

    public List<EventCompetitionFilterItemDto> Competitions { get; set; } = new();
}

/// <summary>A type of event (sale group) such as matches or concerts.</summary>
public record SaleGroupFilterItemDto
{
    public int Id { get; set; }

    public string? Name { get; set; }
}

/// <summary>An event category of a sale group; sport categories allow the team and competition filters.</summary>
public record EventCategoryFilterItemDto
{
    public int Id { get; set; }

    public int SaleGroupId { get; set; }

    public bool IsSport { get; set; }
}

public record EventCompetitionFilterItemDto
{
    public int Id { get; set; }

    public string? Name { get; set; }

    /// <summary>Path of the competition's icon, relative to the site's base URL.</summary>
    public string? Icon { get; set; }

    /// <summary>The type of event (sale group) the competition belongs to.</summary>
    public int SaleGroupId { get; set; }

    public EventCompetitionGenderEnum Gender { get; set; }
}

/// <summary>A guest's location at an event (My Events): the slugs of its order and invitation pages, and what the event filter matches.</summary>
public class GuestEventDto
{
    public string? EventSlug { get; set; }

    public string? PackageSlug { get; set; }

    /// <summary>The type of event (sale group).</summary>
    public int SaleGroupId { get; set; }

    /// <summary>The event's competition; none for an event without sport.</summary>
    public EventCompetitionFilterItemDto? Competition { get; set; }

    public EventStashDto Location { get; set; } = new();
}

/// <summary>A ticket (seat) of the guest's location at an event.</summary>
public class EventTicketSeatsDto
{
    public int SeatId { get; set; }

    public string? Area { get; set; }

    public string? Block { get; set; }

    public string? Row { get; set; }

    public string? Seat { get; set; }
}
