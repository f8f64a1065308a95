/*
 * Represents one basket line built from a package, keeping its price options, modifier groups and
 * menu courses, and deriving unit and total prices from what is selected in them. Only Quantity
 * raises change notification through its setter. After NorimalizePrice rewrites Price and VatPrice
 * from the preorder store's drink or food choice, it raises notification for RealPrice. Two
 * mappers copy its fields into an order DTO or into another basket item.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Tallabex.GuestPortal.Orders.Dtos;
using Tallabex.GuestPortal.Shared.Stores;
using Tallabex.Ordering;
using Tallabex.Ordering.Guests;
using Tallabex.Ordering.Menus.Dtos;
using Tallabex.Ordering.SuiteOrders;
using Tallabex.Ordering.SuiteOrders.Dtos;
using System.Text.Json.Serialization;

namespace Tallabex.GuestPortal.Shared.Models;

public class BasketItemModel : ObservableObject, IHasImage
{
    public List<PriceValue> Prices { get; set; } = new();
    public List<ModifierGroupDto> ModifierGroups { get; set; } = new();
    public List<PackageMenuCourseDto> CourseGroups { get; set; } = new();

    /// <summary>
    /// Parameterless constructor for JSON; it leaves InternalId null and every list empty.
    /// </summary>
    [JsonConstructor]
    public BasketItemModel()
    {
    }

    public BasketItemModel(PackageDto package, double quantity)
    {
        Name = package.Name;
        Price = package.Price;
        VatPrice = package.VatPrice;
        Prices = package.Prices;
        VatIncluded = package.VatIncluded;
        Quantity = quantity;
        ProductId = package.Id;
        SupplierId = package.SupplierId;
        SupplierName = package.SupplierName;
        Image = package.Image;
        IsBespokeMenu = package.IsBespokeMenu;
        // Each constructed item gets a fresh InternalId, so two lines for the same package stay
        // distinct while their Id is equal.
        InternalId = Guid.NewGuid().ToString();
        Type = package.Type;
        ProductType = package.ProductType;

        // Courses, and the enhancement's modifier groups below, go through ObjectCopier.CloneJson,
        // whereas Prices is assigned the package's own list instance.
        CourseGroups = ObjectCopier.CloneJson(package.MenuCourses);

        // Min, Max, modifier groups, PreOrderId and IsPromotion come only from enhancement
        // packages; other packages keep the defaults.
        if (package is EnhancementDto enhancementDto)
        {
            Min = enhancementDto.Min;
            Max = enhancementDto.Max;
            ModifierGroups = ObjectCopier.CloneJson(enhancementDto.ModifierGroups);
            PreOrderId = enhancementDto.PreOrderId;
            IsPromotion = enhancementDto.IsPromotion;
        }
    }

    /// <summary>
    /// Concatenates product, supplier and type with no separator; a null SupplierId contributes an
    /// empty string.
    /// </summary>
    public string Id => $"{ProductId}{SupplierId}{Type}";
    public int? PreOrderId { get; set; }
    public string InternalId { get; set; }
    public int ProductId { get; set; }
    public int? SupplierId { get; set; }
    public string? SupplierName { get; set; }
    public string Name { get; set; }
    public bool IsBespokeMenu { get; set; }
    public int? Min { get; set; }
    public int? Max { get; set; }
    public bool IsPromotion { get; set; }
    private double _quantity;

    public double Quantity
    {
        get => _quantity;
        set => SetProperty(ref _quantity, value);
    }

    public decimal Price { get; set; }

    public decimal VatPrice { get; set; }

    public bool VatIncluded { get; set; }

    public SuitePackageTypeEnum Type { get; set; }
    public CategoryProduct.CategoryProductGroupEnum? ProductType { get; set; }

    public string? Image { get; set; }

    [JsonIgnore]
    public List<ModifierItemDto> Modifiers => ModifierGroups.SelectMany(s => s.Modifiers).ToList();

    [JsonIgnore]
    public List<ModifierItemDto> SelectedModifiers => Modifiers.Where(w => w.Selected).DistinctBy(g => g.Id).ToList();
    
    
    [JsonIgnore]
    public List<PackageMenuItemDto> CourseItems => CourseGroups.SelectMany(s => s.Items).ToList();
    
    [JsonIgnore]
    public List<PackageMenuItemDto> SelectedCourseItems => CourseItems.Where(w => w.IsSelected).DistinctBy(g => g.Id).ToList();

    [JsonIgnore]
    public decimal RealPrice =>
        (IsBespokeMenu ? 0 : Price) + (HasModifiers ? ModifierPrice : 0) +
        (IsBespokeMenu && HasSelectedCourses ? CoursePrice : 0);

    [JsonIgnore]
    public decimal TotalPrice => (decimal)Quantity * RealPrice;

    /// <summary>
    /// Adds only the item's own VatPrice, not the VAT of modifiers or courses.
    /// </summary>
    [JsonIgnore]
    public decimal FinalPrice => VatIncluded ? RealPrice : (RealPrice + VatPrice);

    [JsonIgnore]
    public decimal TotalFinalPrice => (decimal)Quantity *
                                      (VatIncluded
                                          ? RealPrice
                                          : RealPrice + VatPrice + SelectedModifiers.Sum(s => s.VatPrice)
                                            + (IsBespokeMenu
                                                ? CourseItems.Where(w => w.IsSelected && w.Price > 0)
                                                    .Sum(s => s.VatPrice)
                                                : 0));

    [JsonIgnore]
    public bool HasModifiers => Modifiers.Count > 0;

    [JsonIgnore]
    public bool HasSelectedModifiers => ModifierGroups.Any(a => a.HasSelectedModifiers);

    [JsonIgnore]
    public bool HasSelectedCourses => SelectedCourseItems.Count > 0;

    [JsonIgnore]
    public bool HasCourses => CourseItems.Count > 0;

    [JsonIgnore]
    public decimal ModifierPrice => SelectedModifiers.Sum(s => s.Price);

    /// <summary>
    /// Selected courses priced at zero or less are skipped; there is no DistinctBy here, so a
    /// course selected in two groups counts twice.
    /// </summary>
    [JsonIgnore]
    public decimal CoursePrice => CourseItems.Where(w => w.IsSelected && w.Price > 0).Sum(s => s.Price);

    public bool IsDrinkPackage()
    {
        return Type
            is SuitePackageTypeEnum.Special
            or SuitePackageTypeEnum.Drink;
    }
    public bool IsFoodPackage()
    {
        return Type
            is SuitePackageTypeEnum.Food
            or SuitePackageTypeEnum.KidsFood;
    }

    public bool IsDrinkOrFoodPackage()
    {
        return IsDrinkPackage() || IsFoodPackage();
    }

    public bool IsEnhancementPackage()
    {
        return Type
            is SuitePackageTypeEnum.KidsEnhancement
            or SuitePackageTypeEnum.Enhancement
            or SuitePackageTypeEnum.Reception;
    }

    public string GetFormattedPrice()
    {
        return RealPrice.ToString("N2");
    }

    public string GetTotalFormattedPrice()
    {
        return TotalPrice.ToString("N2");
    }

    /// <summary>
    /// Raises PropertyChanged for RealPrice only; the totals and formatted prices get no
    /// notification of their own.
    /// </summary>
    public void NotifyPriceChanged()
    {
        OnPropertyChanged(nameof(RealPrice));
    }

    /// <summary>
    /// Takes drink and food packages from the store's chosen options, else the first invoice item
    /// of that type, so store.Invoice must be set when an option is null. Drink items take the
    /// price entry for that food package, else the entry without a PackageId, else keep their
    /// price; with no food, food?.Id is null and matches the no-package entry.
    /// </summary>
    public void NorimalizePrice(PreorderStore store)
    {
        var drink = store.DrinkMenuOption ??
                    store.Invoice.Items.FirstOrDefault(w => w.Type is SuitePackageTypeEnum.Drink);

        var food = store.FoodMenuOption ??
                   store.Invoice.Items.FirstOrDefault(w => w.Type is SuitePackageTypeEnum.Food);
        
        if (Type is SuitePackageTypeEnum.Drink)
        {
            var priceValue =
                Prices.FirstOrDefault(w => w.PackageId == food?.Id) ?? Prices.FirstOrDefault(w => !w.PackageId.HasValue);
            
            Price = priceValue?.Price ?? Price;
            VatPrice = priceValue?.VatPrice ?? VatPrice;
            
            NotifyPriceChanged();
        }
        
        if (Type is SuitePackageTypeEnum.Enhancement && drink != null)
        {
            // An enhancement that the chosen drink package lists by ProductId with no quantity
            // becomes free; otherwise it takes the default price entry.
            if (drink.Items.Any(w => w.StockUnitId == ProductId && !w.Quantity.HasValue))
            {
                Price = 0;
                VatPrice = 0;
            }
            else
            {
                var priceValue = Prices.FirstOrDefault(w => !w.PackageId.HasValue);

                Price = priceValue?.Price ?? Price;
                VatPrice = priceValue?.VatPrice ?? VatPrice;
            }
            NotifyPriceChanged();
        }
    }
}

public class BasketItemDtoMapper : Tallabex.AspNetCore.WebAssembly.ObjectMapping.IMapper<BasketItemModel, OrderBasketItemDto>
{
    /// <summary>
    /// Copies the base Price, not RealPrice, and every modifier of every group, selected or not.
    /// </summary>
    public void Map(BasketItemModel source, OrderBasketItemDto destination)
    {
        destination.PreOrderId = source.PreOrderId;
        destination.InternalId = source.InternalId;
        destination.ProductId = source.ProductId;
        destination.Name = source.Name;
        destination.Quantity = source.Quantity;
        destination.Price = source.Price;
        destination.Modifiers = source.Modifiers;
        destination.Type = source.Type;
        destination.SupplierId = source.SupplierId;
    }
}


public class BasketItemSelfMapper : Tallabex.AspNetCore.WebAssembly.ObjectMapping.IMapper<BasketItemModel, BasketItemModel>
{
    /// <summary>
    /// Assigns the same ModifierGroups and CourseGroups list instances, so both items share
    /// selections; VAT, type, supplier and Prices are not copied.
    /// </summary>
    public void Map(BasketItemModel source, BasketItemModel destination)
    {
        destination.InternalId = source.InternalId;
        destination.ProductId = source.ProductId;
        destination.Name = source.Name;
        destination.Quantity = source.Quantity;
        destination.Price = source.Price;
        destination.Image = source.Image;
        destination.ModifierGroups = source.ModifierGroups;
        destination.CourseGroups = source.CourseGroups;
    }
}
