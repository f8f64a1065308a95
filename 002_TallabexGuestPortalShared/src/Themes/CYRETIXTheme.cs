/*
 * Defines one theme: the constructor fills the inherited Palette, Typography, LayoutProperties and
 * Header settings with fixed CSS values, and SetStyle later turns some of those values into extra
 * CSS custom properties. SetStyle reads the palette when it runs, so the derived hover and footer
 * colours always follow whatever the constructor assigned. SetStyle writes its own lines first and
 * then hands the same StringBuilder to the base Theme, which adds its output after them.
 */
using System.Text;
using Tallabex.AspNetCore.Components.WebAssembly;
using Tallabex.AspNetCore.WebAssembly.Theming;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;

namespace Tallabex.GuestPortal.Shared.Themes;

/// <summary>
/// The attribute attaches the name string "9" to this theme class, exactly as written.
/// </summary>
[ThemeName("9")]
public class CYRETIXTheme : Theme
{
    /// <summary>
    /// Every value here is a CSS string or number placed directly into inherited theme settings,
    /// with no validation, so any typo reaches the generated stylesheet unchanged.
    /// </summary>
    public CYRETIXTheme()
    {
        ScrollbarThumbBackground = "#f1f2f3";
        ScrollbarTrackBackground = "#000";
        ScrollbarWidth = "10px";
        
        Palette.Logo = "#000000";
        Palette.LogoText = "#ffffff";
        Palette.Brand = "#1b1b1b";
        Palette.BrandText = "#ffffff";
        Palette.Black = "#000000";
        Palette.White = "#ffffff";
        // Primary and Secondary hold the same colour, and so do their Darken and Lighten variants
        // further down, but they are separate settings, so editing one leaves the other unchanged.
        Palette.Primary = "#00893e";
        Palette.PrimaryContrastText = "#ffffff";
        Palette.Secondary = "#00893e";
        Palette.SecondaryContrastText = "#ffffff";
        Palette.Tertiary = "#f6f6f6";
        Palette.TertiaryContrastText = "#000000";
        Palette.Quaternary = "#f6f6f6";
        Palette.QuaternaryContrastText = "#828282";
        Palette.Info = "#da322f";
        Palette.InfoContrastText = "#ffffff";
        Palette.Success = "#00893e";
        Palette.SuccessContrastText = "#ffffff";
        Palette.Warning = "#f97600";
        Palette.WarningContrastText = "#000000";
        Palette.Error = "#e30613";
        Palette.ErrorContrastText = "#ffffff";
        Palette.Dark = "#f4fce3";
        Palette.DarkContrastText = "#000000";
        Palette.TextPrimary = "#1d1d1b";
        Palette.Background = "#f2f4f3";
        Palette.BackgroundGrey = "#f8f8f8";
        Palette.Surface = "#ffffff";
        Palette.SurfaceText = "#000000";
        Palette.AppbarBackground = "#ffffff";
        Palette.AppbarText = "#011f44";
        Palette.SurfacePrimary = "#eceff1";
        Palette.SurfacePrimaryContrastText = "#000000";
        Palette.SurfaceSecondary = "#494949";
        Palette.SurfaceSecondaryContrastText = "#f8f8f8";
        Palette.SurfaceTertiary = "#e8e8e8";
        Palette.SurfaceTertiaryContrastText = "#000000";
        Palette.SurfaceQuaternary = "#494949";
        Palette.SurfaceQuaternaryContrastText = "#ffffff";
        // SurfaceDarken reuses the Primary colour value as a literal instead of reading
        // Palette.Primary, so it does not change when Primary changes.
        Palette.SurfaceDarken = "#00893e";
        Palette.SurfaceLighten = "#f6f6f6";
        Palette.SurfacePrimaryDarken = "#bdbdbd";
        Palette.SurfacePrimaryLighten = "#f6f6f6";
        Palette.SurfaceSecondaryDarken = "#f6f6f6";
        Palette.SurfaceSecondaryLighten = "#4f4f4f";
        Palette.SurfaceTertiaryDarken = "#494949";
        Palette.SurfaceTertiaryLighten = "#ebebeb";
        Palette.SurfaceQuaternaryDarken = "#000000";
        Palette.SurfaceQuaternaryLighten = "#e1e1e1";
        Palette.PrimaryDarken = "#006d31";
        Palette.PrimaryLighten = "#12c35a";
        Palette.SecondaryDarken = "#006d31";
        Palette.SecondaryLighten = "#12c35a";
        Palette.TertiaryDarken = "#cccccc";
        Palette.TertiaryLighten = "#e1e1e1";
        Palette.QuaternaryDarken = "#e1e1e1";
        Palette.QuaternaryLighten = "#e8e8e8";
        Palette.InfoDarken = "#c92e2b";
        Palette.InfoLighten = "#dc413e";
        Palette.SuccessDarken = "#006d31";
        Palette.SuccessLighten = "#33a165";
        Palette.WarningDarken = "#faad14";
        Palette.WarningLighten = "#f3f0dc";
        Palette.ErrorDarken = "#b80000";
        Palette.ErrorLighten = "#fce6e7";
        Palette.DarkDarken = "#d4dbc5";
        Palette.DarkLighten = "#e9f1d9";
        Palette.GrayDefault = "#9d9c9c";
        Palette.GrayLight = "#d8d8d8";
        Palette.GrayLighter = "#f6f6f6";
        Palette.GrayLighten = "#cccccc";
        Palette.GrayDark = "#e1e1e1";
        Palette.GrayDarken = "#bdbdbd";
        Palette.GrayDarker = "#e8e8e8";
        

        // Every typography block below repeats this same font family, so changing the font means
        // editing all fifteen blocks.
        Typography.Default.FontFamily = "Smiley Face";
        Typography.Default.FontWeight = 400;
        // rem sizes scale with the root font size; with a 16px root, 0.875rem gives 14px.
        Typography.Default.FontSize = "0.875rem";
        // LineHeight is a unitless multiplier of the font size, so 1.4 × 14px gives a 19.6px line
        // box.
        Typography.Default.LineHeight = 1.4;
        // em letter spacing is relative to the element's own font size: 0.019em of 14px is about
        // 0.27px.
        Typography.Default.LetterSpacing = "0.019em";
        Typography.Default.TextTransform = "none";

        Typography.H1.FontFamily = "Smiley Face";
        Typography.H1.FontWeight = 500;
        Typography.H1.FontSize = "2.25rem";
        Typography.H1.LineHeight = 1.1;
        Typography.H1.LetterSpacing = "0.025em";
        Typography.H1.TextTransform = "uppercase";

        Typography.H2.FontFamily = "Smiley Face";
        Typography.H2.FontWeight = 100;
        Typography.H2.FontSize = "1.75rem";
        Typography.H2.LineHeight = 1.0;
        Typography.H2.LetterSpacing = "0.025em";
        Typography.H2.TextTransform = "none";

        Typography.H3.FontFamily = "Smiley Face";
        Typography.H3.FontWeight = 100;
        Typography.H3.FontSize = "1.5rem";
        Typography.H3.LineHeight = 1.4;
        Typography.H3.LetterSpacing = "0.025em";
        Typography.H3.TextTransform = "none";

        Typography.H4.FontFamily = "Smiley Face";
        Typography.H4.FontWeight = 600;
        Typography.H4.FontSize = "1rem";
        Typography.H4.LineHeight = 1.0;
        Typography.H4.LetterSpacing = "0.025em";
        Typography.H4.TextTransform = "uppercase";

        Typography.H5.FontFamily = "Smiley Face";
        Typography.H5.FontWeight = 600;
        Typography.H5.FontSize = "0.875rem";
        Typography.H5.LineHeight = 1.0;
        Typography.H5.LetterSpacing = "0.062em";
        Typography.H5.TextTransform = "none";

        Typography.H6.FontFamily = "Smiley Face";
        Typography.H6.FontWeight = 200;
        Typography.H6.FontSize = "0.75rem";
        Typography.H6.LineHeight = 1.5;
        Typography.H6.LetterSpacing = "0.025em";
        Typography.H6.TextTransform = "none";

        Typography.Subtitle1.FontFamily = "Smiley Face";
        Typography.Subtitle1.FontWeight = 500;
        Typography.Subtitle1.FontSize = "1rem";
        Typography.Subtitle1.LineHeight = 1.5;
        Typography.Subtitle1.LetterSpacing = "0.05em";
        Typography.Subtitle1.TextTransform = "none";

        Typography.Subtitle2.FontFamily = "Smiley Face";
        Typography.Subtitle2.FontWeight = 400;
        // ".875rem" is the same length as "0.875rem"; CSS accepts the value without a leading
        // zero.
        Typography.Subtitle2.FontSize = ".875rem";
        Typography.Subtitle2.LineHeight = 1.5;
        Typography.Subtitle2.LetterSpacing = "0.00714em";
        Typography.Subtitle2.TextTransform = "none";

        Typography.Body1.FontFamily = "Smiley Face";
        Typography.Body1.FontWeight = 400;
        Typography.Body1.FontSize = "1rem";
        Typography.Body1.LineHeight = 1.25;
        Typography.Body1.LetterSpacing = "0.019em";
        Typography.Body1.TextTransform = "none";

        Typography.Body2.FontFamily = "Smiley Face";
        Typography.Body2.FontWeight = 100;
        Typography.Body2.FontSize = "0.75rem";
        Typography.Body2.LineHeight = 1.5;
        Typography.Body2.LetterSpacing = "0.006em";
        Typography.Body2.TextTransform = "none";

        Typography.Button.FontFamily = "Smiley Face";
        Typography.Button.FontWeight = 700;
        Typography.Button.FontSize = "1rem";
        Typography.Button.LineHeight = 1;
        Typography.Button.LetterSpacing = "0.062em";
        Typography.Button.TextTransform = "none";

        Typography.Caption.FontFamily = "Smiley Face";
        Typography.Caption.FontWeight = 500;
        Typography.Caption.FontSize = "0.75rem";
        Typography.Caption.LineHeight = 1.125;
        Typography.Caption.LetterSpacing = "0.025em";
        Typography.Caption.TextTransform = "none";

        Typography.Overline.FontFamily = "Smiley Face";
        Typography.Overline.FontWeight = 100;
        Typography.Overline.FontSize = "0.75rem";
        // A line height below 1 makes the line box shorter than the font size: 0.719 × 12px
        // (0.75rem) is about 8.6px, so the glyphs can extend past the box.
        Typography.Overline.LineHeight = 0.719;
        Typography.Overline.LetterSpacing = "0.125em";
        Typography.Overline.TextTransform = "uppercase";
        
        Typography.ActionLink.FontFamily = "Smiley Face";
        Typography.ActionLink.FontWeight = 700;
        Typography.ActionLink.FontSize = "0.875rem";
        Typography.ActionLink.LineHeight = 0.875;
        Typography.ActionLink.LetterSpacing = "0.072em";
        Typography.ActionLink.TextTransform = "uppercase";
        
        // Buttons use their own, smaller radius rather than this default.
        LayoutProperties.DefaultBorderRadius = "0.625rem";
        LayoutProperties.ButtonBorderRadius = ".5rem";
        LayoutProperties.DrawerMiniWidthLeft = "56px";
        LayoutProperties.DrawerMiniWidthRight = "56px";
        LayoutProperties.DrawerWidthLeft = "240px";
        LayoutProperties.DrawerWidthRight = "240px";
        LayoutProperties.DrawerHeightTop = "320px";
        LayoutProperties.DrawerHeightBottom = "320px";
        LayoutProperties.AppbarHeight = "64px";
        
        Palette.DividerLight = "#eee";
        // OverlayLight and OverlayDark are given the same value, so both overlay settings look
        // identical with this theme.
        Palette.OverlayLight = "rgba(255,255,255,.5)";
        Palette.OverlayDark = "rgba(255,255,255,.5)";
        Header.Affix = true;
    }


