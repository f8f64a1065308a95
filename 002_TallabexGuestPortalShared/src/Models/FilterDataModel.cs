/*
 * Holds optional filter criteria, where null means a criterion is unset; as a record, two
 * instances compare equal when every property matches.
 */
using System;
using Tallabex.GuestPortal.Events.Dtos;
using Tallabex.Ordering.Events;
using Tallabex.Ordering.Stashes.Dtos;

namespace Tallabex.GuestPortal.Shared.Models;

public record FilterDataModel
{
    /// <summary>
    /// Nothing here checks that DateFrom comes before DateTo.
    /// </summary>
    public DateTime? DateFrom { get; set; }
    public DateTime? DateTo { get; set; }

    public SaleGroupFilterItemDto? SaleGroup { get; set; }

    public EventCompetitionFilterItemDto? Competition { get; set; }
    public EventCompetitionGenderEnum? Gender { get; set; }

    public int? NumberOfTickets { get; set; }

    public StashDto? Location { get; set; }
}
