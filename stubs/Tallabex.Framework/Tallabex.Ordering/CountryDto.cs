// Stand-in for the maker's ordering DTOs (Tallabex.Ordering).
namespace Tallabex.Ordering;

public class CountryDto
{
    public string? Name { get; set; }
    public string IsoCode { get; set; } = string.Empty;
    /// <summary>The country's telephone prefix, e.g. "+44".</summary>
    public string? DialCode { get; set; }
}
