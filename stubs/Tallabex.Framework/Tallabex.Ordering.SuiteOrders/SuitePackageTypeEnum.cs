// Stand-in for the maker's suite order types (Tallabex.Ordering.SuiteOrders).
namespace Tallabex.Ordering.SuiteOrders;

/// <summary>
/// What an order line or package is. Callers name the same kind in several ways; those names are
/// aliases of one value, so every caller agrees.
/// </summary>
/// <remarks>
/// The members are declared in ascending value order, so the runtime keeps that order, and with
/// more than 32 names <see cref="Enum.ToString()"/> finds a value by binary search. Within each
/// value the name that search lands on is the first-named one in its summary (e.g. 5 gives
/// "EnhancementFood", which the order page's layout hooks are named after); moving, adding or
/// removing a member changes which name that is.
/// </remarks>
public enum SuitePackageTypeEnum
{
    Unknown = 0,

    /// <summary>Food: the adults' food package.</summary>
    FoodPackage = 1,
    FOOD_PACKAGE = FoodPackage,
    Staff = FoodPackage,
    Food = FoodPackage,
    FoodMenu = FoodPackage,

    /// <summary>Beverage: the adults' beverage (drinks) package.</summary>
    Drink = 2,
    DrinkPackage = Drink,
    DRINK_PACKAGE = Drink,
    Beverage = Drink,
    DrinkMenu = Drink,
    StandardDrinks = Drink,

    /// <summary>KidsFood: the children's food package.</summary>
    KidsFoodPackage = 3,
    FOOD_KIDS_PACKAGE = KidsFoodPackage,
    KidsFood = KidsFoodPackage,
    KidsFoodMenu = KidsFoodPackage,

    /// <summary>KidsBeverage: the children's beverage package.</summary>
    KidsDrinks = 4,
    KidsDrinkPackage = KidsDrinks,
    DRINK_KIDS_PACKAGE = KidsDrinks,
    KidsDrinkMenu = KidsDrinks,
    KidsBeverage = KidsDrinks,
    KidsBeveragePackage = KidsDrinks,
    KidsJuicePackage = KidsDrinks,
    Special = KidsDrinks,
    Drinks = KidsDrinks,

    /// <summary>EnhancementFood: a food enhancement.</summary>
    FoodEnhancement = 5,
    ENHANCEMENT_FOOD = FoodEnhancement,
    KidsEnhancement = FoodEnhancement,
    EnhancementPackage = FoodEnhancement,
    Extra = FoodEnhancement,
    EnhancementFood = FoodEnhancement,

    /// <summary>EnhancementDrink: a beverage enhancement.</summary>
    BeverageEnhancement = 6,
    ENHANCEMENT_DRINK = BeverageEnhancement,
    Enhancement = BeverageEnhancement,
    CustomBeveragePackage = BeverageEnhancement,
    EnhancementDrink = BeverageEnhancement,

    /// <summary>EnhancementRetail: retail merchandise (match-day products and retail enhancements).</summary>
    RetailMerchandise = 7,
    Retail = RetailMerchandise,
    EnhancementRetail = RetailMerchandise,
    ENHANCEMENT_RETAIL = RetailMerchandise,
    Reception = RetailMerchandise
}
