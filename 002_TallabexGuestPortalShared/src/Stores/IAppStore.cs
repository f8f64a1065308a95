/*
 * Declares shared filter state as reactive properties: date range, sale group, competition,
 * gender, ticket count and location, plus an unread-message counter. It also declares methods that
 * count filters, fetch filter data and apply a whole filter model.
 */
using System;
using System.Threading.Tasks;
using Reactive.Bindings;
using Tallabex.GuestPortal.Events.Dtos;
using Tallabex.GuestPortal.Shared.Models;
using Tallabex.Ordering.Events;
using Tallabex.Ordering.Stashes.Dtos;

namespace Tallabex.GuestPortal.Shared.Stores;

public interface IAppStore
{
	ReactivePropertySlim<DateTime?> DateFrom { get; }

	ReactivePropertySlim<DateTime?> DateTo { get; }

	ReactivePropertySlim<SaleGroupFilterItemDto> SaleGroup { get; }

	ReactivePropertySlim<EventCompetitionFilterItemDto> Competition { get; }
		
	ReactivePropertySlim<EventCompetitionGenderEnum?> Gender { get; }

	/// <summary>
	/// Unlike most members, this one and UnreadMessagesCount have setters, so the property object
	/// itself can be replaced.
	/// </summary>
	ReactivePropertySlim<int?> NumberOfTickets { get; set; }

	ReactivePropertySlim<StashDto> Location { get; }

	ReactivePropertySlim<int?> UnreadMessagesCount { get; set; }


	int FilterCount();

	Task<FilterDataDto> GetFilterDataAsync();

	void SetFilter(FilterDataModel filter);
}
