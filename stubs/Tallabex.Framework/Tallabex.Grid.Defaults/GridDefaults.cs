// Stand-in for the maker's grid defaults (Tallabex.Grid.Defaults).
using System.Text.RegularExpressions;
using Tallabex.Grid.Blazor;
using Tallabex.Grid.Columns;

namespace Tallabex.Grid.Defaults;

public static partial class GridDefaults
{
    public static Align Align { get; set; } = Align.Left;

    /// <summary>Gives a column without a title its name split into words ("EventName" becomes "Event Name") and the default alignment.</summary>
    public static void Apply<T>(GridColumn<T> column)
    {
        column.Title ??= WordBoundary().Replace(column.Name, " ");
        column.Alignment ??= Align;
    }

    [GeneratedRegex("(?<=[a-z0-9])(?=[A-Z])")]
    private static partial Regex WordBoundary();
}
