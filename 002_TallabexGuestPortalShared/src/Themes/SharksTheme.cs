/*
 * Defines a site theme whose constructor writes fixed literal values over the inherited scrollbar,
 * palette, typography and layout settings. SetStyle adds two CSS custom properties to the style
 * text and then hands the same builder to the base class. The type is tagged with the name string
 * "13" through ThemeName. Every value is a plain string or number with no calculation, so changing
 * one setting never changes any other.
 */
using System.Text;
using Tallabex.AspNetCore.WebAssembly.Theming;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;

namespace Tallabex.GuestPortal.Shared.Themes;

/// <summary>
/// Registers the theme under the string "13", not under a name built from the class name.
/// </summary>
[ThemeName("13")]
public class SharksTheme: Theme
{
    /// <summary>
    /// The base Theme constructor runs before this body, so each assignment here overwrites
    /// whatever default Theme sets. Every new instance starts from the same values.
    /// </summary>
    public SharksTheme()
    {
        // Sets a light thumb on a black track, 10px wide.
        ScrollbarThumbBackground = "#f1f2f3";
        ScrollbarTrackBackground = "#000";
        ScrollbarWidth = "10px";
        // The drawer uses a near-black background with white text and icons.
        Palette.DrawerBackground = "#1b1b1b";

        Palette.DrawerText = "#fff";

        Palette.DrawerIcon = "#fff";

        Palette.Logo = "#000000";

        Palette.LogoText = "#ffffff";

        // Brand and Primary both hold #1b1b1b, but the app bar uses #000000. These are separate
        // assignments, so a new brand color has to be entered in each one that should follow it.
        Palette.Brand = "#1b1b1b";

        Palette.BrandText = "#ffffff";

        Palette.Black = "#000000";

        Palette.White = "#ffffff";

        Palette.Primary = "#1b1b1b";

        Palette.PrimaryContrastText = "#ffffff";

        // The same literal is reused below as SurfaceDarken.
        Palette.Secondary = "#947a58";

        Palette.SecondaryContrastText = "#ffffff";

        Palette.Tertiary = "#f6f6f6";

        Palette.TertiaryContrastText = "#000000";

        Palette.Quaternary = "#f6f6f6";

        Palette.QuaternaryContrastText = "#828282";

        Palette.Info = "#da322f";

        Palette.InfoContrastText = "#ffffff";

        Palette.Success = "#068e2c";

        Palette.SuccessContrastText = "#ffffff";

        // Warning pairs with black contrast text, while most other states here use white.
        Palette.Warning = "#f97600";

        Palette.WarningContrastText = "#000000";

        Palette.Error = "#e30613";

        Palette.ErrorContrastText = "#ffffff";

        Palette.Dark = "#2e2e2c";

        Palette.DarkContrastText = "#ffffff";

        Palette.TextPrimary = "#1d1d1b";

        Palette.Background = "#f8f8f8";

        Palette.BackgroundGrey = "#f8f8f8";

        Palette.Surface = "#ffffff";

        Palette.SurfaceText = "#000000";

        Palette.AppbarBackground = "#000000";

        Palette.AppbarText = "#ffffff";

        Palette.SurfacePrimary = "#eceff1";

        Palette.SurfacePrimaryContrastText = "#000000";

        Palette.SurfaceSecondary = "#494949";

        Palette.SurfaceSecondaryContrastText = "#f8f8f8";

        Palette.SurfaceTertiary = "#e8e8e8";

        Palette.SurfaceTertiaryContrastText = "#000000";

        Palette.SurfaceQuaternary = "#494949";

        Palette.SurfaceQuaternaryContrastText = "#ffffff";

        // The Darken and Lighten shades are hand-picked literals, not computed from their base
        // colors. Changing a base color such as Secondary leaves its variants, for example
        // SecondaryDarken #776247, as they are.
        Palette.SurfaceDarken = "#947a58";

        Palette.SurfaceLighten = "#f6f6f6";

        Palette.SurfacePrimaryDarken = "#bdbdbd";

        Palette.SurfacePrimaryLighten = "#f6f6f6";

        Palette.SurfaceSecondaryDarken = "#f6f6f6";

        Palette.SurfaceSecondaryLighten = "#4f4f4f";

        Palette.SurfaceTertiaryDarken = "#494949";

        Palette.SurfaceTertiaryLighten = "#ebebeb";

        Palette.SurfaceQuaternaryDarken = "#000000";

        Palette.SurfaceQuaternaryLighten = "#e1e1e1";

        Palette.PrimaryDarken = "#000000";

        Palette.PrimaryLighten = "#494949";

        Palette.SecondaryDarken = "#776247";

        Palette.SecondaryLighten = "#ad9a7e";

        Palette.TertiaryDarken = "#cccccc";

        Palette.TertiaryLighten = "#e1e1e1";

        Palette.QuaternaryDarken = "#e1e1e1";

        Palette.QuaternaryLighten = "#e8e8e8";

        Palette.InfoDarken = "#c92e2b";

        Palette.InfoLighten = "#dc413e";

        Palette.SuccessDarken = "#047123";

        Palette.SuccessLighten = "#38a456";

        Palette.WarningDarken = "#faad14";

        Palette.WarningLighten = "#f3f0dc";

        Palette.ErrorDarken = "#b80000";

        Palette.ErrorLighten = "#fce6e7";

        Palette.DarkDarken = "#1d1d1b";

        Palette.DarkLighten = "#494949";

        // The gray scale is also a set of fixed literals.
        Palette.GrayDefault = "#9d9c9c";

        Palette.GrayLight = "#d8d8d8";

        Palette.GrayLighter = "#f6f6f6";

        Palette.GrayLighten = "#cccccc";

        Palette.GrayDark = "#e1e1e1";

        Palette.GrayDarken = "#bdbdbd";

        Palette.GrayDarker = "#e8e8e8";

        // Each typography variant gets the same six properties. Headings, subtitles, Body1 and
        // ActionLink use Anton. Default, Body2, Button, Caption and Overline use Helvetica.
        Typography.Default.FontFamily = "Helvetica";
        // FontWeight and LineHeight are numbers, and LineHeight is unitless, so it scales with the
        // font size. The other properties are strings that carry their own CSS units.
        Typography.Default.FontWeight = 100;
        Typography.Default.FontSize = "0.875rem";
        Typography.Default.LineHeight = 1.4;
        Typography.Default.LetterSpacing = "0.019em";
        Typography.Default.TextTransform = "none";

        // H1, H4, Button, Overline and ActionLink are upper-cased. All other variants use "none".
        Typography.H1.FontFamily = "Anton";
        Typography.H1.FontWeight = 500;
        Typography.H1.FontSize = "2.25rem";
        Typography.H1.LineHeight = 1.1;
        Typography.H1.LetterSpacing = "0.025em";
        Typography.H1.TextTransform = "uppercase";

        Typography.H2.FontFamily = "Anton";
        Typography.H2.FontWeight = 100;
        Typography.H2.FontSize = "1.75rem";
        Typography.H2.LineHeight = 1;
        Typography.H2.LetterSpacing = "0.025em";
        Typography.H2.TextTransform = "none";

        Typography.H3.FontFamily = "Anton";
        Typography.H3.FontWeight = 100;
        Typography.H3.FontSize = "1.5rem";
        Typography.H3.LineHeight = 1.4;
        Typography.H3.LetterSpacing = "0.025em";
        Typography.H3.TextTransform = "none";

        Typography.H4.FontFamily = "Anton";
        Typography.H4.FontWeight = 100;
        Typography.H4.FontSize = "1rem";
        Typography.H4.LineHeight = 1;
        Typography.H4.LetterSpacing = "0.025em";
        Typography.H4.TextTransform = "uppercase";

        Typography.H5.FontFamily = "Anton";
        Typography.H5.FontWeight = 100;
        Typography.H5.FontSize = "0.875rem";
        Typography.H5.LineHeight = 1;
        Typography.H5.LetterSpacing = "0.062em";
        Typography.H5.TextTransform = "none";

        Typography.H6.FontFamily = "Anton";
        Typography.H6.FontWeight = 200;
        Typography.H6.FontSize = "0.75rem";
        Typography.H6.LineHeight = 1.5;
        Typography.H6.LetterSpacing = "0.025em";
        Typography.H6.TextTransform = "none";

        Typography.Subtitle1.FontFamily = "Anton";
        Typography.Subtitle1.FontWeight = 100;
        Typography.Subtitle1.FontSize = "1rem";
        Typography.Subtitle1.LineHeight = 1.5;
        Typography.Subtitle1.LetterSpacing = "0.05em";
        Typography.Subtitle1.TextTransform = "none";

        Typography.Subtitle2.FontFamily = "Anton";
        Typography.Subtitle2.FontWeight = 100;
        // ".875rem" is the same length as 0.875rem in CSS.
        Typography.Subtitle2.FontSize = ".875rem";
        Typography.Subtitle2.LineHeight = 1.5;
        Typography.Subtitle2.LetterSpacing = "0.00714em";
        Typography.Subtitle2.TextTransform = "none";

        Typography.Body1.FontFamily = "Anton";
        Typography.Body1.FontWeight = 100;
        Typography.Body1.FontSize = "1rem";
        Typography.Body1.LineHeight = 1.25;
        Typography.Body1.LetterSpacing = "0.019em";
        Typography.Body1.TextTransform = "none";

        Typography.Body2.FontFamily = "Helvetica";
        Typography.Body2.FontWeight = 100;
        Typography.Body2.FontSize = "0.75rem";
        Typography.Body2.LineHeight = 1.5;
        Typography.Body2.LetterSpacing = "0.006em";
        Typography.Body2.TextTransform = "none";

        Typography.Button.FontFamily = "Helvetica";
        Typography.Button.FontWeight = 100;
        Typography.Button.FontSize = "0.875rem";
        Typography.Button.LineHeight = 1;
        Typography.Button.LetterSpacing = "0.062em";
        Typography.Button.TextTransform = "uppercase";

        Typography.Caption.FontFamily = "Helvetica";
        Typography.Caption.FontWeight = 100;
        Typography.Caption.FontSize = "0.75rem";
        Typography.Caption.LineHeight = 1.125;
        Typography.Caption.LetterSpacing = "0.025em";
        Typography.Caption.TextTransform = "none";

        Typography.Overline.FontFamily = "Helvetica";
        Typography.Overline.FontWeight = 100;
        Typography.Overline.FontSize = "0.75rem";
        // A line height below 1 makes each line shorter than the font size. For example, 0.75rem ×
        // 0.719 gives about 0.539rem.
        Typography.Overline.LineHeight = 0.719;
        Typography.Overline.LetterSpacing = "0.125em";
        Typography.Overline.TextTransform = "uppercase";

        Typography.ActionLink.FontFamily = "Anton";
        Typography.ActionLink.FontWeight = 100;
        Typography.ActionLink.FontSize = "0.875rem";
        Typography.ActionLink.LineHeight = 0.875;
        Typography.ActionLink.LetterSpacing = "0.072em";
        Typography.ActionLink.TextTransform = "uppercase";

        // Buttons get a larger radius (.5rem) than the general default (0.125rem). The mini
        // drawers are 56px, the full side drawers are 240px, and the top and bottom drawers are
        // 320px.
        LayoutProperties.DefaultBorderRadius = "0.125rem";
        LayoutProperties.ButtonBorderRadius = ".5rem";
        LayoutProperties.DrawerMiniWidthLeft = "56px";
        LayoutProperties.DrawerMiniWidthRight = "56px";
        LayoutProperties.DrawerWidthLeft = "240px";
        LayoutProperties.DrawerWidthRight = "240px";
        LayoutProperties.DrawerHeightTop = "320px";
        LayoutProperties.DrawerHeightBottom = "320px";
        LayoutProperties.AppbarHeight = "64px";

        // The overlays use rgba alpha values: a white wash at 50% and a black shade at 20%.
        Palette.DividerLight = "#dadada" ;
        Palette.OverlayLight = "rgba(255,255,255,.5)";
        Palette.OverlayDark = "rgba(0,0,0,.2)";
    }

    /// <summary>
    /// Writes the theme's own CSS declarations into the shared builder and then calls the base.
    /// Because of that order, these two lines come before anything the base appends. AppendLine
    /// ends each declaration with a newline.
    /// </summary>
    public override void SetStyle(StringBuilder builder)
    {
        // The active link color is set only here and has no matching Palette field. The heading
        // family repeats the "Anton" used by the heading typography, so changing the heading fonts
        // in the constructor does not change this variable.
        builder.AppendLine("--palette-link-active: #ed1d25;");
        builder.AppendLine("--heading-family: Anton;");
        base.SetStyle(builder);
    }
}
