// Stand-in for the maker's category product types (Tallabex.Ordering.CategoryProduct).
namespace Tallabex.Ordering.CategoryProduct;

public enum CategoryProductGroupEnum
{
    Food = 1,
    Beverage = 2,
    RetailMerchandise = 3
}
