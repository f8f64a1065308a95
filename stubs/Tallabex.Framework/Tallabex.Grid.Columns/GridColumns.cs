// Stand-in for the maker's fluent grid column builder (Tallabex.Grid.Columns).
using System.Linq.Expressions;
using Tallabex.Grid.Blazor;

namespace Tallabex.Grid.Columns;

public class GridColumns<T>
{
    internal List<GridColumn<T>> Items { get; } = new();

    public GridColumn<T> AddProperty<TProp>(Expression<Func<T, TProp>> property)
    {
        var getter = property.Compile();
        return Add(x => getter(x)).Named(ExpressionPath.Of(property));
    }

    public GridColumn<T> Add(Func<T, object?> value)
    {
        var column = new GridColumn<T>($"Column{Items.Count}", value);
        Items.Add(column);
        return column;
    }
}

public class GridColumn<T>
{
    internal GridColumn(string name, Func<T, object?> value)
    {
        Name = name;
        Value = value;
    }

    public string Name { get; private set; }
    public string? Title { get; internal set; }
    public bool IsHidden { get; private set; }
    public Align? Alignment { get; internal set; }
    public int? WidthInPixels { get; private set; }
    public Func<T, object?> Value { get; }

    public GridColumn<T> Named(string name) { Name = name; return this; }
    public GridColumn<T> Titled(string title) { Title = title; return this; }
    public GridColumn<T> Hidden() { IsHidden = true; return this; }
    public GridColumn<T> Width(int pixels) { WidthInPixels = pixels; return this; }
    public GridColumn<T> Left() { Alignment = Align.Left; return this; }
    public GridColumn<T> Right() { Alignment = Align.Right; return this; }
    public GridColumn<T> Centered() { Alignment = Align.Center; return this; }
}
