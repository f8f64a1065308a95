// Stand-in for the maker's grid models and grid factory (Tallabex.Grid).
using System.Linq.Expressions;
using Tallabex.Grid.Blazor;
using Tallabex.Grid.Columns;
using Tallabex.Grid.Defaults;
using Tallabex.Grid.Rendering;

namespace Tallabex.Grid;

/// <summary>One page of items and the total count of all items, as the server returns them.</summary>
public class RemoteGrid<T>
{
    public List<T> Items { get; set; } = new();
    public int TotalCount { get; set; }
}

/// <summary>A grid as JSON: its columns and one row of formatted cell values (by column name) per item.</summary>
public interface IJsonGrid<T>
{
    List<JsonGridColumn> Columns { get; }
    List<Dictionary<string, string?>> Rows { get; }
}

public class JsonGrid<T> : IJsonGrid<T>
{
    public List<JsonGridColumn> Columns { get; set; } = new();
    public List<Dictionary<string, string?>> Rows { get; set; } = new();
}

public class JsonGridColumn
{
    public string Name { get; set; } = "";
    public string? Title { get; set; }
    public bool Hidden { get; set; }
    public Align? Align { get; set; }
    public int? Width { get; set; }
}

public static class GridFactory
{
    public static IJsonGrid<T> CreateEmptyGrid<T>() => new JsonGrid<T>();

    public static GridBuilder<T> CreateGrid<T>(IEnumerable<T> source) => new(source);
}

public class GridBuilder<T>
{
    private readonly IEnumerable<T> source;
    private readonly GridColumns<T> columns = new();

    internal GridBuilder(IEnumerable<T> source) => this.source = source;

    public GridBuilder<T> Build(Action<GridColumns<T>> configure)
    {
        configure(columns);
        return this;
    }

    public GridBuilder<T> ApplyDefaults()
    {
        columns.Items.ForEach(GridDefaults.Apply);
        return this;
    }

    public IJsonGrid<T> Generate() => new JsonGrid<T>
    {
        Columns = columns.Items.Select(c => new JsonGridColumn
        {
            Name = c.Name, Title = c.Title, Hidden = c.IsHidden, Align = c.Alignment, Width = c.WidthInPixels
        }).ToList(),
        Rows = source.Select(item =>
        {
            var row = new Dictionary<string, string?>();
            foreach (var column in columns.Items)
                row[column.Name] = CellFormatter.Format(column.Value(item));
            return row;
        }).ToList(),
    };
}

internal static class ExpressionPath
{
    /// <summary>The member path of <c>x => x.A.B</c> ("A.B"); the expression's text when it is not a member access.</summary>
    public static string Of(LambdaExpression expression)
    {
        var names = new Stack<string>();
        var body = expression.Body is UnaryExpression { NodeType: ExpressionType.Convert } convert ? convert.Operand : expression.Body;
        while (body is MemberExpression member)
        {
            names.Push(member.Member.Name);
            body = member.Expression!;
        }
        return names.Count > 0 ? string.Join(".", names) : expression.Body.ToString();
    }
}
