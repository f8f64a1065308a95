/*
 * Sets up a theme registered through the ThemeName attribute that fills the inherited Palette,
 * Typography and LayoutProperties settings with fixed values in its constructor. Most accent
 * colours use one blue with a darker and a lighter shade, while Warning, Error and
 * SurfaceSecondary use a red family. SetStyle later writes CSS custom property lines into a shared
 * StringBuilder and then hands the same builder to the base class. The constructor must have run
 * before SetStyle, since the footer variable is computed from the Secondary colour it sets.
 */
using System.Text;
using Tallabex.AspNetCore.WebAssembly.Theming;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;

namespace Tallabex.GuestPortal.Shared.Themes;

[ThemeName("15")]
public class GarmerexTheme: Theme
{
    /// <summary>
    /// In C# the base Theme constructor runs before this body, so every value assigned here
    /// replaces whatever the base class set for the same property.
    /// </summary>
    public GarmerexTheme()
    {

        ScrollbarThumbBackground = "#14a0c8";
        ScrollbarWidth = "12px";

        Header.Affix = true;

        Palette.Logo = "#14a0c8";
        Palette.LogoText = "#ffffff";

        Palette.Brand = "#14a0c8";
        Palette.BrandText = "#ffffff";

        Palette.Black = "#000000";
        Palette.White = "#ffffff";

        Palette.Primary = "#14a0c8";
        Palette.PrimaryContrastText = "#ffffff";

        Palette.Secondary = "#14a0c8";
        Palette.SecondaryContrastText = "#ffffff";

        Palette.Tertiary = "#14a0c8";
        Palette.TertiaryContrastText = "#ffffff";

        Palette.Quaternary = "#dcdee6";
        Palette.QuaternaryContrastText = "#000000";

        Palette.Info = "#14a0c8";
        Palette.InfoContrastText = "#ffffff";

        Palette.Success = "#14a0c8";
        Palette.SuccessContrastText = "#ffffff";

        // Warning and Error get the same red and the same darken and lighten shades, so the two
        // states look identical in this theme.
        Palette.Warning = "#eb212e";
        Palette.WarningContrastText = "#ffffff";

        Palette.Error = "#eb212e";
        Palette.ErrorContrastText = "#ffffff";

        // DarkContrastText is a darker grey than the Dark background it sits on, unlike the other
        // pairs where contrast text is white or black.
        Palette.Dark = "#a5a5a5";
        Palette.DarkContrastText = "#323232";

        Palette.TextPrimary = "#000000";
        Palette.Background = "#fafafa";
        Palette.BackgroundGrey = "#f8f8f8";
        Palette.Surface = "#ffffff";
        Palette.SurfaceText = "#000000";

        Palette.AppbarBackground = "#14a0c8";
        Palette.AppbarText = "#ffffff";

        Palette.SurfacePrimary = "#14a0c8";
        Palette.SurfacePrimaryContrastText = "#ffffff";

        Palette.SurfaceSecondary = "#eb212e";
        Palette.SurfaceSecondaryContrastText = "#ffffff";

        Palette.SurfaceTertiary = "#14a0c8";
        Palette.SurfaceTertiaryContrastText = "#ffffff";

        Palette.SurfaceQuaternary = "#14a0c8";
        Palette.SurfaceQuaternaryContrastText = "#ffffff";

        Palette.SurfaceDarken = "#14a0c8";
        Palette.SurfaceLighten = "#f6f6f6";

        // Each Darken and Lighten pair is a darker and a lighter shade of its base colour, for
        // example #1081a2 and #40b1d2 around the primary #14a0c8; keep them in step when changing
        // a base colour.
        Palette.SurfacePrimaryDarken = "#1081a2";
        Palette.SurfacePrimaryLighten = "#40b1d2";

        Palette.SurfaceSecondaryDarken = "#b81924";
        Palette.SurfaceSecondaryLighten = "#ef515b";

        Palette.SurfaceTertiaryDarken = "#1081a2";
        Palette.SurfaceTertiaryLighten = "#40b1d2";

        Palette.SurfaceQuaternaryDarken = "#1081a2";
        Palette.SurfaceQuaternaryLighten = "#40b1d2";

        Palette.PrimaryDarken = "#1081a2";
        Palette.PrimaryLighten = "#40b1d2";

        Palette.SecondaryDarken = "#1081a2";
        Palette.SecondaryLighten = "#40b1d2";

        Palette.TertiaryDarken = "#1081a2";
        // TertiaryLighten reuses the grey #e1e1e1 also given to GrayLighter instead of a blue
        // tint.
        Palette.TertiaryLighten = "#e1e1e1";

        Palette.QuaternaryDarken = "#bcbec4";
        Palette.QuaternaryLighten = "#e1e2e9";

        Palette.InfoDarken = "#1081a2";
        Palette.InfoLighten = "#40b1d2";

        Palette.SuccessDarken = "#1081a2";
        Palette.SuccessLighten = "#40b1d2";

        Palette.WarningDarken = "#b81924";
        Palette.WarningLighten = "#ef515b";

        Palette.ErrorDarken = "#b81924";
        Palette.ErrorLighten = "#ef515b";

        Palette.DarkDarken = "#7f7f7f";
        Palette.DarkLighten = "#d4d4d4";

        Palette.GrayDefault = "#9d9c9c";
        Palette.GrayLight = "#cecdcd";
        Palette.GrayLighter = "#e1e1e1";
        Palette.GrayLighten = "#d7d7d7";
        Palette.GrayDark = "#8d8c8c";
        Palette.GrayDarken = "#40b1d2";
        Palette.GrayDarker = "#4e4e4e";

        // Each typography entry sets six values: family, numeric weight, size in rem, a unitless
        // line-height multiplier, letter spacing in em and a CSS text-transform keyword.
        Typography.Default.FontFamily = "Arial";
        Typography.Default.FontWeight = 400;
        Typography.Default.FontSize = ".875rem";
        Typography.Default.LineHeight = 1.43;
        Typography.Default.LetterSpacing = "0.01071em";
        Typography.Default.TextTransform = "none";

        // At a 16px root font size, 1.875rem gives a 30px heading, and line height 1.0 makes the
        // line box exactly that tall.
        Typography.H1.FontFamily = "Roboto Condensed";
        Typography.H1.FontWeight = 600;
        Typography.H1.FontSize = "1.875rem";
        Typography.H1.LineHeight = 1.0;
        Typography.H1.LetterSpacing = "0";
        Typography.H1.TextTransform = "uppercase";

        Typography.H2.FontFamily = "Times New Roman";
        Typography.H2.FontWeight = 600;
        Typography.H2.FontSize = "1.75rem";
        Typography.H2.LineHeight = 1.2;
        Typography.H2.LetterSpacing = "0";
        Typography.H2.TextTransform = "none";

        Typography.H3.FontFamily = "Tahoma";
        Typography.H3.FontWeight = 500;
        Typography.H3.FontSize = "1.625rem";
        Typography.H3.LineHeight = 1.2;
        Typography.H3.LetterSpacing = "0";
        Typography.H3.TextTransform = "none";

        Typography.H4.FontFamily = "Tahoma";
        Typography.H4.FontWeight = 600;
        Typography.H4.FontSize = "1rem";
        Typography.H4.LineHeight = 1.265;
        Typography.H4.LetterSpacing = "0";
        Typography.H4.TextTransform = "uppercase";

        Typography.H5.FontFamily = "Arial";
        Typography.H5.FontWeight = 600;
        Typography.H5.FontSize = "0.875rem";
        Typography.H5.LineHeight = 1.2;
        Typography.H5.LetterSpacing = "0";
        Typography.H5.TextTransform = "uppercase";

        Typography.H6.FontFamily = "Arial";
        Typography.H6.FontWeight = 500;
        Typography.H6.FontSize = "1.125rem";
        Typography.H6.LineHeight = 1.2;
        Typography.H6.LetterSpacing = "0";
        Typography.H6.TextTransform = "none";

        Typography.Subtitle1.FontFamily = "Arial";
        Typography.Subtitle1.FontWeight = 400;
        Typography.Subtitle1.FontSize = "1.125rem";
        Typography.Subtitle1.LineHeight = 1.35;
        Typography.Subtitle1.LetterSpacing = ".00938em";
        Typography.Subtitle1.TextTransform = "none";

        Typography.Subtitle2.FontFamily = "Arial";
        Typography.Subtitle2.FontWeight = 500;
        Typography.Subtitle2.FontSize = ".875rem";
        Typography.Subtitle2.LineHeight = 1.15;
        Typography.Subtitle2.LetterSpacing = "0.00714em";
        Typography.Subtitle2.TextTransform = "none";

        Typography.Body1.FontFamily = "Times New Roman";
        Typography.Body1.FontWeight = 400;
        Typography.Body1.FontSize = "1rem";
        Typography.Body1.LineHeight = 1.5;
        Typography.Body1.LetterSpacing = "0.00938em";
        Typography.Body1.TextTransform = "none";

        Typography.Body2.FontFamily = "Arial";
        Typography.Body2.FontWeight = 400;
        Typography.Body2.FontSize = ".875rem";
        Typography.Body2.LineHeight = 1.43;
        Typography.Body2.LetterSpacing = "0.01071em";
        Typography.Body2.TextTransform = "none";

        // The button text size of 1.125rem is larger than the 1rem used by Body1, and its text is
        // uppercased.
        Typography.Button.FontFamily = "Tahoma";
        Typography.Button.FontWeight = 500;
        Typography.Button.FontSize = "1.125rem";
        Typography.Button.LineHeight = 1.0;
        Typography.Button.LetterSpacing = "0.02857em";
        Typography.Button.TextTransform = "uppercase";

        Typography.Caption.FontFamily = "Arial";
        Typography.Caption.FontWeight = 400;
        Typography.Caption.FontSize = "0.75rem";
        Typography.Caption.LineHeight = 1.66;
        Typography.Caption.LetterSpacing = "0.03333em";
        Typography.Caption.TextTransform = "none";

        Typography.Overline.FontFamily = "Arial";
        Typography.Overline.FontWeight = 400;
        Typography.Overline.FontSize = "0.875rem";
        Typography.Overline.LineHeight = 2.66;
        Typography.Overline.LetterSpacing = "0.08333em";
        Typography.Overline.TextTransform = "none";

        Typography.ActionLink.FontFamily = "Tahoma";
        Typography.ActionLink.FontWeight = 400;
        Typography.ActionLink.FontSize = "1rem";
        Typography.ActionLink.LineHeight = 0.8;
        Typography.ActionLink.LetterSpacing = "0.03333em";
        Typography.ActionLink.TextTransform = "none";

        // Layout values are strings carrying their CSS units, so a value needs its unit, such as
        // px or rem, when changed.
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

        // The drawer colours read the appbar values assigned above, so these lines must stay after
        // those assignments; moved earlier they would take whatever the base class had set.
        Palette.DrawerBackground = Palette.AppbarBackground;
        Palette.DrawerText = Palette.AppbarText;
        Palette.DrawerIcon = Palette.AppbarText;
        // OverlayLight and OverlayDark are both white at half opacity, so the two overlays render
        // the same.
        Palette.OverlayLight = "rgba(255,255,255,.5)";
        Palette.OverlayDark = "rgba(255,255,255,.5)";

    }
    /// <summary>
    /// Writes this theme's extra CSS custom properties into the builder, then lets the base class
    /// append its own output after them. The hover and link-active colours are fixed hex values not
    /// taken from Palette, so palette changes do not affect them.
    /// </summary>
    public override void SetStyle(StringBuilder builder)
    {
        builder.AppendLine("--palette-secondary-hover: #434D96;");
        builder.AppendLine("--palette-link-active: #DCB133;");
        builder.AppendLine("--login-logo-height: 6rem;");
        // The footer colour is read from Palette.Secondary when SetStyle runs and written in RGBA
        // form; with the constructor value #14a0c8 it is the RGBA form of that blue, and any later
        // change to Secondary shows up here.
        builder.AppendLine($"--palette-footer:{Palette.Secondary.ToString(ThemeColorOutputFormats.RGBA)};");
        // Base output goes after the lines above; if it emits a declaration with one of the same
        // names in the same block, the later declaration wins under CSS rules.
        base.SetStyle(builder);
    }
}
