/*
 * Builds one fixed portal theme: its constructor fills the inherited scrollbar, Palette,
 * Typography and LayoutProperties settings with literal values, and SetStyle adds two extra CSS
 * custom properties when the theme's style text is written. Nothing is computed from input. Every
 * value is set once, when the object is constructed. SetStyle writes its own declarations into the
 * caller's StringBuilder and then passes that same builder to the base implementation, so its two
 * lines come before anything the base writes.
 */
using Tallabex.AspNetCore.WebAssembly.Theming;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using System.Text;

namespace Tallabex.GuestPortal.Shared.Themes;

/// <summary>
/// The attribute carries the string shown as the theme's name, separate from the class name.
/// Renaming the class leaves that value unchanged.
/// </summary>
[ThemeName("6")]
public class ElririxTheme : Theme
{
    /// <summary>
    /// All assignments are plain property sets on inherited objects, so an instance is fully
    /// configured as soon as construction finishes. No method needs to be called first.
    /// </summary>
    public ElririxTheme()
    {
        // The thumb colour goes through the same explicit string-to-ThemeColor conversion used for
        // the main palette entries. The width is kept as a raw CSS length string.
        ScrollbarThumbBackground = (ThemeColor)"#0C0F20";
        ScrollbarWidth = "12px";

        // The base and contrast-text colours are cast to ThemeColor, and each colour is paired
        // with a ...ContrastText colour for content drawn on top of it. For example, Primary
        // #00164d is paired with white text.
        Palette.Logo = (ThemeColor)"#000000";
        Palette.LogoText = (ThemeColor)"#ffffff";
        Palette.Brand = (ThemeColor)"#1b1b1b";
        Palette.BrandText = (ThemeColor)"#ffffff";
        Palette.Black = (ThemeColor)"#000000";
        Palette.White = (ThemeColor)"#ffffff";
        Palette.Primary = (ThemeColor)"#00164d";
        Palette.PrimaryContrastText = (ThemeColor)"#ffffff";
        Palette.Secondary = (ThemeColor)"#00146d";
        Palette.SecondaryContrastText = (ThemeColor)"#ffffff";
        Palette.Tertiary = (ThemeColor)"#f7f7f7";
        Palette.TertiaryContrastText = (ThemeColor)"#000000";
        Palette.Quaternary = (ThemeColor)"#f6f6f6";
        Palette.QuaternaryContrastText = (ThemeColor)"#828282";
        Palette.Info = (ThemeColor)"#da322f";
        Palette.InfoContrastText = (ThemeColor)"#ffffff";
        Palette.Success = (ThemeColor)"#068e2c";
        Palette.SuccessContrastText = (ThemeColor)"#ffffff";
        Palette.Warning = (ThemeColor)"#f97600";
        Palette.WarningContrastText = (ThemeColor)"#000000";
        Palette.Error = (ThemeColor)"#e30613";
        Palette.ErrorContrastText = (ThemeColor)"#ffffff";
        Palette.Dark = (ThemeColor)"#e4eaf4";
        Palette.DarkContrastText = (ThemeColor)"#000000";
        Palette.TextPrimary = (ThemeColor)"#1d1d1b";
        Palette.Background = (ThemeColor)"#eef0f1";
        Palette.BackgroundGrey = (ThemeColor)"#f8f8f8";
        Palette.Surface = (ThemeColor)"#ffffff";
        Palette.SurfaceText = (ThemeColor)"#000000";
        Palette.AppbarBackground = (ThemeColor)"#0c0f20";
        Palette.AppbarText = (ThemeColor)"#ffffff";
        Palette.SurfacePrimary = (ThemeColor)"#f5f5f5";
        Palette.SurfacePrimaryContrastText = (ThemeColor)"#000000";
        Palette.SurfaceSecondary = (ThemeColor)"#494949";
        Palette.SurfaceSecondaryContrastText = (ThemeColor)"#f8f8f8";
        Palette.SurfaceTertiary = (ThemeColor)"#947a58";
        Palette.SurfaceTertiaryContrastText = (ThemeColor)"#000000";
        Palette.SurfaceQuaternary = (ThemeColor)"#fafafa";
        Palette.SurfaceQuaternaryContrastText = (ThemeColor)"#1b1b1b";
        // The Darken and Lighten variants are assigned bare strings with no cast, so these
        // properties accept a string directly rather than needing the explicit ThemeColor
        // conversion.
        Palette.SurfaceDarken = "#f6fe08";
        Palette.SurfaceLighten = "#f6f6f6";
        Palette.SurfacePrimaryDarken = "#bdbdbd";
        Palette.SurfacePrimaryLighten = "#f6f6f6";
        Palette.SurfaceSecondaryDarken = "#f6f6f6";
        Palette.SurfaceSecondaryLighten = "#4f4f4f";
        Palette.SurfaceTertiaryDarken = "#cbced0";
        Palette.SurfaceTertiaryLighten = "#ad9a7e";
        Palette.SurfaceQuaternaryDarken = "#e7e7e7";
        Palette.SurfaceQuaternaryLighten = "#f3f3f3";
        Palette.PrimaryDarken = "#001446";
        Palette.PrimaryLighten = "#3e4e78";
        Palette.SecondaryDarken = "#001264";
        Palette.SecondaryLighten = "#f6fe08";
        Palette.TertiaryDarken = "#001446";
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
        Palette.DarkDarken = "#c4c9d2";
        Palette.DarkLighten = "#e7ecf5";
        Palette.GrayDefault = "#9d9c9c";
        Palette.GrayLight = "#d8d8d8";
        Palette.GrayLighter = "#f6f6f6";
        Palette.GrayLighten = "#cccccc";
        Palette.GrayDark = "#e1e1e1";
        Palette.GrayDarken = "#bdbdbd";
        Palette.GrayDarker = "#e8e8e8";

        // The rem sizes scale with the root font size. With a 16px root, .875rem is 14px, a 1.43
        // line height gives about 20px, and 0.01071em adds roughly 0.15px between letters.
        Typography.Default.FontFamily = "Aeonik";
        Typography.Default.FontWeight = 400;
        Typography.Default.FontSize = ".875rem";
        Typography.Default.LineHeight = 1.43;
        Typography.Default.LetterSpacing = "0.01071em";
        Typography.Default.TextTransform = "none";

        // With a 16px root, 1.875rem is 30px, and a line height of 1 makes each line box exactly
        // 30px tall. The uppercase transform applies only to this level and to H4 and H5.
        Typography.H1.FontFamily = "AeonikMedium";
        Typography.H1.FontWeight = 600;
        Typography.H1.FontSize = "1.875rem";
        Typography.H1.LineHeight = 1;
        Typography.H1.LetterSpacing = "0";
        Typography.H1.TextTransform = "uppercase";

        Typography.H2.FontFamily = "";
        Typography.H2.FontWeight = 600;
        Typography.H2.FontSize = "1.75rem";
        Typography.H2.LineHeight = 1.2;
        Typography.H2.LetterSpacing = "0";
        Typography.H2.TextTransform = "none";

        Typography.H3.FontFamily = "";
        Typography.H3.FontWeight = 500;
        Typography.H3.FontSize = "1.625rem";
        Typography.H3.LineHeight = 1.2;
        Typography.H3.LetterSpacing = "0";
        Typography.H3.TextTransform = "none";

        Typography.H4.FontFamily = "";
        Typography.H4.FontWeight = 600;
        Typography.H4.FontSize = "1rem";
        Typography.H4.LineHeight = 1.265;
        Typography.H4.LetterSpacing = "0";
        Typography.H4.TextTransform = "uppercase";

        Typography.H5.FontFamily = "";
        Typography.H5.FontWeight = 600;
        Typography.H5.FontSize = "0.875rem";
        Typography.H5.LineHeight = 1.2;
        Typography.H5.LetterSpacing = "0";
        Typography.H5.TextTransform = "uppercase";

        Typography.H6.FontFamily = "Aeonik";
        Typography.H6.FontWeight = 500;
        Typography.H6.FontSize = "1.125rem";
        Typography.H6.LineHeight = 1.2;
        Typography.H6.LetterSpacing = "0";
        Typography.H6.TextTransform = "none";

        Typography.Subtitle1.FontFamily = "";
        Typography.Subtitle1.FontWeight = 400;
        Typography.Subtitle1.FontSize = "1.125rem";
        Typography.Subtitle1.LineHeight = 1.35;
        Typography.Subtitle1.LetterSpacing = ".00938em";
        Typography.Subtitle1.TextTransform = "none";

        Typography.Subtitle2.FontFamily = "";
        Typography.Subtitle2.FontWeight = 500;
        Typography.Subtitle2.FontSize = ".875rem";
        Typography.Subtitle2.LineHeight = 1.15;
        Typography.Subtitle2.LetterSpacing = "0.00714em";
        Typography.Subtitle2.TextTransform = "none";

        Typography.Body1.FontFamily = "";
        Typography.Body1.FontWeight = 400;
        Typography.Body1.FontSize = "1rem";
        Typography.Body1.LineHeight = 1.5;
        Typography.Body1.LetterSpacing = "0.00938em";
        Typography.Body1.TextTransform = "none";

        Typography.Body2.FontFamily = "";
        Typography.Body2.FontWeight = 400;
        Typography.Body2.FontSize = ".875rem";
        Typography.Body2.LineHeight = 1.43;
        Typography.Body2.LetterSpacing = "0.01071em";
        Typography.Body2.TextTransform = "none";

        // The letter spacing is 0.02857em. At the 14px size this works out to about 0.4px.
        Typography.Button.FontFamily = "AeonikMedium";
        Typography.Button.FontWeight = 500;
        Typography.Button.FontSize = ".875rem";
        Typography.Button.LineHeight = 1.5;
        Typography.Button.LetterSpacing = "0.02857em";
        Typography.Button.TextTransform = "initial";

        // The caption is 0.75rem, which is 12px at a 16px root. A 0.03333em spacing gives about
        // 0.4px, the same absolute spacing as the button text despite the smaller size.
        Typography.Caption.FontFamily = "Aeonik";
        Typography.Caption.FontWeight = 400;
        Typography.Caption.FontSize = "0.75rem";
        Typography.Caption.LineHeight = 1.66;
        Typography.Caption.LetterSpacing = "0.03333em";
        Typography.Caption.TextTransform = "none";

        Typography.Overline.FontFamily = "";
        Typography.Overline.FontWeight = 400;
        Typography.Overline.FontSize = "0.875rem";
        Typography.Overline.LineHeight = 2.66;
        Typography.Overline.LetterSpacing = "0.08333em";
        Typography.Overline.TextTransform = "none";

        // Unlike the other typography entries, this one sets no font family here, so it keeps
        // whatever value it already had.
        Typography.ActionLink.FontWeight = 400;
        Typography.ActionLink.FontSize = "0.75rem";
        Typography.ActionLink.LineHeight = 0.8;
        Typography.ActionLink.LetterSpacing = "0.03333em";
        Typography.ActionLink.TextTransform = "none";

        // At a 16px root, the default radius of 0.125rem is 2px. Buttons get 0.5rem, which is 8px,
        // so they appear noticeably rounder than other elements.
        LayoutProperties.DefaultBorderRadius = "0.125rem";
        LayoutProperties.ButtonBorderRadius = "0.5rem";

        // Mini drawers are 56px wide and full drawers are 240px on both sides. The top and bottom
        // drawers use a height of 320px instead of a width.
        LayoutProperties.DrawerMiniWidthLeft = "56px";
        LayoutProperties.DrawerMiniWidthRight = "56px";
        LayoutProperties.DrawerWidthLeft = "240px";
        LayoutProperties.DrawerWidthRight = "240px";
        LayoutProperties.DrawerHeightTop = "320px";
        LayoutProperties.DrawerHeightBottom = "320px";
        LayoutProperties.AppbarHeight = "64px";

        // These palette entries are set after the layout values. Because each line is an
        // independent assignment, their position in the constructor does not change the result.
        Palette.Divider = (ThemeColor)"#333333";
        Palette.DividerLight = (ThemeColor)"#dadada";
        Palette.DrawerBackground = (ThemeColor)"#1b1b1b";
        Palette.DrawerText = (ThemeColor)"#fff";
        // Both overlay values are raw CSS rgba strings rather than ThemeColor casts. An alpha of
        // .5 makes each overlay half transparent.
        Palette.OverlayLight = "rgba(255,255,255,.5)";
        Palette.OverlayDark = "rgba(255,255,255,.5)";
    }


    /// <summary>
    /// Adds theme-specific declarations before delegating. If the base writes a declaration with
    /// the same name inside the same CSS block, the later one wins under normal CSS cascading.
    /// </summary>
    public override void SetStyle(StringBuilder builder)
    {
        // This is a fixed colour literal. The interpolation marker has no placeholders, so the
        // line always produces the same text.
        builder.AppendLine($"--palette-link-active: #444547;");
        // Palette.Secondary is interpolated here, so the hover-text property follows whatever
        // Secondary holds when SetStyle runs. After construction that value is #00146d.
        builder.AppendLine($"--palette-secondary-hover-text:{Palette.Secondary};");
        // The base call comes last, so the two lines above appear first in the builder. Moving the
        // call earlier would put them after the base output.
        base.SetStyle(builder);
    }
}
