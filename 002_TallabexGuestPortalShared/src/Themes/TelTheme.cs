/*
 * Builds a fixed visual theme registered under the theme name "1". The constructor fills the
 * scrollbar, palette, typography and layout properties with literal CSS values. SetStyle adds
 * extra CSS custom properties, some derived from the palette, and then hands the builder to the
 * base theme. ThemeRegister creates one instance, registers it as a singleton and binds the
 * "Themes:1" configuration section onto it, so values set here are defaults that configuration can
 * replace.
 */
using System.Text;
using Tallabex.AspNetCore.WebAssembly.Theming;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;

namespace Tallabex.GuestPortal.Shared.Themes;

/// <summary>
/// The name "1" is the same index used by the "Themes:1" configuration key that ThemeRegister binds
/// onto this theme's singleton.
/// </summary>
[ThemeName("1")]
public class TelTheme : Theme {
    /// <summary>
    /// Every assignment here runs before ThemeRegister calls config.Bind on this object, so a key
    /// present in "Themes:1" overwrites the value set below and absent keys keep it.
    /// </summary>
    public TelTheme() {
        ScrollbarThumbBackground = "#f1f2f3";
        ScrollbarTrackBackground = "#000";
        ScrollbarWidth = "10px";
        
        // Palette values are plain CSS color strings; SetStyle later reads some of them back and
        // derives hover colors from them.
        Palette.Logo = "#000000";
        Palette.LogoText = "#ffffff";
        Palette.Brand = "#1b1b1b";
        // BrandText, Secondary, Info and SurfaceDarken all use the same value, so changing this
        // accent means updating each of them.
        Palette.BrandText = "#a71930";
        Palette.Black = "#000000";
        Palette.White = "#ffffff";
        Palette.Primary = "#232323";
        Palette.PrimaryContrastText = "#ffffff";
        Palette.Secondary = "#a71930";
        Palette.SecondaryContrastText = "#ffffff";
        Palette.Tertiary = "#f6f6f6";
        Palette.TertiaryContrastText = "#000000";
        Palette.Quaternary = "#f6f6f6";
        Palette.QuaternaryContrastText = "#828282";
        Palette.Info = "#a71930";
        Palette.InfoContrastText = "#ffffff";
        Palette.Success = "#00893e";
        Palette.SuccessContrastText = "#ffffff";
        Palette.Warning = "#f97600";
        Palette.WarningContrastText = "#000000";
        Palette.Error = "#e30613";
        Palette.ErrorContrastText = "#ffffff";
        Palette.Dark = "#7f0326";
        Palette.DarkContrastText = "#ffffff";
        Palette.TextPrimary = "#000000";
        Palette.Background = "#f2f4f3";
        Palette.BackgroundGrey = "#f8f8f8";
        Palette.Surface = "#ffffff";
        Palette.SurfaceText = "#000000";
        Palette.AppbarBackground = "#ffffff";
        Palette.AppbarText = "#000000";
        Palette.SurfacePrimary = "#eceff1";
        Palette.SurfacePrimaryContrastText = "#000000";
        Palette.SurfaceSecondary = "#494949";
        Palette.SurfaceSecondaryContrastText = "#f8f8f8";
        Palette.SurfaceTertiary = "#e8e8e8";
        Palette.SurfaceTertiaryContrastText = "#000000";
        Palette.SurfaceQuaternary = "#494949";
        Palette.SurfaceQuaternaryContrastText = "#ffffff";
        Palette.SurfaceDarken = "#a71930";
        Palette.SurfaceLighten = "#f6f6f6";
        Palette.SurfacePrimaryDarken = "#bdbdbd";
        Palette.SurfacePrimaryLighten = "#f6f6f6";
        Palette.SurfaceSecondaryDarken = "#f6f6f6";
        Palette.SurfaceSecondaryLighten = "#4f4f4f";
        Palette.SurfaceTertiaryDarken = "#494949";
        Palette.SurfaceTertiaryLighten = "#ebebeb";
        Palette.SurfaceQuaternaryDarken = "#000000";
        Palette.SurfaceQuaternaryLighten = "#e1e1e1";
        // The Darken and Lighten pairs are set by hand here and are not computed from their base
        // color, so editing a base color does not change its variants.
        Palette.PrimaryDarken = "#1a1a1a";
        Palette.PrimaryLighten = "#575757";
        Palette.SecondaryDarken = "#811325";
        Palette.SecondaryLighten = "#ba4d5e";
        Palette.TertiaryDarken = "#cccccc";
        Palette.TertiaryLighten = "#e1e1e1";
        Palette.QuaternaryDarken = "#e1e1e1";
        Palette.QuaternaryLighten = "#e8e8e8";
        Palette.InfoDarken = "#811325";
        Palette.InfoLighten = "#ba4d5e";
        Palette.SuccessDarken = "#006d31";
        Palette.SuccessLighten = "#33a165";
        Palette.WarningDarken = "#faad14";
        Palette.WarningLighten = "#f3f0dc";
        Palette.ErrorDarken = "#b80000";
        Palette.ErrorLighten = "#fce6e7";
        Palette.DarkDarken = "#61001b";
        Palette.DarkLighten = "#9d3f59";
        Palette.GrayDefault = "#9d9c9c";
        Palette.GrayLight = "#d8d8d8";
        Palette.GrayLighter = "#f6f6f6";
        Palette.GrayLighten = "#cccccc";
        Palette.GrayDark = "#b8b8b8";
        Palette.GrayDarken = "#bdbdbd";
        Palette.GrayDarker = "#e8e8e8";
        
        // Typography Configs
        Typography.Default.FontFamily = "Roboto";
        // Each typography slot sets the same six properties; FontWeight and LineHeight are
        // numbers, and the rest are CSS strings.
        Typography.Default.FontWeight = 400;
        Typography.Default.FontSize = "0.875rem";
        Typography.Default.LineHeight = 1.4d;
        Typography.Default.LetterSpacing = "0.019em";
        Typography.Default.TextTransform = "none";

        // H1 uses the "Tusker" family, while SetStyle separately writes "TuskerHeading" into
        // --heading-family; they are independent values.
        Typography.H1.FontFamily = "Tusker";
        Typography.H1.FontWeight = 500;
        Typography.H1.FontSize = "2.25rem";
        Typography.H1.LineHeight = 1.1d;
        Typography.H1.LetterSpacing = "0.025em";
        Typography.H1.TextTransform = "uppercase";

        Typography.H2.FontFamily = "Roboto";
        Typography.H2.FontWeight = 500;
        Typography.H2.FontSize = "1.75rem";
        Typography.H2.LineHeight = 1d;
        Typography.H2.LetterSpacing = "0.025em";
        Typography.H2.TextTransform = "none";

        Typography.H3.FontFamily = "Roboto Condensed";
        Typography.H3.FontWeight = 500;
        Typography.H3.FontSize = "1.5rem";
        Typography.H3.LineHeight = 1.4d;
        Typography.H3.LetterSpacing = "0.025em";
        Typography.H3.TextTransform = "uppercase";

        Typography.H4.FontFamily = "Roboto";
        Typography.H4.FontWeight = 600;
        Typography.H4.FontSize = "1rem";
        Typography.H4.LineHeight = 1d;
        Typography.H4.LetterSpacing = "0.025em";
        Typography.H4.TextTransform = "none";

        Typography.H5.FontFamily = "Roboto";
        Typography.H5.FontWeight = 500;
        Typography.H5.FontSize = "0.875rem";
        Typography.H5.LineHeight = 1d;
        Typography.H5.LetterSpacing = "0.05em";
        Typography.H5.TextTransform = "uppercase";

        Typography.H6.FontFamily = "ArcherBold";
        Typography.H6.FontWeight = 200;
        Typography.H6.FontSize = "0.75rem";
        Typography.H6.LineHeight = 1.5d;
        Typography.H6.LetterSpacing = "0.025em";
        Typography.H6.TextTransform = "none";

        Typography.Subtitle1.FontFamily = "Roboto";
        Typography.Subtitle1.FontWeight = 500;
        Typography.Subtitle1.FontSize = "1rem";
        Typography.Subtitle1.LineHeight = 1.5d;
        Typography.Subtitle1.LetterSpacing = "0.05em";
        Typography.Subtitle1.TextTransform = "none";

        Typography.Subtitle2.FontFamily = "Roboto";
        Typography.Subtitle2.FontWeight = 400;
        // ".875rem" is the same CSS length as the "0.875rem" used in the other slots.
        Typography.Subtitle2.FontSize = ".875rem";
        Typography.Subtitle2.LineHeight = 1.5d;
        Typography.Subtitle2.LetterSpacing = "0.00714em";
        Typography.Subtitle2.TextTransform = "none";

        Typography.Body1.FontFamily = "Roboto";
        Typography.Body1.FontWeight = 400;
        Typography.Body1.FontSize = "1rem";
        Typography.Body1.LineHeight = 1.25d;
        Typography.Body1.LetterSpacing = "0.019em";
        Typography.Body1.TextTransform = "none";

        Typography.Body2.FontFamily = "Roboto";
        Typography.Body2.FontWeight = 100;
        Typography.Body2.FontSize = "0.75rem";
        Typography.Body2.LineHeight = 1.5d;
        Typography.Body2.LetterSpacing = "0.006em";
        Typography.Body2.TextTransform = "none";

        Typography.Button.FontFamily = "Roboto";
        Typography.Button.FontWeight = 500;
        Typography.Button.FontSize = "0.875rem";
        Typography.Button.LineHeight = 1d;
        Typography.Button.LetterSpacing = "0em";
        Typography.Button.TextTransform = "none";

        Typography.Caption.FontFamily = "Roboto";
        Typography.Caption.FontWeight = 500;
        Typography.Caption.FontSize = "0.75rem";
        Typography.Caption.LineHeight = 1.125d;
        Typography.Caption.LetterSpacing = "0.025em";
        Typography.Caption.TextTransform = "none";
        
        Typography.Overline.FontFamily = "Roboto";
        Typography.Overline.FontWeight = 100;
        Typography.Overline.FontSize = "0.75rem";
        // A line height below 1 places wrapped lines closer together than the font size; 0.719 ×
        // 0.75rem gives about 0.54rem between baselines.
        Typography.Overline.LineHeight = 0.719d;
        Typography.Overline.LetterSpacing = "0.125em";
        Typography.Overline.TextTransform = "uppercase";

        Typography.ActionLink.FontFamily = "Roboto";
        Typography.ActionLink.FontWeight = 700;
        Typography.ActionLink.FontSize = "0.875rem";
        Typography.ActionLink.LineHeight = 0.875d;
        Typography.ActionLink.LetterSpacing = "0em";
        Typography.ActionLink.TextTransform = "none";
        
        // The default radius is zero, so corners are square everywhere except buttons, which get
        // .5rem.
        LayoutProperties.DefaultBorderRadius = "0rem";
        LayoutProperties.ButtonBorderRadius = ".5rem";
        LayoutProperties.DrawerMiniWidthLeft = "56px";
        LayoutProperties.DrawerMiniWidthRight = "56px";
        LayoutProperties.DrawerWidthLeft = "240px";
        LayoutProperties.DrawerWidthRight = "240px";
        LayoutProperties.DrawerHeightTop = "320px";
        LayoutProperties.DrawerHeightBottom = "320px";
        LayoutProperties.AppbarHeight = "64px";

        // These last palette values are still assigned inside the constructor, so configuration
        // binding can override them just like the others.
        Palette.TextSecondary = "#000";

        Palette.DividerLight = "#dadada";
        // The palette also accepts rgba() strings as well as hex; here black at half opacity marks
        // disabled text.
        Palette.TextDisabled = "rgba(0,0,0,.5)";

        Palette.OverlayLight = "rgba(255,255,255,.5)";
        Palette.OverlayDark = "rgba(0,0,0,.2)";
    }

