// Stand-in for the maker's component enums (Tallabex.AspNetCore.WebAssembly.Theming.Components.Enums).
namespace Tallabex.AspNetCore.WebAssembly.Theming.Components.Enums;

/// <summary>Which tab panels Tabs keeps rendered.</summary>
public enum PanelRenderMode
{
    /// <summary>Every panel is rendered; the inactive ones are hidden.</summary>
    Default,

    /// <summary>A panel is rendered once it has been shown, then kept (hidden) when another is active.</summary>
    Lazy,

    /// <summary>Only the active panel is rendered.</summary>
    DisposeHidden,
}
