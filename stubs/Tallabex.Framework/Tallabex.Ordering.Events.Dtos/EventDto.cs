// Stand-in for the maker's event DTOs (Tallabex.Ordering.Events.Dtos).
namespace Tallabex.Ordering.Events.Dtos;

public class EventDto
{
    public int Id { get; set; }
    public string? Name { get; set; }
    public DateTime StartTime { get; set; }
    public DateTime EndTime { get; set; }
    public DateTime? KickOffEventStart { get; set; }
    public DateTime? GatesOpen { get; set; }

    /// <summary>Minutes between serving times.</summary>
    public int? ServiceWindow { get; set; }

    /// <summary>When food ordering closes (except for competition locations).</summary>
    public DateTime? GoLiveDate { get; set; }

    /// <summary>When drink and enhancement ordering closes (and food, for competition locations).</summary>
    public DateTime? LastOrderDate { get; set; }

    /// <summary>From when tickets can be sent to guests.</summary>
    public DateTime? MovingSeatsCutOff { get; set; }

    public bool HasLastEvent { get; set; }
    public string? EnhancementsPDFFileName { get; set; }
}
