/*
 * Defines a concrete theme that fills its base's scrollbar, palette, typography and layout
 * settings with fixed literal values when it is constructed. The constructor assigns these values
 * in groups. SetStyle then writes two extra CSS variable declarations into the caller's
 * StringBuilder, ahead of whatever the base implementation writes. Nothing is computed, so
 * changing the look means editing these strings and numbers directly.
 */
using System.Text;
using Tallabex.AspNetCore.WebAssembly.Theming;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;

namespace Tallabex.GuestPortal.Shared.Themes;

/// <summary>
/// The attribute tags the class with a theme name. Any code that looks themes up by that string
/// would stop finding this class if the string changed.
/// </summary>
[ThemeName("11")]
public class DolphinsTheme : Theme
{
    /// <summary>
    /// These assignments run after the base constructor, so each value here replaces whatever
    /// default the base gave that property.
    /// </summary>
    public DolphinsTheme()
    {
        // Scrollbar values are CSS strings: a light thumb on a black track, 10px wide.
        ScrollbarThumbBackground = "#f1f2f3";
        ScrollbarTrackBackground = "#000";
        ScrollbarWidth = "10px";

        // Drawer, Brand and Primary all use #1b1b1b, so the side drawer and primary-coloured
        // elements render in the same near-black. Change them together to keep that match.
        Palette.DrawerBackground = "#1b1b1b";
        Palette.DrawerText = "#fff";
        Palette.DrawerIcon = "#fff";
        Palette.Logo = "#000000";
        Palette.LogoText = "#ffffff";
        Palette.Brand = "#1b1b1b";
        Palette.BrandText = "#ffffff";
        Palette.Black = "#000000";
        Palette.White = "#ffffff";
        Palette.Primary = "#1b1b1b";
        Palette.PrimaryContrastText = "#ffffff";
        // Secondary #947a58 reappears as SurfaceDarken. Its darken and lighten pair (#776247 and
        // #ad9a7e) sit on either side of it, so a new secondary colour needs all four values
        // updated.
        Palette.Secondary = "#947a58";
        Palette.SecondaryContrastText = "#ffffff";
        Palette.Tertiary = "#f6f6f6";
        Palette.TertiaryContrastText = "#000000";
        Palette.Quaternary = "#f6f6f6";
        Palette.QuaternaryContrastText = "#828282";
        // Each state colour is paired with a contrast text colour drawn on top of it. Of Info,
        // Success, Warning and Error, only Warning is paired with black text.
        Palette.Info = "#da322f";
        Palette.InfoContrastText = "#ffffff";
        Palette.Success = "#068e2c";
        Palette.SuccessContrastText = "#ffffff";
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
        Palette.GrayDefault = "#9d9c9c";
        Palette.GrayLight = "#d8d8d8";
        Palette.GrayLighter = "#f6f6f6";
        Palette.GrayLighten = "#cccccc";
        Palette.GrayDark = "#e1e1e1";
        Palette.GrayDarken = "#bdbdbd";
        Palette.GrayDarker = "#e8e8e8";

        // The ! operator only silences nullable warnings. It assumes the base has already created
        // each Typography entry; a null entry would throw NullReferenceException here during
        // construction.
        Typography.Default!.FontFamily = "Roboto";
        Typography.Default!.FontWeight = 100;
        Typography.Default!.FontSize = "0.875rem";
        // LineHeight is given as a plain number, while FontSize and LetterSpacing are CSS length
        // strings.
        Typography.Default!.LineHeight = 1.4;
        // Letter spacing in em scales with the font size. For example, 0.019em at 0.875rem (14px
        // with a 16px root) is about 0.27px.
        Typography.Default!.LetterSpacing = "0.019em";
        Typography.Default!.TextTransform = "none";

        Typography.H1!.FontFamily = "Anton";
        Typography.H1!.FontWeight = 500;
        Typography.H1!.FontSize = "2.25rem";
        Typography.H1!.LineHeight = 1.1;
        Typography.H1!.LetterSpacing = "0.025em";
        // H1, H4, Button, Overline and ActionLink are set to uppercase; every other style here
        // keeps its original case.
        Typography.H1!.TextTransform = "uppercase";

        Typography.H2!.FontFamily = "Northbank-Forward";
        Typography.H2!.FontWeight = 100;
        Typography.H2!.FontSize = "1.75rem";
        Typography.H2!.LineHeight = 1.0;
        Typography.H2!.LetterSpacing = "0.025em";
        Typography.H2!.TextTransform = "none";

        Typography.H3!.FontFamily = "Northbank-Forward";
        Typography.H3!.FontWeight = 100;
        Typography.H3!.FontSize = "1.5rem";
        Typography.H3!.LineHeight = 1.4;
        Typography.H3!.LetterSpacing = "0.025em";
        Typography.H3!.TextTransform = "none";

        Typography.H4!.FontFamily = "Northbank-Forward";
        Typography.H4!.FontWeight = 100;
        Typography.H4!.FontSize = "1rem";
        Typography.H4!.LineHeight = 1.0;
        Typography.H4!.LetterSpacing = "0.025em";
        Typography.H4!.TextTransform = "uppercase";

        Typography.H5!.FontFamily = "Northbank-Forward";
        Typography.H5!.FontWeight = 100;
        Typography.H5!.FontSize = "0.875rem";
        Typography.H5!.LineHeight = 1.0;
        Typography.H5!.LetterSpacing = "0.062em";
        Typography.H5!.TextTransform = "none";

        Typography.H6!.FontFamily = "Northbank-Forward";
        Typography.H6!.FontWeight = 200;
        Typography.H6!.FontSize = "0.75rem";
        Typography.H6!.LineHeight = 1.5;
        Typography.H6!.LetterSpacing = "0.025em";
        Typography.H6!.TextTransform = "none";

        Typography.Subtitle1!.FontFamily = "NHaasGroteskDSStd-75Bd";
        Typography.Subtitle1!.FontWeight = 100;
        Typography.Subtitle1!.FontSize = "1rem";
        Typography.Subtitle1!.LineHeight = 1.5;
        Typography.Subtitle1!.LetterSpacing = "0.05em";
        Typography.Subtitle1!.TextTransform = "none";

        Typography.Subtitle2!.FontFamily = "NHaasGroteskDSStd-55Rg";
        Typography.Subtitle2!.FontWeight = 100;
        // The leading-dot form .875rem is the same CSS length as 0.875rem used elsewhere.
        Typography.Subtitle2!.FontSize = ".875rem";
        Typography.Subtitle2!.LineHeight = 1.5;
        Typography.Subtitle2!.LetterSpacing = "0.00714em";
        Typography.Subtitle2!.TextTransform = "none";

        Typography.Body1!.FontFamily = "NHaasGroteskDSStd-55Rg";
        Typography.Body1!.FontWeight = 100;
        Typography.Body1!.FontSize = "1rem";
        Typography.Body1!.LineHeight = 1.25;
        Typography.Body1!.LetterSpacing = "0.019em";
        Typography.Body1!.TextTransform = "none";

        Typography.Body2!.FontFamily = "NHaasGroteskDSStd-55Rg";
        Typography.Body2!.FontWeight = 100;
        Typography.Body2!.FontSize = "0.75rem";
        Typography.Body2!.LineHeight = 1.5;
        Typography.Body2!.LetterSpacing = "0.006em";
        Typography.Body2!.TextTransform = "none";

        Typography.Button!.FontFamily = "Northbank-N5";
        Typography.Button!.FontWeight = 100;
        Typography.Button!.FontSize = "0.875rem";
        Typography.Button!.LineHeight = 1.0;
        Typography.Button!.LetterSpacing = "0.062em";
        Typography.Button!.TextTransform = "uppercase";

        Typography.Caption!.FontFamily = "NHaasGroteskDSStd-55Rg";
        Typography.Caption!.FontWeight = 100;
        Typography.Caption!.FontSize = "0.75rem";
        Typography.Caption!.LineHeight = 1.125;
        Typography.Caption!.LetterSpacing = "0.025em";
        Typography.Caption!.TextTransform = "none";

        Typography.Overline!.FontFamily = "Northbank-N5";
        Typography.Overline!.FontWeight = 100;
        Typography.Overline!.FontSize = "0.75rem";
        // If this is emitted as a unitless CSS line height, a value below 1 makes the line box
        // shorter than the font: 0.75rem × 0.719 ≈ 0.54rem. Glyphs can then overlap neighbouring
        // lines. ActionLink at 0.875 behaves the same way.
        Typography.Overline!.LineHeight = 0.719;
        Typography.Overline!.LetterSpacing = "0.125em";
        Typography.Overline!.TextTransform = "uppercase";

        Typography.ActionLink!.FontFamily = "Northbank-Forward";
        Typography.ActionLink!.FontWeight = 100;
        Typography.ActionLink!.FontSize = "0.875rem";
        Typography.ActionLink!.LineHeight = 0.875;
        Typography.ActionLink!.LetterSpacing = "0.072em";
        Typography.ActionLink!.TextTransform = "uppercase";

        // Buttons get a larger corner radius (.5rem) than the 0.125rem default used elsewhere.
        LayoutProperties.DefaultBorderRadius = "0.125rem";
        LayoutProperties.ButtonBorderRadius = ".5rem";
        // Mini drawers are 56px and full drawers 240px on both sides. Top and bottom drawers are
        // sized by height instead, at 320px.
        LayoutProperties.DrawerMiniWidthLeft = "56px";
        LayoutProperties.DrawerMiniWidthRight = "56px";
        LayoutProperties.DrawerWidthLeft = "240px";
        LayoutProperties.DrawerWidthRight = "240px";
        LayoutProperties.DrawerHeightTop = "320px";
        LayoutProperties.DrawerHeightBottom = "320px";
        LayoutProperties.AppbarHeight = "64px";

        Palette.DividerLight = "#dadada";
        // Overlays use rgba alpha: white at 50% opacity for the light overlay and black at 20% for
        // the dark one. The verbatim @ prefix changes nothing, since these strings contain no
        // escapes.
        Palette.OverlayLight = @"rgba(255,255,255,.5)";
        Palette.OverlayDark = @"rgba(0,0,0,.2)";
    }

    /// <summary>
    /// Adds two CSS custom properties and then delegates to the base, so these two lines come
    /// before everything the base writes into the same builder.
    /// </summary>
    public override void SetStyle(StringBuilder builder)
    {
        // This active-link colour is not taken from Palette, so changes to the palette above leave
        // it at #009548.
        builder.AppendLine("--palette-link-active: #009548;");
        // This repeats the H1 font family as a literal; editing Typography.H1 does not update this
        // variable.
        builder.AppendLine("--heading-family: Anton;");
        // Calling base last keeps its output after the two lines above. Moving this call first
        // would reverse that order in the builder.
        base.SetStyle(builder);
    }
}
