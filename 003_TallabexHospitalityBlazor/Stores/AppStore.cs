using Flurl.Http;
using Reactive.Bindings;
using Tallabex.AspNetCore.WebAssembly.Http.Client;
using Tallabex.GuestPortal.Events.Dtos;
using Tallabex.GuestPortal.Shared.Models;
using Tallabex.GuestPortal.Shared.Stores;
using Tallabex.Ordering.Events;
using Tallabex.Ordering.Stashes.Dtos;

namespace Tallabex.Hospitality.Blazor.Stores;

/// <summary>
/// The hospitality portal's filters of events, and the guest's unread message count. SharedModule
/// registers it, so it is compiled into the shared library (see its project file).
/// </summary>
public class AppStore(IHttpClientProxy http) : IAppStore
{
    public ReactivePropertySlim<DateTime?> DateFrom { get; } = new();

    public ReactivePropertySlim<DateTime?> DateTo { get; } = new();

    public ReactivePropertySlim<SaleGroupFilterItemDto> SaleGroup { get; } = new();

    public ReactivePropertySlim<EventCompetitionFilterItemDto> Competition { get; } = new();

    public ReactivePropertySlim<EventCompetitionGenderEnum?> Gender { get; } = new();

    public ReactivePropertySlim<int?> NumberOfTickets { get; set; } = new();

    public ReactivePropertySlim<StashDto> Location { get; } = new();

    public ReactivePropertySlim<int?> UnreadMessagesCount { get; set; } = new();

    /// <summary>The date range counts as one filter.</summary>
    public int FilterCount()
        => new object?[] { DateFrom.Value ?? DateTo.Value, SaleGroup.Value, Competition.Value, Gender.Value, NumberOfTickets.Value, Location.Value }
            .Count(v => v is not null);

    /// <summary>The choices the filter offers (types of event, their categories, competitions).</summary>
    public Task<FilterDataDto> GetFilterDataAsync() => http.Request("events/filter-data", "Api").GetJsonAsync<FilterDataDto>();

    public void SetFilter(FilterDataModel filter)
    {
        DateFrom.Value = filter.DateFrom;
        DateTo.Value = filter.DateTo;
        SaleGroup.Value = filter.SaleGroup!;
        Competition.Value = filter.Competition!;
        Gender.Value = filter.Gender;
        NumberOfTickets.Value = filter.NumberOfTickets;
        Location.Value = filter.Location!;
    }
}
