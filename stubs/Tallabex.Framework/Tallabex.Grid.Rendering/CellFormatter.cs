// Stand-in for the maker's grid cell rendering helpers (Tallabex.Grid.Rendering).
using System.Globalization;
using Tallabex.Grid.Blazor;

namespace Tallabex.Grid.Rendering;

public static class CellFormatter
{
    /// <summary>Formats a cell value with <paramref name="format"/> when it is formattable, else with ToString.</summary>
    public static string? Format(object? value, string? format = null)
        => value is IFormattable formattable && format is not null
            ? formattable.ToString(format, CultureInfo.CurrentCulture)
            : value?.ToString();

    public static string AlignClass(Align align) => align switch
    {
        Align.Center => "text-center",
        Align.End => "text-end",
        Align.Left => "text-left",
        Align.Right => "text-right",
        _ => "text-start",
    };
}
