// Stand-in for the maker's grid column components (Tallabex.Grid.Blazor).
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Tallabex.Grid.Rendering;

namespace Tallabex.Grid.Blazor;

/// <summary>A column; it renders nothing itself but registers with the grid it is placed in, which renders its header and cells.</summary>
public abstract class ColumnBase<TGridItem> : ComponentBase, IDisposable
{
    [CascadingParameter] private HtmlGrid<TGridItem>? Grid { get; set; }

    [Parameter] public string? Title { get; set; }
    /// <summary>The column's name; sent to the server as the sort column when set.</summary>
    [Parameter] public string? Name { get; set; }
    [Parameter] public bool Sortable { get; set; }
    [Parameter] public GridSort<TGridItem>? SortBy { get; set; }
    [Parameter] public Align Align { get; set; }
    /// <summary>Classes of the header and body cells.</summary>
    [Parameter] public string? Class { get; set; }
    [Parameter] public string? HeaderClass { get; set; }

    internal virtual string? HeaderTitle => Title;
    internal virtual GridSort<TGridItem>? SortByOrDefault => SortBy;
    internal string? SortName => Name ?? SortByOrDefault?.PropertyName;
    internal bool IsSortable => Sortable && SortName is not null;

    internal abstract void RenderCell(RenderTreeBuilder builder, int sequence, TGridItem item, int index);

    protected override void OnInitialized()
    {
        if (Grid is null)
            throw new InvalidOperationException($"{GetType().Name} must be placed inside an HtmlGrid<{typeof(TGridItem).Name}>.");
        Grid.AddColumn(this);
    }

    protected override bool ShouldRender() => false;

    public void Dispose() => Grid?.RemoveColumn(this);
}

public class PropertyColumn<TGridItem, TProp> : ColumnBase<TGridItem>
{
    private Expression<Func<TGridItem, TProp>>? compiledProperty;
    private Func<TGridItem, TProp>? getter;
    private GridSort<TGridItem>? propertySort;

    [Parameter, EditorRequired] public Expression<Func<TGridItem, TProp>> Property { get; set; } = default!;
    /// <summary>Format string for formattable values, e.g. "ddd dd MMM yyyy - HH:mm".</summary>
    [Parameter] public string? Format { get; set; }
    /// <summary>Text of a cell from its row's item; wins over <see cref="Format"/>.</summary>
    [Parameter] public Func<TGridItem, string?>? Formatter { get; set; }
    [Parameter] public Func<TGridItem, string?>? ValueFormatter { get => Formatter; set => Formatter = value; }
    [Parameter] public Func<TGridItem, string?>? Formatted { get => Formatter; set => Formatter = value; }

    internal override string? HeaderTitle => Title ?? ExpressionPath.Of(Property);
    internal override GridSort<TGridItem>? SortByOrDefault => SortBy ?? propertySort;

    protected override void OnParametersSet()
    {
        if (ReferenceEquals(compiledProperty, Property))
            return;
        compiledProperty = Property;
        getter = Property.Compile();
        propertySort = GridSort<TGridItem>.ByAscending(Property);
    }

    internal override void RenderCell(RenderTreeBuilder builder, int sequence, TGridItem item, int index)
        => builder.AddContent(sequence, Formatter is not null ? Formatter(item) : CellFormatter.Format(getter!(item), Format));
}

public class TemplateColumn<TGridItem> : ColumnBase<TGridItem>
{
    [Parameter] public RenderFragment<GridItemContext<TGridItem>>? ChildContent { get; set; }

    internal override void RenderCell(RenderTreeBuilder builder, int sequence, TGridItem item, int index)
        => builder.AddContent(sequence, ChildContent?.Invoke(new GridItemContext<TGridItem>(item, index)));
}
