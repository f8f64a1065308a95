// Stand-in for the maker's menu DTOs (Tallabex.Ordering.Menus.Dtos).
using Tallabex.Ordering.SuiteOrders;

namespace Tallabex.Ordering.Menus.Dtos;

/// <summary>A guest's menu for one event and location: what the order page orders from.</summary>
public interface IMenu
{
}

/// <summary>Something shown with a picture: its own image, or the default picture for its type when it has none.</summary>
public interface IHasImage
{
    string? Image { get; }
    SuitePackageTypeEnum Type { get; }
}

public class ModifierGroupDto
{
    public int Id { get; set; }
    public string? Name { get; set; }

    /// <summary>How many modifiers may be chosen; zero or less means no limit.</summary>
    public int Limit { get; set; }

    public List<ModifierItemDto> Modifiers { get; set; } = new();

    public bool HasSelectedModifiers => Modifiers.Any(m => m.Selected);

    public bool HasModifiers => Modifiers.Count > 0;
}

public class ModifierItemDto
{
    public int Id { get; set; }
    public int GroupId { get; set; }
    public string? Name { get; set; }
    public decimal Price { get; set; }
    public decimal VatPrice { get; set; }
    public bool Selected { get; set; }
}
