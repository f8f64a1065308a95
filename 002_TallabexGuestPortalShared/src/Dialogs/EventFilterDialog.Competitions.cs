using Tallabex.GuestPortal.Events.Dtos;

namespace Tallabex.GuestPortal.Shared.Dialogs;

public sealed partial class EventFilterDialog
{
    /// <summary>The competitions of the chosen type of event and team; all of them while neither is chosen.</summary>
    private IEnumerable<EventCompetitionFilterItemDto> Competitions()
        => FilterSource.Competitions.Where(c =>
            (SaleGroup.Value is null || c.SaleGroupId == SaleGroup.Value.Id) &&
            (Gender.Value is null || c.Gender == Gender.Value));
}
