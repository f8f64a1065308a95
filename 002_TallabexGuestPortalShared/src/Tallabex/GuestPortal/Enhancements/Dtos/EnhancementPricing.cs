using Tallabex.GuestPortal.Orders.Dtos;

namespace Tallabex.GuestPortal.Enhancements.Dtos;

public static class EnhancementPricing
{
    /// <summary>
    /// An enhancement the chosen beverage package already includes without limit costs nothing;
    /// otherwise its price for the chosen food package applies, else its default price.
    /// </summary>
    public static decimal GetPrice(PackageDto item, PackageDto? drinkPackage, PackageDto? foodPackage)
    {
        if (drinkPackage is not null && drinkPackage.Items.Any(i => i.StockUnitId == item.Id && !i.Quantity.HasValue))
        {
            return 0;
        }

        var price = (foodPackage is null ? null : item.Prices.FirstOrDefault(p => p.PackageId == foodPackage.Id))
                    ?? item.Prices.FirstOrDefault(p => !p.PackageId.HasValue);

        return price?.Price ?? item.Price;
    }
}
