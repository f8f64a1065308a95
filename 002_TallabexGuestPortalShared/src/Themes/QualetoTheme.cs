/*
 * Builds a guest portal theme by writing fixed values into the scrollbar, palette, typography and
 * layout settings inherited from Theme, then adds extra CSS custom properties when the style sheet
 * is built. The constructor only stores values. SetStyle later reads Primary, Secondary, Surface,
 * DarkLighten and PrimaryContrastText at call time, so any palette change made after construction
 * still reaches the derived hover and footer variables. SetStyle writes its own lines into the
 * shared StringBuilder before handing it to the base implementation, so its declarations come
 * ahead of whatever the base appends.
 */
using System.Text;
using Tallabex.AspNetCore.WebAssembly.Theming;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;

namespace Tallabex.GuestPortal.Shared.Themes;

[ThemeName("0")]
public class QualetoTheme : Theme
{
    /// <summary>
    /// Every setting is a plain assignment to an inherited member. Order matters only where a
    /// member is assigned twice: the later value wins, as with the default font family set here and
    /// again in the typography block.
    /// </summary>
    public QualetoTheme()
    {
        // The scrollbar thumb uses the same teal as Brand and Primary, but each is a separate
        // literal, so a new brand colour has to be changed in every place.
        ScrollbarThumbBackground = "#009c9c";
        ScrollbarTrackBackground = "#f1f2f3";
        ScrollbarWidth = "10px";
        Typography.Default.FontFamily = "Roboto Condensed";

        // Logo and brand colours each pair a background with its text colour. White text sits on
        // the near-black logo and on the teal brand background.
        Palette.Logo = "#17191c";
        Palette.LogoText = "#ffffff";
        Palette.Brand = "#009c9c";
        Palette.BrandText = "#ffffff";

        //Defining some default colors
        Palette.Black = "#000000";
        Palette.White = "#ffffff";
        // Primary, Secondary and Tertiary share one teal, so components styled by any of them look
        // alike. Only Quaternary differs, a light grey paired with black text.
        Palette.Primary = "#009c9c";
        Palette.PrimaryContrastText = "#ffffff";
        Palette.Secondary = "#009c9c";
        Palette.SecondaryContrastText = "#ffffff";
        Palette.Tertiary = "#009c9c";
        Palette.TertiaryContrastText = "#ffffff";
        Palette.Quaternary = "#dcdee6";
        Palette.QuaternaryContrastText = "#000000";

        Palette.Info = "#ffffff";
        Palette.InfoContrastText = "#ffffff";
        Palette.Success = "#009c9c";
        Palette.SuccessContrastText = "#ffffff";
        Palette.Warning = "#f99e1a";
        Palette.WarningContrastText = "#000000"; //Notice that we changed the contrast text color for warnings to black since orange doesn't pop otherwise.
        Palette.Error = "#e41c30";
        Palette.ErrorContrastText = "#ffffff";
        Palette.Dark = "#009c9c";
        Palette.DarkContrastText ="#ffffff";

        Palette.TextPrimary = "#000000";

        // Background is the page colour behind white Surface panels, which carry black
        // SurfaceText.
        Palette.Background = "#f0eced";
        Palette.BackgroundGrey = "#e5e5e5";
        Palette.Surface = "#ffffff";
        Palette.SurfaceText = "#000000";
        Palette.AppbarBackground = "#009c9c";
        Palette.AppbarText = "#ffffff";

        Palette.SurfacePrimary = "#009c9c";
        Palette.SurfacePrimaryContrastText = "#ffffff";
        Palette.SurfaceSecondary = "#f99e1a";
        Palette.SurfaceSecondaryContrastText = "#000000";
        Palette.SurfaceTertiary = "#009c9c";
        Palette.SurfaceTertiaryContrastText = "#ffffff";
        Palette.SurfaceQuaternary = "#ffffff";
        Palette.SurfaceQuaternaryContrastText = "#000000";

        // Darken and Lighten variants are fixed hex values rather than values computed from their
        // base colours. Changing Primary therefore leaves PrimaryDarken and PrimaryLighten as they
        // are. SetStyle, by contrast, computes its hover shades from the base colours.
        Palette.SurfaceDarken = "#007c4a";
        Palette.SurfaceLighten = "#13905e";
        Palette.SurfacePrimaryDarken = "#007b85";
        Palette.SurfacePrimaryLighten = "#3cffcc";
        Palette.SurfaceSecondaryDarken = "#ce8215";
        Palette.SurfaceSecondaryLighten = "#faae41";
        Palette.SurfaceTertiaryDarken = "#007b85";
        Palette.SurfaceTertiaryLighten = "#3cffcc";
        Palette.SurfaceQuaternaryDarken = "#dedede";
        Palette.SurfaceQuaternaryLighten = "#f4f4f4";
        Palette.PrimaryDarken = "#007b85";
        Palette.PrimaryLighten = "#3cffcc";
        Palette.SecondaryDarken = "#007b85";
        Palette.SecondaryLighten = "#3cffcc";
        Palette.TertiaryDarken = "#007b85";
        Palette.TertiaryLighten = "#dedede";
        Palette.QuaternaryDarken = "#bcbec4";
        Palette.QuaternaryLighten = "#e1e2e9";
        Palette.InfoDarken = "#ebebeb";
        Palette.InfoLighten = "#f8f8f8";
        Palette.SuccessDarken = "#007b85";
        Palette.SuccessLighten = "#3cffcc";
        Palette.WarningDarken = "#e69218";
        Palette.WarningLighten = "#f9a52b";
        Palette.ErrorDarken = "#b21525";
        Palette.ErrorLighten = "#fce6e7";
        Palette.DarkDarken = "#007b85";
        Palette.DarkLighten = "#3cffcc";
        Palette.GrayDefault = "#a5a5a5";
        Palette.GrayLight = "#ffffff";
        Palette.GrayLighter = "#f7f7f7";
        Palette.GrayLighten = "#d8d8d8";
        Palette.GrayDark = "#007b85";
        Palette.GrayDarken = "#6e6e6e";
        Palette.GrayDarker = "#ffffff";


        // Font sizes are in rem, relative to the root font size. At a 16px root, .875rem is 14px.
        // The unitless line height 1.43 then gives lines of about 20px, and 0.01071em of letter
        // spacing is about 0.15px.
        Typography.Default.FontFamily = "Roboto Condensed";
        Typography.Default.FontWeight = 400;
        Typography.Default.FontSize = ".875rem";
        Typography.Default.LineHeight = 1.43;
        Typography.Default.LetterSpacing = "0.01071em";
        Typography.Default.TextTransform = "none";

        // H1 to H3 use TuskerGrotesk-Medium. A family name must match a font face the page
        // actually loads; otherwise the browser falls back to another font.
        Typography.H1.FontFamily = "TuskerGrotesk-Medium";
        Typography.H1.FontWeight = 400;
        Typography.H1.FontSize = "1.75rem";
        Typography.H1.LineHeight = 1.5;
        Typography.H1.LetterSpacing = "0";
        Typography.H1.TextTransform = "uppercase";

        Typography.H2.FontFamily = "TuskerGrotesk-Medium";
        Typography.H2.FontWeight = 400;
        Typography.H2.FontSize = "2rem";
        Typography.H2.LineHeight = 1.2;
        Typography.H2.LetterSpacing = "0";
        Typography.H2.TextTransform = "none";

        Typography.H3.FontFamily = "TuskerGrotesk-Medium";
        Typography.H3.FontWeight = 400;
        Typography.H3.FontSize = "1.75rem";
        Typography.H3.LineHeight = 1.2;
        Typography.H3.LetterSpacing = "0";
        Typography.H3.TextTransform = "none";

        Typography.H4.FontFamily = "Roboto Condensed";
        Typography.H4.FontWeight = 400;
        Typography.H4.FontSize = "1.5rem";
        Typography.H4.LineHeight = 1.265;
        Typography.H4.LetterSpacing = "0";
        Typography.H4.TextTransform = "none";

        Typography.H5.FontFamily = "Roboto Condensed";
        Typography.H5.FontWeight = 400;
        Typography.H5.FontSize = "1.25rem";
        Typography.H5.LineHeight = 1.2;
        Typography.H5.LetterSpacing = "0";
        Typography.H5.TextTransform = "none";

        Typography.H6.FontFamily = "Roboto Condensed";
        Typography.H6.FontWeight = 400;
        Typography.H6.FontSize = "1rem";
        Typography.H6.LineHeight = 1.2;
        Typography.H6.LetterSpacing = "0";
        Typography.H6.TextTransform = "none";

        Typography.Subtitle1.FontFamily = "Roboto Condensed";
        Typography.Subtitle1.FontWeight = 400;
        Typography.Subtitle1.FontSize = "1.125rem";
        Typography.Subtitle1.LineHeight = 1.35;
        Typography.Subtitle1.LetterSpacing = ".00938em";
        Typography.Subtitle1.TextTransform = "none";

        Typography.Subtitle2.FontFamily = "Roboto Condensed";
        Typography.Subtitle2.FontWeight = 500;
        Typography.Subtitle2.FontSize = ".875rem";
        Typography.Subtitle2.LineHeight = 1.15;
        Typography.Subtitle2.LetterSpacing = "0.00714em";
        Typography.Subtitle2.TextTransform = "none";

        Typography.Body1.FontFamily = "Roboto Condensed";
        Typography.Body1.FontWeight = 400;
        Typography.Body1.FontSize = "1rem";
        Typography.Body1.LineHeight = 1.5;
        Typography.Body1.LetterSpacing = "0.00938em";
        Typography.Body1.TextTransform = "none";

        Typography.Body2.FontFamily = "Roboto Condensed";
        Typography.Body2.FontWeight = 400;
        Typography.Body2.FontSize = ".875rem";
        Typography.Body2.LineHeight = 1.43;
        Typography.Body2.LetterSpacing = "0.01071em";
        Typography.Body2.TextTransform = "none";

        // Buttons are uppercase with wider spacing: 0.02857em at 14px is about 0.4px between
        // letters.
        Typography.Button.FontFamily = "Roboto Condensed";
        Typography.Button.FontWeight = 500;
        Typography.Button.FontSize = ".875rem";
        Typography.Button.LineHeight = 1.5;
        Typography.Button.LetterSpacing = "0.02857em";
        Typography.Button.TextTransform = "uppercase";

        Typography.Caption.FontFamily = "Roboto Condensed";
        Typography.Caption.FontWeight = 400;
        Typography.Caption.FontSize = "0.812rem";
        Typography.Caption.LineHeight = 1.66;
        Typography.Caption.LetterSpacing = "0.03333em";
        Typography.Caption.TextTransform = "none";

        Typography.Overline.FontFamily = "Roboto Condensed";
        Typography.Overline.FontWeight = 400;
        Typography.Overline.FontSize = "1rem";
        Typography.Overline.LineHeight = 2.66;
        Typography.Overline.LetterSpacing = "0em";
        Typography.Overline.TextTransform = "none";

        Typography.ActionLink.FontFamily = "Roboto Condensed";
        Typography.ActionLink.FontWeight = 400;
        Typography.ActionLink.FontSize= "0.75rem";
        Typography.ActionLink.LineHeight = 1.66;
        Typography.ActionLink.LetterSpacing = "0.03333em";
        Typography.ActionLink.TextTransform = "none";

        // At a 16px root, the default radius of 0.125rem is 2px, while buttons get a rounder
        // 0.5rem, or 8px.
        LayoutProperties.DefaultBorderRadius = "0.125rem";
        LayoutProperties.ButtonBorderRadius = "0.5rem";

        // Drawer and app bar sizes are fixed pixels, so unlike the rem-based typography they do
        // not scale with the root font size.
        LayoutProperties.DrawerMiniWidthLeft = "56px";
        LayoutProperties.DrawerMiniWidthRight = "56px";
        LayoutProperties.DrawerWidthLeft = "240px";
        LayoutProperties.DrawerWidthRight = "240px";
        LayoutProperties.DrawerHeightTop = "320px";
        LayoutProperties.DrawerHeightBottom = "320px";
        LayoutProperties.AppbarHeight = "64px";

        Palette.DividerLight = "#eee";
        // The overlay colours are white at alpha .5, half transparent over whatever lies beneath.
        Palette.OverlayLight = "rgba(255,255,255,.5)";
        Palette.OverlayDark = "rgba(255,255,255,.5)";

        Header.Affix = true;
    }

