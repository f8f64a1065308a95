// Stand-in for the maker's suite order DTOs (Tallabex.Ordering.SuiteOrders.Dtos).
namespace Tallabex.Ordering.SuiteOrders.Dtos;

/// <summary>A package's price when ordered with the food package <see cref="PackageId"/> (none: the default price).</summary>
public class PriceValue
{
    public int? PackageId { get; set; }
    public decimal Price { get; set; }
    public decimal VatPrice { get; set; }
}
