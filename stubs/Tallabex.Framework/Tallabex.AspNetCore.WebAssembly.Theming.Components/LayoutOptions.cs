// Stand-in for the maker's layout options (Tallabex.AspNetCore.WebAssembly.Theming.Components).
using Microsoft.AspNetCore.Components;

namespace Tallabex.AspNetCore.WebAssembly.Theming.Components;

public class PageHeaderOptions
{
    public bool RenderBreadcrumbs { get; set; } = true;

    /// <summary>False: a page's toolbar items go to PageLayout.ToolbarItems for the layout to show.</summary>
    public bool RenderToolbar { get; set; } = true;
}

public enum Anchor
{
    Start,
    End,
    Top,
    Bottom,
}

public class GlobalDrawerOptions
{
    /// <summary>Width in rem.</summary>
    public int Width { get; set; } = 20;

    public Anchor Placement { get; set; } = Anchor.Start;
}

public class ExpansionPanelOptions
{
    /// <summary>The expand icon, given whether the panel is expanded.</summary>
    public RenderFragment<bool>? Icon { get; set; }
}

/// <summary>The drawer host's service; pages take it but call none of its members.</summary>
public class DrawerService
{
}