    /// <summary>
    /// Each call appends "--name:value;" lines for custom properties that are not simple palette
    /// fields; the hover values are computed from the palette at call time, not stored.
    /// </summary>
    public override void SetStyle(StringBuilder builder)
    {
        // This colour is a fixed literal and does not follow any palette setting.
        builder.AppendLine($"--palette-link-active: #444547;");
        // Darken(.2f) derives the hover shade from the current Primary, so editing Primary in the
        // constructor also moves this hover colour.
        builder.AppendLine($"--palette-primary-hover:{Palette.Primary.Darken(.2f)};");
        builder.AppendLine($"--palette-secondary-hover:{Palette.Secondary.Darken(.2f)};");
        // DarkLighten goes through ToThemeColor before Darken, unlike the other hover lines, and
        // is darkened by the smaller amount 0.05.
        builder.AppendLine($"--palette-dark-hover:{Palette.DarkLighten.ToThemeColor().Darken(.05f)};");
        builder.AppendLine($"--palette-surface-hover:{Palette.Surface.Darken(.1f)};");
        // The footer colours request HEX output explicitly, while the hover lines above rely on
        // the colour's default interpolation formatting.
        builder.AppendLine($"--palette-footer:{Palette.Primary.ToString(ThemeColorOutputFormats.HEX)};");
        builder.AppendLine($"--palette-footer-text:{Palette.PrimaryContrastText.ToString(ThemeColorOutputFormats.HEX)};");
        // The base call comes last, so the base output follows these derived variables in the same
        // builder.
        base.SetStyle(builder);
    }
}
