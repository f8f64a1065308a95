// Stand-in for the maker's panel components (Tallabex.AspNetCore.WebAssembly.Theming.Components):
// tabs that switch panels, an accordion and expansion panels that expand and collapse.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Options;
using Tallabex.AspNetCore.WebAssembly.Theming.Components.Enums;

namespace Tallabex.AspNetCore.WebAssembly.Theming.Components;

/// <summary>A tab strip (Items: Tab components) over panels (Content: TabPanel components) matched by Name.</summary>
public class Tabs : ThemedComponent
{
    private readonly List<Tab> _tabs = new();
    private readonly List<TabPanel> _panels = new();
    private readonly HashSet<string> _shown = new();
    private string? _selected;
    private string? _lastParameter;

    [Parameter] public string? SelectedTab { get; set; }
    [Parameter] public EventCallback<string> SelectedTabChanged { get; set; }
    [Parameter] public PanelRenderMode RenderMode { get; set; }
    [Parameter] public string? ContentClass { get; set; }
    [Parameter] public RenderFragment? Items { get; set; }
    [Parameter] public RenderFragment? Content { get; set; }

    /// <summary>The active tab's name: the one chosen last, else SelectedTab, else the first tab's.</summary>
    public string? Selected => _selected ?? _tabs.FirstOrDefault()?.Name;

    protected override void OnParametersSet()
    {
        base.OnParametersSet();
        if (SelectedTab is not null && SelectedTab != _lastParameter)
        {
            _selected = SelectedTab;
        }
        _lastParameter = SelectedTab;
    }

    internal bool IsActive(string? name) => Selected == (name ?? string.Empty);

    internal bool ShouldRender(TabPanel panel)
    {
        var active = IsActive(panel.Name);
        if (active)
        {
            _shown.Add(panel.Name ?? string.Empty);
        }
        return RenderMode switch
        {
            PanelRenderMode.DisposeHidden => active,
            PanelRenderMode.Lazy => active || _shown.Contains(panel.Name ?? string.Empty),
            _ => true,
        };
    }

    internal void Add(Tab tab)
    {
        _tabs.Add(tab);
        if (_tabs.Count == 1 && _selected is null)
        {
            Refresh();
        }
    }

    internal void Remove(Tab tab) => _tabs.Remove(tab);

    internal void Add(TabPanel panel) => _panels.Add(panel);

    internal void Remove(TabPanel panel) => _panels.Remove(panel);

    internal async Task SelectAsync(Tab tab, MouseEventArgs args)
    {
        await tab.Clicked.InvokeAsync(args);
        if (IsActive(tab.Name))
        {
            return;
        }
        _selected = tab.Name ?? string.Empty;
        Refresh();
        await SelectedTabChanged.InvokeAsync(_selected);
    }

    private void Refresh()
    {
        foreach (var item in _tabs.ToArray())
        {
            _ = item.InvokeStateHasChanged();
        }
        foreach (var panel in _panels.ToArray())
        {
            _ = panel.InvokeStateHasChanged();
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<Tabs>>(0);
        builder.AddComponentParameter(1, "Value", this);
        builder.AddComponentParameter(2, "IsFixed", true);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(4, "div");
            AddRootAttributes(content, "tabs-container");
            content.OpenElement(5, "div");
            content.AddAttribute(6, "class", "tabs-bar flex overflow-x-auto");
            content.AddAttribute(7, "role", "tablist");
            content.AddContent(8, Items);
            content.CloseElement();
            content.OpenElement(9, "div");
            content.AddAttribute(10, "class", Join("tabs-content", ContentClass));
            content.AddContent(11, Content);
            content.CloseElement();
            content.CloseElement();
        }));
        builder.CloseComponent();
    }
}

public class Tab : ThemedComponent
{
    [CascadingParameter] public Tabs? Parent { get; set; }
    [Parameter] public string? Name { get; set; }
    [Parameter] public EventCallback<MouseEventArgs> Clicked { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void OnInitialized()
    {
        base.OnInitialized();
        Parent?.Add(this);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var active = Parent?.IsActive(Name) == true;
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "type", "button");
        builder.AddAttribute(2, "role", "tab");
        builder.AddAttribute(3, "aria-selected", active ? "true" : "false");
        AddRootAttributes(builder, Join("tab", active ? "active" : null));
        builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, args => Parent?.SelectAsync(this, args) ?? Clicked.InvokeAsync(args)));
        builder.AddContent(5, ChildContent);
        builder.CloseElement();
    }

    protected override void Dispose(bool disposing)
    {
        Parent?.Remove(this);
        base.Dispose(disposing);
    }
}

public class TabPanel : ThemedComponent
{
    [CascadingParameter] public Tabs? Parent { get; set; }
    [Parameter] public string? Name { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void OnInitialized()
    {
        base.OnInitialized();
        Parent?.Add(this);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Parent is not null && !Parent.ShouldRender(this))
        {
            return;
        }
        var active = Parent?.IsActive(Name) != false;
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "role", "tabpanel");
        AddRootAttributes(builder, Join("tab-panel", active ? "active" : null), active ? null : "display: none");
        builder.AddContent(2, ChildContent);
        builder.CloseElement();
    }

    protected override void Dispose(bool disposing)
    {
        Parent?.Remove(this);
        base.Dispose(disposing);
    }
}

