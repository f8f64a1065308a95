using System.Text.Json.Serialization;
using Tallabex.GuestPortal.Enhancements.Dtos;
using Tallabex.GuestPortal.Shared.Models;
using Tallabex.GuestPortal.Shared.Stores;
using Tallabex.Ordering;
using Tallabex.Ordering.Menus.Dtos;
using Tallabex.Ordering.SuiteOrders;
using Tallabex.Ordering.SuiteOrders.Dtos;

namespace Tallabex.GuestPortal.Orders.Dtos;

/// <summary>A product offered on the order page: a food or beverage package, an enhancement or retail item.</summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(EnhancementDto), "enhancement")]
[JsonDerivedType(typeof(PromotionDto), "promotion")]
[JsonDerivedType(typeof(RetailOptionDto), "retail")]
public class PackageDto : IHasImage
{
    public int Id { get; set; }

    public string? Name { get; set; }

    public string? Description { get; set; }

    public SuitePackageTypeEnum Type { get; set; }

    public Tallabex.Ordering.CategoryProduct.CategoryProductGroupEnum? ProductType { get; set; }

    public decimal Price { get; set; }

    public decimal VatPrice { get; set; }

    public bool VatIncluded { get; set; }

    /// <summary>Prices that depend on the chosen food package; the one without a package is the default.</summary>
    public List<PriceValue> Prices { get; set; } = new();

    public int Quantity { get; set; }

    public int? SupplierId { get; set; }

    public string? SupplierName { get; set; }

    public string? Image { get; set; }

    public string? PdfFilename { get; set; }

    public bool IsBespokeMenu { get; set; }

    public List<PackageMenuCourseDto> MenuCourses { get; set; } = new();

    /// <summary>The drinks a beverage package contains; a null quantity means unlimited.</summary>
    public List<DrinkPackageItemDto> Items { get; set; } = new();

    /// <summary>The key the basket gives this product (see BasketItemModel.Id).</summary>
    [JsonIgnore]
    public string InternalId => $"{Id}{SupplierId}{Type}";

    [JsonIgnore]
    public decimal FinalPrice => VatIncluded ? Price : Price + VatPrice;
}

public class EnhancementDto : PackageDto
{
    /// <summary>The order line this enhancement was saved as, when it was ordered before.</summary>
    public int? PreOrderId { get; set; }

    /// <summary>The package the enhancement is grouped under.</summary>
    public int? PackageId { get; set; }

    public string? CategoryName { get; set; }

    public int CategoryOrderIndex { get; set; }

    public int OrderIndex { get; set; }

    public int Min { get; set; } = 1;

    public int? Max { get; set; }

    public bool IsPromotion { get; set; }

    public List<ModifierGroupDto> ModifierGroups { get; set; } = new();

    /// <summary>The unit price for the packages currently chosen on <paramref name="menu"/>.</summary>
    public decimal GetPrice(PreorderStore menu) =>
        EnhancementPricing.GetPrice(this, menu.DrinkMenuOption, menu.FoodMenuOption);
}

public class PromotionDto : EnhancementDto
{
}

public class RetailOptionDto : PackageDto
{
}

public class DrinkPackageItemDto
{
    public int StockUnitId { get; set; }

    public string? Name { get; set; }

    public string? Image { get; set; }

    public decimal? Quantity { get; set; }

    public decimal? Price { get; set; }
}

public class PackageMenuCourseDto
{
    public int Id { get; set; }

    public string? Name { get; set; }

    /// <summary>How many items of the course may be chosen; 0 means no limit.</summary>
    public int NumberOfChoices { get; set; }

    public List<PackageMenuItemDto> Items { get; set; } = new();
}

public class PackageMenuItemDto
{
    public int Id { get; set; }

    public int MenuCourseId { get; set; }

    public string? Name { get; set; }

    public decimal Price { get; set; }

    public decimal VatPrice { get; set; }

    public bool IsMandatory { get; set; }

    public bool IsSelected { get; set; }
}