    /// <summary>
    /// Each appended line must be a complete CSS custom property declaration ending in a semicolon.
    /// The same builder goes on to the base class, so a malformed line would sit inside the
    /// combined output.
    /// </summary>
    public override void SetStyle(StringBuilder builder)
    {
        // The active link colour is a literal and does not follow the palette.
        builder.AppendLine("--palette-link-active: #008751;");
        // Hover shades are computed from the palette as it stands when SetStyle runs. The .2f
        // passed here asks for twice the darkening amount of the .1f used for the surface hover.
        builder.AppendLine($"--palette-primary-hover:{Palette.Primary.Darken(.2f)};");
        builder.AppendLine($"--palette-secondary-hover:{Palette.Secondary.Darken(.2f)};");
        // DarkLighten is passed through ToThemeColor before Darken, unlike the palette members
        // darkened directly in the other lines. Its 0.05f is the smallest adjustment in this
        // method.
        builder.AppendLine($"--palette-dark-hover:{Palette.DarkLighten.ToThemeColor().Darken(0.05f)};");
        builder.AppendLine($"--palette-surface-hover:{Palette.Surface.Darken(.1f)};");
        // The footer colours are written with ThemeColorOutputFormats.HEX explicitly. The hover
        // lines instead interpolate the Darken result in its default string form.
        builder.AppendLine($"--palette-footer:{Palette.Primary.ToString(ThemeColorOutputFormats.HEX)};");
        builder.AppendLine($"--palette-footer-text:{Palette.PrimaryContrastText.ToString(ThemeColorOutputFormats.HEX)};");
        // The base call comes last, so the custom declarations above precede everything the base
        // appends to the same builder.
        base.SetStyle(builder);
    }
}
