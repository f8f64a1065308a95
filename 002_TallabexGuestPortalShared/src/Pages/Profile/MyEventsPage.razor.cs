/*
 * Lists the signed-in guest's events at /profile/my-events. The list is fetched once from the
 * hospitality API and then filtered in memory by the criteria held in the shared AppStore.
 * OpenFilter shows EventFilterDialog; when it returns a FilterDataModel, that model is stored and
 * the list is filtered again. Filter has to run after AllEvents is loaded and again after every
 * change to the store.
 */
using Tallabex.GuestPortal.Events.Dtos;
using Tallabex.GuestPortal.Shared.Models;
using Tallabex.GuestPortal.Shared.Stores;

namespace Tallabex.GuestPortal.Shared.Pages.Profile;

[Authorize]
[Route("/profile/my-events")]
public partial class MyEventsPage : BasePage
{
    [Inject] protected IAppStore AppStore { get; set; } = default!;

    private List<GuestEventDto> AllEvents { get; set; } = new();

    /// <summary>The guest's events that match the store's filters.</summary>
    protected IQueryable<GuestEventDto>? Events { get; set; }

    protected override void OnInitialized()
    {
        SetPage(new PageInfoDto
        {
            Title = "My Events",
            Slug = Navigation.CurrentUrl.Path
        });
    }

    protected override async Task OnInitAsync()
    {
        // Fetched once; later filter changes reuse this list without another request.
        AllEvents = await Http.Request("profile/my-events", "hospitality").GetJsonAsync<List<GuestEventDto>>();
        Filter();
    }

    /// <summary>The dialog starts from the store's filters; what it returns on Apply becomes the store's filters.</summary>
    protected async Task OpenFilter()
    {
        // Closing the dialog without a FilterDataModel leaves both the store and the list as they
        // were.
        if ((await ModalService.Show<EventFilterDialog>("Filter").Result).Data is FilterDataModel filter)
        {
            AppStore.SetFilter(filter);
            Filter();
        }
    }

    /// <summary>
    /// Each unset criterion lets every event through. A set date criterion drops events with no
    /// kick-off, because a null date compares false. Dates compare by day, so a DateTo of the 5th
    /// keeps a kick-off at 20:00 on the 5th. A set competition drops events that have no
    /// competition.
    /// </summary>
    private void Filter() => Events = AllEvents.Where(e =>
            (AppStore.DateFrom.Value is not { } from || e.Location.Event?.KickOffEventStart?.Date >= from.Date) &&
            (AppStore.DateTo.Value is not { } to || e.Location.Event?.KickOffEventStart?.Date <= to.Date) &&
            (AppStore.SaleGroup.Value is null || e.SaleGroupId == AppStore.SaleGroup.Value.Id) &&
            (AppStore.Gender.Value is null || e.Competition?.Gender == AppStore.Gender.Value) &&
            (AppStore.Competition.Value is null || e.Competition?.Id == AppStore.Competition.Value.Id) &&
            (AppStore.Location.Value is null || e.Location.StashId == AppStore.Location.Value.Id))
        .AsQueryable();
}
