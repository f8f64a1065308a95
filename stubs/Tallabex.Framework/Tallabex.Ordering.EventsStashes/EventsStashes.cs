// Stand-in for the maker's event location types (Tallabex.Ordering.EventsStashes).
namespace Tallabex.Ordering.EventsStashes;

/// <summary>The kind of location (stash). Callers name the same kind in several ways; those names are aliases.</summary>
public enum StashTypeEnum
{
    Suite = 1,
    SUITE = Suite,
    Suites = Suite,
    Stashes = Suite,
    Brands = Suite,

    Lounge = 2,
    LOUNGE = Lounge,
    Address = Lounge,
    Wet = Lounge,

    Competition = 3,
    Events = Competition,
    FlatRate = Competition
}

public enum StashesSubtypeEnum
{
    /// <summary>A pre-order menu location, where guests give dietary requirements.</summary>
    Standard = 1,
    PRE_ORDER_MENU = Standard,

    /// <summary>A venue location, where packages may be left unchosen.</summary>
    Venue = 2,
    NonAlcoholic = Venue
}

public enum TicketProviderEnum
{
    Default = 0,
    External = 1
}

public static class EventHelper
{
    /// <summary>The guest counts from <paramref name="min"/> to <paramref name="max"/>.</summary>
    public static IEnumerable<int> GetNumberOfGuestsOptions(int min, int max)
        => max < min ? [] : Enumerable.Range(min, max - min + 1);

    /// <summary>The children counts from <paramref name="min"/> to <paramref name="max"/> in steps of <paramref name="step"/>.</summary>
    public static IEnumerable<int> GetNumberOfChildrenOptions(int step, int min, int max)
    {
        for (var count = min; count <= max; count += Math.Max(step, 1))
        {
            yield return count;
        }
    }

    /// <summary>
    /// The times food can be served: from the gates opening (or the start when not set) to the end,
    /// every <paramref name="serviceWindow"/> minutes (30 when not set).
    /// </summary>
    public static IEnumerable<DateTime> GetEventServingTimes(DateTime start, DateTime end, DateTime? gatesOpen, int? serviceWindow)
    {
        var step = TimeSpan.FromMinutes(serviceWindow is > 0 ? serviceWindow.Value : 30);
        for (var time = gatesOpen ?? start; time <= end; time += step)
        {
            yield return time;
        }
    }
}