/// <summary>A header that expands and collapses its content on click; bind IsExpanded or start from DefaultIsExpanded.</summary>
public class Accordion : ThemedComponent
{
    private bool _expanded;
    private bool _initialized;
    private bool _lastParameter;

    [Parameter] public bool? DefaultIsExpanded { get; set; }
    [Parameter] public bool IsExpanded { get; set; }
    [Parameter] public EventCallback<bool> IsExpandedChanged { get; set; }
    [Parameter] public RenderFragment<bool>? HeaderTemplate { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void OnParametersSet()
    {
        base.OnParametersSet();
        if (!_initialized)
        {
            _initialized = true;
            _expanded = DefaultIsExpanded ?? IsExpanded;
        }
        else if (IsExpanded != _lastParameter)
        {
            _expanded = IsExpanded;
        }
        _lastParameter = IsExpanded;
    }

    public async Task ToggleAsync()
    {
        _expanded = !_expanded;
        if (IsExpandedChanged.HasDelegate)
        {
            _lastParameter = _expanded;
            await IsExpandedChanged.InvokeAsync(_expanded);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        AddRootAttributes(builder, Join("accordion", _expanded ? "expanded" : null));
        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "accordion-header cursor-pointer");
        builder.AddAttribute(3, "role", "button");
        builder.AddAttribute(4, "aria-expanded", _expanded ? "true" : "false");
        builder.AddAttribute(5, "onclick", EventCallback.Factory.Create(this, ToggleAsync));
        builder.AddContent(6, HeaderTemplate?.Invoke(_expanded));
        builder.CloseElement();
        if (_expanded)
        {
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "accordion-content");
            builder.AddContent(9, ChildContent);
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}

/// <summary>A group of ExpansionPanel; unless MultiExpansion, opening one closes the others.</summary>
public class ExpansionPanels : ThemedComponent
{
    private readonly List<ExpansionPanel> _panels = new();

    [Parameter] public bool MultiExpansion { get; set; }
    [Parameter] public bool DisableBorders { get; set; }
    [Parameter] public bool DisableGutters { get; set; }
    [Parameter] public bool Dense { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }

    internal void Add(ExpansionPanel panel) => _panels.Add(panel);

    internal void Remove(ExpansionPanel panel) => _panels.Remove(panel);

    internal void Expanded(ExpansionPanel panel)
    {
        if (MultiExpansion)
        {
            return;
        }
        foreach (var other in _panels.Where(p => p != panel && p.Expanded).ToArray())
        {
            other.Collapse();
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        AddRootAttributes(builder, Join("expansion-panels", DisableBorders ? null : "border", Dense ? "dense" : null, DisableGutters ? null : "gap-2"));
        builder.OpenComponent<CascadingValue<ExpansionPanels>>(1);
        builder.AddComponentParameter(2, "Value", this);
        builder.AddComponentParameter(3, "IsFixed", true);
        builder.AddComponentParameter(4, "ChildContent", ChildContent);
        builder.CloseComponent();
        builder.CloseElement();
    }
}

/// <summary>A titled panel whose content shows when expanded; the icon comes from ExpansionPanelOptions.</summary>
public class ExpansionPanel : ThemedComponent
{
    [Inject] private IOptions<ExpansionPanelOptions> Options { get; set; } = default!;

    [CascadingParameter] public ExpansionPanels? Parent { get; set; }
    [Parameter] public string? Name { get; set; }
    [Parameter] public bool IsExpanded { get; set; }
    [Parameter] public bool DisableGutters { get; set; }
    [Parameter] public string? HeaderClass { get; set; }
    [Parameter] public string? ActiveClass { get; set; }
    [Parameter] public RenderFragment<bool>? TitleContent { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }

    public bool Expanded { get; private set; }

    protected override void OnInitialized()
    {
        base.OnInitialized();
        Expanded = IsExpanded;
        Parent?.Add(this);
    }

    internal void Collapse()
    {
        Expanded = false;
        _ = InvokeStateHasChanged();
    }

    private void Toggle()
    {
        Expanded = !Expanded;
        if (Expanded)
        {
            Parent?.Expanded(this);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        AddRootAttributes(builder, Join("expansion-panel", Expanded ? "expanded" : null));
        builder.AddAttribute(1, "data-name", Name);
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", Join("expansion-panel-header flex items-center justify-between cursor-pointer", DisableGutters ? null : "px-4 py-2", HeaderClass, Expanded ? ActiveClass : null));
        builder.AddAttribute(4, "role", "button");
        builder.AddAttribute(5, "aria-expanded", Expanded ? "true" : "false");
        builder.AddAttribute(6, "onclick", EventCallback.Factory.Create(this, Toggle));
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "flex-1");
        builder.AddContent(9, TitleContent?.Invoke(Expanded));
        builder.CloseElement();
        builder.AddContent(10, Options.Value.Icon?.Invoke(Expanded));
        builder.CloseElement();
        if (Expanded)
        {
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", Join("expansion-panel-content", DisableGutters ? null : "px-4 py-2"));
            builder.AddContent(13, ChildContent);
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    protected override void Dispose(bool disposing)
    {
        Parent?.Remove(this);
        base.Dispose(disposing);
    }
}
