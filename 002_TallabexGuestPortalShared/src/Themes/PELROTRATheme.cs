/*
 * Builds one fixed visual theme by assigning every colour, font and layout setting on the
 * inherited Theme in the constructor, with no input and no branching. SetStyle then adds a few CSS
 * custom properties of its own to the shared StringBuilder and passes the same builder on to the
 * base implementation. The constructor must run first, because SetStyle reads Palette.Secondary.
 * Most palette entries reuse one blue and one red, each with the same darker and lighter shades.
 */
using System.Text;
using Tallabex.AspNetCore.WebAssembly.Theming;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;

namespace Tallabex.GuestPortal.Shared.Themes;

/// <summary>
/// The attribute tags the class with a theme name string; the class body never reads it.
/// </summary>
[ThemeNameAttribute("14")]
public class PELROTRATheme : Theme
{
    /// <summary>
    /// Only assignments, so the resulting theme is the same on every construction; a value set
    /// later in the body replaces an earlier one for the same property.
    /// </summary>
    public PELROTRATheme()
    {
        // The scrollbar thumb uses the same blue as Primary and Brand, so a change to that blue
        // has to be repeated here.
        ScrollbarThumbBackground = "#2384c7";
        ScrollbarWidth = "12px";
        // Header.Affix is the only header setting this theme changes.
        Header.Affix = true;

        Palette.Logo = "#2384c7";
        Palette.LogoText = "#ffffff";
        Palette.Brand = "#2384c7";
        Palette.BrandText = "#ffffff";

        Palette.Black = "#000000";
        Palette.White = "#ffffff";
        // Primary, Tertiary, Info and Success all share one blue with white text, so those roles
        // look the same in this theme.
        Palette.Primary = "#2384c7";
        Palette.PrimaryContrastText = "#ffffff";
        Palette.Secondary = "#333333";
        Palette.SecondaryContrastText = "#ffffff";
        Palette.Tertiary = "#2384c7";
        Palette.TertiaryContrastText = "#ffffff";
        Palette.Quaternary = "#dcdee6";
        Palette.QuaternaryContrastText = "#000000";
        Palette.Info = "#2384c7";
        Palette.InfoContrastText = "#ffffff";
        Palette.Success = "#2384c7";
        Palette.SuccessContrastText = "#ffffff";
        // Warning and Error share one red with white text and the same darker and lighter shades.
        Palette.Warning = "#eb212e";
        Palette.WarningContrastText = "#ffffff";
        Palette.Error = "#eb212e";
        Palette.ErrorContrastText = "#ffffff";
        Palette.Dark = "#a5a5a5";
        Palette.DarkContrastText = "#323232";
        Palette.TextPrimary = "#000000";
        Palette.Background = "#fafafa";
        Palette.BackgroundGrey = "#f8f8f8";
        Palette.Surface = "#ffffff";
        Palette.SurfaceText = "#000000";
        // The Drawer colours near the end of the constructor are read from these two Appbar
        // values, so the drawer follows the app bar.
        Palette.AppbarBackground = "#2384c7";
        Palette.AppbarText = "#ffffff";
        Palette.SurfacePrimary = "#2384c7";
        Palette.SurfacePrimaryContrastText = "#ffffff";
        Palette.SurfaceSecondary = "#eb212e";
        Palette.SurfaceSecondaryContrastText = "#ffffff";
        Palette.SurfaceTertiary = "#2384c7";
        Palette.SurfaceTertiaryContrastText = "#ffffff";
        Palette.SurfaceQuaternary = "#2384c7";
        Palette.SurfaceQuaternaryContrastText = "#ffffff";
        Palette.SurfaceDarken = "#2384c7";
        // Only SurfaceLighten is a pale grey here; SurfaceDarken reuses the primary blue.
        Palette.SurfaceLighten = "#f6f6f6";
        // Each Darken and Lighten pair brackets its base colour: the blue gets #1c6a9f and
        // #4e9cd2, the red gets #b81924 and #ef515b.
        Palette.SurfacePrimaryDarken = "#1c6a9f";
        Palette.SurfacePrimaryLighten = "#4e9cd2";
        Palette.SurfaceSecondaryDarken = "#b81924";
        Palette.SurfaceSecondaryLighten = "#ef515b";
        Palette.SurfaceTertiaryDarken = "#1c6a9f";
        Palette.SurfaceTertiaryLighten = "#4e9cd2";
        Palette.SurfaceQuaternaryDarken = "#1c6a9f";
        Palette.SurfaceQuaternaryLighten = "#4e9cd2";
        Palette.PrimaryDarken = "#1c6a9f";
        Palette.PrimaryLighten = "#4e9cd2";
        Palette.SecondaryDarken = "#272727";
        Palette.SecondaryLighten = "#616161";
        Palette.TertiaryDarken = "#1c6a9f";
        Palette.TertiaryLighten = "#e1e1e1";
        Palette.QuaternaryDarken = "#bcbec4";
        Palette.QuaternaryLighten = "#e1e2e9";
        Palette.InfoDarken = "#1c6a9f";
        Palette.InfoLighten = "#4e9cd2";
        Palette.SuccessDarken = "#1c6a9f";
        Palette.SuccessLighten = "#4e9cd2";
        Palette.WarningDarken = "#b81924";
        Palette.WarningLighten = "#ef515b";
        Palette.ErrorDarken = "#b81924";
        Palette.ErrorLighten = "#ef515b";
        Palette.DarkDarken = "#4e9cd2";
        Palette.DarkLighten = "#d4d4d4";
        Palette.GrayDefault = "#9d9c9c";
        Palette.GrayLight = "#cecdcd";
        Palette.GrayLighter = "#e1e1e1";
        Palette.GrayLighten = "#d7d7d7";
        Palette.GrayDark = "#8d8c8c";
        Palette.GrayDarken = "#6d6d6d";
        Palette.GrayDarker = "#4e4e4e";
        // FontSize values are CSS length strings, mostly rem, and LineHeight values are unitless
        // multipliers of the font size. With a 16px root, Default is 0.875 * 16 = 14px text on 14
        // * 1.43 ≈ 20px lines.
        Typography.Default.FontFamily = "SourceSans3";
        Typography.Default.FontWeight = 400;
        Typography.Default.FontSize = ".875rem";
        Typography.Default.LineHeight = 1.43;
        Typography.Default.LetterSpacing = "0.01071em";
        Typography.Default.TextTransform = "none";
        // Headings H1 to H4 use Montserrat, while H5, H6 and most body styles use SourceSans3.
        Typography.H1.FontFamily = "Montserrat";
        Typography.H1.FontWeight = 600;
        Typography.H1.FontSize = "1.875rem";
        // A line height of 1.0 makes each line exactly as tall as the font size, for example 30px
        // for H1's 1.875rem at a 16px root.
        Typography.H1.LineHeight = 1.0;
        Typography.H1.LetterSpacing = "0";
        Typography.H1.TextTransform = "uppercase";
        Typography.H2.FontFamily = "Montserrat";
        Typography.H2.FontWeight = 600;
        Typography.H2.FontSize = "1.75rem";
        Typography.H2.LineHeight = 1.2;
        Typography.H2.LetterSpacing = "0";
        Typography.H2.TextTransform = "none";
        Typography.H3.FontFamily = "Montserrat";
        Typography.H3.FontWeight = 500;
        Typography.H3.FontSize = "1.625rem";
        Typography.H3.LineHeight = 1.2;
        Typography.H3.LetterSpacing = "0";
        Typography.H3.TextTransform = "uppercase";
        Typography.H4.FontFamily = "Montserrat";
        Typography.H4.FontWeight = 600;
        Typography.H4.FontSize = "1rem";
        Typography.H4.LineHeight = 1.265;
        Typography.H4.LetterSpacing = "0";
        Typography.H4.TextTransform = "uppercase";
        Typography.H5.FontFamily = "SourceSans3";
        Typography.H5.FontWeight = 600;
        Typography.H5.FontSize = "0.875rem";
        Typography.H5.LineHeight = 1.2;
        Typography.H5.LetterSpacing = "0";
        Typography.H5.TextTransform = "uppercase";
        Typography.H6.FontFamily = "SourceSans3";
        Typography.H6.FontWeight = 500;
        Typography.H6.FontSize = "1.125rem";
        Typography.H6.LineHeight = 1.2;
        Typography.H6.LetterSpacing = "0";
        Typography.H6.TextTransform = "none";
        Typography.Subtitle1.FontFamily = "SourceSans3";
        Typography.Subtitle1.FontWeight = 400;
        Typography.Subtitle1.FontSize = "1.125rem";
        Typography.Subtitle1.LineHeight = 1.35;
        Typography.Subtitle1.LetterSpacing = ".00938em";
        Typography.Subtitle1.TextTransform = "none";
        Typography.Subtitle2.FontFamily = "SourceSans3";
        Typography.Subtitle2.FontWeight = 500;
        Typography.Subtitle2.FontSize = ".875rem";
        Typography.Subtitle2.LineHeight = 1.15;
        Typography.Subtitle2.LetterSpacing = "0.00714em";
        Typography.Subtitle2.TextTransform = "none";
        Typography.Body1.FontFamily = "SourceSans3";
        Typography.Body1.FontWeight = 400;
        Typography.Body1.FontSize = "1rem";
        Typography.Body1.LineHeight = 1.5;
        Typography.Body1.LetterSpacing = "0.00938em";
        Typography.Body1.TextTransform = "none";
        Typography.Body2.FontFamily = "SourceSans3";
        Typography.Body2.FontWeight = 400;
        Typography.Body2.FontSize = ".875rem";
        Typography.Body2.LineHeight = 1.43;
        Typography.Body2.LetterSpacing = "0.01071em";
        Typography.Body2.TextTransform = "none";
        // Button is the only style set to OpenSans.
        Typography.Button.FontFamily = "OpenSans";
        Typography.Button.FontWeight = 500;
        Typography.Button.FontSize = "1.125rem";
        Typography.Button.LineHeight = 1.0;
        Typography.Button.LetterSpacing = "0.02857em";
        Typography.Button.TextTransform = "uppercase";
        Typography.Caption.FontFamily = "SourceSans3";
        Typography.Caption.FontWeight = 400;
        Typography.Caption.FontSize = "0.75rem";
        Typography.Caption.LineHeight = 1.66;
        Typography.Caption.LetterSpacing = "0.03333em";
        Typography.Caption.TextTransform = "none";
        Typography.Overline.FontFamily = "SourceSans3";
        Typography.Overline.FontWeight = 400;
        Typography.Overline.FontSize = "0.875rem";
        Typography.Overline.LineHeight = 2.66;
        Typography.Overline.LetterSpacing = "0.08333em";
        Typography.Overline.TextTransform = "none";
        Typography.ActionLink.FontFamily = "SourceSans3";
        Typography.ActionLink.FontWeight = 400;
        Typography.ActionLink.FontSize = "1rem";
        // ActionLink's line height of 0.8 is smaller than its font size, so its lines are shorter
        // than the text they hold.
        Typography.ActionLink.LineHeight = 0.8;
        Typography.ActionLink.LetterSpacing = "0.03333em";
        Typography.ActionLink.TextTransform = "none";
        // Buttons get a larger corner radius than the default for other elements.
        LayoutProperties.DefaultBorderRadius = "0.125rem";
        LayoutProperties.ButtonBorderRadius = "0.5rem";
        LayoutProperties.DrawerMiniWidthLeft = "56px";
        LayoutProperties.DrawerMiniWidthRight = "56px";
        LayoutProperties.DrawerWidthLeft = "240px";
        LayoutProperties.DrawerWidthRight = "240px";
        LayoutProperties.DrawerHeightTop = "320px";
        LayoutProperties.DrawerHeightBottom = "320px";
        LayoutProperties.AppbarHeight = "64px";
        Palette.DividerLight = "#dadada";
        Palette.LinesDefault = "rgba(0,0,0,.2)";
        // These three lines read the Appbar values that are current at this point, so they must
        // stay below the Appbar assignments. Moving them above would give the drawer whatever the
        // base class set instead.
        Palette.DrawerBackground = Palette.AppbarBackground;
        Palette.DrawerText = Palette.AppbarText;
        Palette.DrawerIcon = Palette.AppbarText;
        // OverlayLight and OverlayDark are given the same semi-transparent white.
        Palette.OverlayLight = "rgba(255,255,255,.5)";
        Palette.OverlayDark = "rgba(255,255,255,.5)";
    }

    /// <summary>
    /// Writes this theme's extra custom properties into the builder before the base class adds its
    /// own output, so these lines come first in the result.
    /// </summary>
    public override void SetStyle(StringBuilder builder)
    {
        // These three values are fixed literals, not palette entries, so palette changes in the
        // constructor leave them as they are.
        builder.AppendLine("--palette-secondary-hover: #434D96;");
        builder.AppendLine("--palette-link-active: #DCB133;");
        builder.AppendLine("--login-logo-height: 6rem;");
        // Palette.Secondary is assigned from a string in the constructor, yet it is formatted here
        // with ThemeColorOutputFormats.RGBA. The footer colour therefore follows Secondary,
        // written in RGBA form.
        builder.AppendLine($"--palette-footer:{Palette.Secondary.ToString(ThemeColorOutputFormats.RGBA)};");
        // Calling the base last adds its output after the custom lines above, while still using
        // the same builder.
        base.SetStyle(builder);
    }
}