    /// <summary>
    /// The extra custom-property lines are written before the base output, and each line ends with
    /// ";".
    /// </summary>
    public override void SetStyle(StringBuilder builder) {
        // These two lines are literals and do not come from the palette, so binding "Themes:1"
        // cannot change them.
        builder.AppendLine("--heading-family: TuskerHeading;");
        builder.AppendLine("--palette-link-active: #ff3f5e;");
        // Hover colors are computed from the palette at call time, so a Primary value from
        // configuration also changes its hover shade, darkened by a factor of .2.
        builder.AppendLine($"--palette-primary-hover:{Palette.Primary.Darken(.2f)};");
        builder.AppendLine($"--palette-secondary-hover:{Palette.Secondary.Darken(.2f)};");
        // DarkLighten is cast to string and parsed back with ToThemeColor before it is darkened by
        // .05, unlike the lines above, which call Darken directly on the palette value.
        builder.AppendLine($"--palette-dark-hover:{((string) Palette.DarkLighten).ToThemeColor().Darken(.05f)};");
        builder.AppendLine($"--palette-surface-hover:{Palette.Surface.Darken(.1f)};");
        // The footer color is written with the ColorElements output format, not the default
        // ToString used by the hover lines, so CSS that reads --palette-footer must expect that
        // format.
        builder.AppendLine($"--palette-footer:{Palette.Brand.ToString(ThemeColorOutputFormats.ColorElements)};");
        // The footer text color is a literal parsed into a theme color only so it can be written
        // in the same ColorElements format as --palette-footer.
        builder.AppendLine($"--palette-footer-text:{"#989898".ToThemeColor().ToString(ThemeColorOutputFormats.ColorElements)};");
        
        // The base call comes last, so the base theme's own style output follows these lines in
        // the builder.
        base.SetStyle(builder);
    }
}
