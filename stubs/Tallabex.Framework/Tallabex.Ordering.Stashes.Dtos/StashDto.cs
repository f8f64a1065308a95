// Stand-in for the maker's location DTOs (Tallabex.Ordering.Stashes.Dtos).
using Tallabex.Ordering.EventsStashes;

namespace Tallabex.Ordering.Stashes.Dtos;

public class StashDto
{
    public int Id { get; set; }
    public string? Name { get; set; }
    public StashTypeEnum Type { get; set; }
    public bool FoodInclusive { get; set; }
    public bool BeverageInclusive { get; set; }
    public TicketProviderEnum TicketProvider { get; set; }
}
