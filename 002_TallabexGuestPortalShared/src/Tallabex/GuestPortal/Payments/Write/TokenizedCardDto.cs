namespace Tallabex.GuestPortal.Payments.Write;

/// <summary>Starts saving a new card, optionally reserved for an event and location.</summary>
public record TokenizedCardDto(int? EventId, int? StashId)
{
    public string? CardName { get; set; }
}
