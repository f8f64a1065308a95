// Stand-in for the maker's icon names (Tallabex.AspNetCore.WebAssembly.Theming.Icons): Icon's Path
// is a font icon's classes, or SVG path data when Icon is given a ViewBox.
namespace Tallabex.AspNetCore.WebAssembly.Theming.Icons;

public static class FontBootstrap
{
    public const string Download = "bi bi-download";
}

public static class FontCustom
{
    /// <summary>A three-quarter ring, for a 24x24 view box.</summary>
    public const string Spinner = "M12 2a10 10 0 1 0 10 10h-2.5A7.5 7.5 0 1 1 12 4.5V2z";
}
