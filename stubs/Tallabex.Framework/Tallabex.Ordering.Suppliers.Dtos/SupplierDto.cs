// Stand-in for the maker's supplier DTOs (Tallabex.Ordering.Suppliers.Dtos).
namespace Tallabex.Ordering.Suppliers.Dtos;

public class SupplierDto
{
    public int Id { get; set; }
    public string? Name { get; set; }
}
