/*
 * Sets up a theme by assigning the scrollbar colour, two font families and the base palette
 * colours, then calling GenerateColorPalette once they are all in place. Unlike MelnolioTheme, it
 * assigns no contrast text, Darken/Lighten shades or layout values here, and it does not override
 * SetStyle.
 */
using Tallabex.AspNetCore.WebAssembly.Theming;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;

namespace Tallabex.GuestPortal.Shared.Themes;

[ThemeName("7")]
public class OrangeTheme : Theme
{
    public OrangeTheme()
    {
        ScrollbarThumbBackground = "#aaaaaa";

        // Default lists Roboto Condensed followed by system font fallbacks, while H1 names Poppins
        // alone.
        Typography.Default.FontFamily = "Roboto Condensed, system-ui, -apple-system, BlinkMacSystemFont, Segoe UI, Helvetica Neue, sans-serif";
        Typography.H1.FontFamily = "Poppins";

        Palette.Brand = "#fff"; // DEPRECATED: in favor of Logo
        Palette.Logo = "#fff";
        Palette.AppbarBackground = "#000";
        Palette.Background = "#fff"; // Site background
        Palette.Primary = "#f99e1a";
        Palette.Secondary = "#a9669d";
        Palette.Tertiary = "#2b3990";
        Palette.Quaternary = "#dcdee6";
        Palette.Surface = "#fff";
        Palette.SurfacePrimary = "#f99e1a";
        Palette.SurfaceSecondary = "#a9669d";
        Palette.SurfaceTertiary = "#000";
        Palette.SurfaceQuaternary = "#000";
        Palette.Success = "#f99e1a";
        Palette.Warning = "#a9669d";
        Palette.Info = "#f99e1a";
        Palette.Error = "#b13027";

        GenerateColorPalette();

    }
}
