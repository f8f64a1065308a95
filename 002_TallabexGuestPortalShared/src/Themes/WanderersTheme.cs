/*
 * Builds a fixed guest-portal theme by filling the inherited Palette, Typography, LayoutProperties
 * and scrollbar settings with literal values in the constructor. It also adds three extra CSS
 * custom properties whenever styles are written out. The constructor runs top to bottom, and a few
 * drawer values near its end read values assigned earlier, so the order of those assignments
 * matters. SetStyle writes its own declarations first and then hands the same builder to the base
 * implementation.
 */
using Tallabex.AspNetCore.WebAssembly.Theming;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;

namespace Tallabex.GuestPortal.Shared.Themes;

[ThemeName("3")]
public class WanderersTheme : Theme {
    /// <summary>
    /// Takes no input and only assigns values, so every instance ends up with identical settings. A
    /// property assigned more than once keeps its last value.
    /// </summary>
    public WanderersTheme() {
        //Logo
        Palette.Logo = "#434d96";
        Palette.LogoText = "#ffffff";
        //Brand
        Palette.Brand = "#434d96";
        Palette.BrandText = "#ffffff";
        //Primary Colours
        Palette.Black = "#000000";
        Palette.White = "#ffffff";
        // Primary repeats the Logo and Brand colour, as do Tertiary, Info and AppbarBackground
        // below. Each one is a separate literal, so changing the main colour means editing every
        // one of these lines.
        Palette.Primary ="#434d96";
        Palette.PrimaryContrastText = "#ffffff";
        Palette.Secondary = "#dcb133";
        Palette.SecondaryContrastText = "#ffffff";
        Palette.Tertiary = "#434d96";
        Palette.TertiaryContrastText = "#ffffff";
        Palette.Quaternary = "#dcdee6";
        Palette.QuaternaryContrastText = "#000000";
        Palette.Info = "#434d96";
        Palette.InfoContrastText = "#000000";
        // Success and Warning reuse the Secondary colour. Their Darken and Lighten variants
        // further down are likewise the same pair for both.
        Palette.Success = "#dcb133";
        Palette.SuccessContrastText = "#000000";
        Palette.Warning = "#dcb133";
        Palette.WarningContrastText = "#000000";
        Palette.Error = "#e20700";
        Palette.ErrorContrastText = "#ffffff";
        Palette.Dark = "#a5a5a5";
        Palette.DarkContrastText = "#323232";
        Palette.TextPrimary = "#000000";
        //Backgrounds
        Palette.Background = "rgba(248,248,248,1)"; //#f8f8f8 100% opacity
        // BackgroundGrey holds the same shade as Background, written in hex rather than rgba.
        // Change the two together if they are meant to stay in step.
        Palette.BackgroundGrey = "#f8f8f8";
        Palette.Surface = "#ffffff";
        Palette.SurfaceText = "#000000";
        Palette.AppbarBackground = "#434d96";
        Palette.AppbarText = "#ffffff";

        //Surface Default
        Palette.SurfacePrimary = "#dcb133";
        Palette.SurfacePrimaryContrastText = "#000000";
        Palette.SurfaceSecondary = "#dcb133";
        Palette.SurfaceSecondaryContrastText = "#000000";
        Palette.SurfaceTertiary = "#252a53";
        Palette.SurfaceTertiaryContrastText = "#ffffff";
        Palette.SurfaceQuaternary = "#252a53";
        Palette.SurfaceQuaternaryContrastText = "#ffffff";
        Palette.SurfaceDarken = "#ffc800";
        Palette.SurfaceLighten = "#f6f6f6";
        //Surface Primary
        Palette.SurfacePrimaryDarken = "#b7932a";
        Palette.SurfacePrimaryLighten = "#e1bd54";
        //Surface Secondary
        Palette.SurfaceSecondaryDarken = "#b7932a";
        Palette.SurfaceSecondaryLighten = "#e1bd54";
        // Surface Tertiary
        Palette.SurfaceTertiaryDarken = "#1c203f";
        Palette.SurfaceTertiaryLighten = "#575b7b";
        // Surface Quaternary
        Palette.SurfaceQuaternaryDarken = "#1c203f";
        Palette.SurfaceQuaternaryLighten = "#575b7b";

        //Semantic Colours
        Palette.PrimaryDarken = "#343c75";
        Palette.PrimaryLighten = "#6b73ac";
        Palette.SecondaryDarken = "#b7932a";
        Palette.SecondaryLighten = "#e1bd54";
        Palette.TertiaryDarken = "#cccccc";
        Palette.TertiaryLighten = "#e1e1e1";
        Palette.QuaternaryDarken = "#bcbec4";
        Palette.QuaternaryLighten = "#e1e2e9";
        Palette.InfoDarken = "#3d478a";
        Palette.InfoLighten = "#515a9d";
        Palette.SuccessDarken = "#cba32f";
        Palette.SuccessLighten = "#deb642";
        Palette.WarningDarken = "#cba32f";
        Palette.WarningLighten = "#deb642";
        Palette.ErrorDarken = "#d10600";
        Palette.ErrorLighten = "#e41913";
        Palette.DarkDarken = "#7f7f7f";
        Palette.DarkLighten = "#d4d4d4";

        //Grays
        Palette.GrayDefault = "#9d9c9c";
        Palette.GrayLight = "#cecdcd";
        Palette.GrayLighter = "#e1e1e1";
        Palette.GrayLighten = "#d7d7d7";
        Palette.GrayDark = "#8d8c8c";
        Palette.GrayDarken = "#6d6d6d";
        Palette.GrayDarker = "#4e4e4e";

        //Typography
        Typography.Default.FontFamily = "Roboto";
        Typography.Default.FontWeight = 400;
        Typography.Default.FontSize = ".875rem";
        Typography.Default.LineHeight = 1.43;
        Typography.Default.LetterSpacing = "0.01071em";
        Typography.Default.TextTransform = "none";

        Typography.H1.FontFamily = "Montserrat";
        Typography.H1.FontWeight = 600;
        Typography.H1.FontSize = "1.875rem";
        // A LineHeight of 1 makes the line box equal to the font size. At 1.875rem, each H1 line
        // is therefore 1.875rem tall, with no extra leading for the uppercase heading.
        Typography.H1.LineHeight = 1;
        Typography.H1.LetterSpacing = "0";
        Typography.H1.TextTransform = "uppercase";

        Typography.H2.FontFamily = "Montserrat";
        Typography.H2.FontWeight = 600;
        Typography.H2.FontSize = "1.75rem";
        Typography.H2.LineHeight = 1.2;
        Typography.H2.LetterSpacing = "0";
        Typography.H2.TextTransform = "none";

        Typography.H3.FontFamily = "Montserrat";
        Typography.H3.FontWeight =  500;
        Typography.H3.FontSize = "1.625rem";
        Typography.H3.LineHeight = 1.2;
        Typography.H3.LetterSpacing = "0";
        Typography.H3.TextTransform = "none";

        Typography.H4.FontFamily = "Oswald";
        Typography.H4.FontWeight = 600;
        Typography.H4.FontSize = "1rem";
        Typography.H4.LineHeight = 1.265;
        Typography.H4.LetterSpacing = "0";
        Typography.H4.TextTransform = "uppercase";

        Typography.H5.FontFamily = "Roboto";
        Typography.H5.FontWeight = 600;
        Typography.H5.FontSize = "0.875rem";
        Typography.H5.LineHeight = 1.2;
        Typography.H5.LetterSpacing = "0";
        Typography.H5.TextTransform = "uppercase";

        Typography.H6.FontFamily = "Roboto";
        Typography.H6.FontWeight = 500;
        Typography.H6.FontSize = "1.125rem";
        Typography.H6.LineHeight = 1.2;
        Typography.H6.LetterSpacing = "0";
        Typography.H6.TextTransform = "none";

        Typography.Subtitle1.FontFamily = "Roboto";
        Typography.Subtitle1.FontWeight = 400;
        Typography.Subtitle1.FontSize = "1.125rem";
        Typography.Subtitle1.LineHeight = 1.35;
        Typography.Subtitle1.LetterSpacing = ".00938em";
        Typography.Subtitle1.TextTransform = "none";

        Typography.Subtitle2.FontFamily = "Roboto";
        Typography.Subtitle2.FontWeight = 500;
        Typography.Subtitle2.FontSize = ".875rem";
        Typography.Subtitle2.LineHeight = 1.15;
        Typography.Subtitle2.LetterSpacing = "0.00714em";
        Typography.Subtitle2.TextTransform = "none";

        // Body1 uses Oswald while Body2 and the default style use Roboto. Swapping families here
        // changes only Body1 text.
        Typography.Body1.FontFamily = "Oswald";
        Typography.Body1.FontWeight = 400;
        Typography.Body1.FontSize = "1rem";
        Typography.Body1.LineHeight = 1.5;
        Typography.Body1.LetterSpacing = "0.00938em";
        Typography.Body1.TextTransform = "none";

        Typography.Body2.FontFamily = "Roboto";
        Typography.Body2.FontWeight = 400;
        Typography.Body2.FontSize = ".875rem";
        Typography.Body2.LineHeight = 1.43;
        Typography.Body2.LetterSpacing = "0.01071em";
        Typography.Body2.TextTransform = "none";

        Typography.Button.FontFamily = "Oswald";
        Typography.Button.FontWeight = 500;
        Typography.Button.FontSize = "1.125rem";
        Typography.Button.LineHeight = 1;
        Typography.Button.LetterSpacing = "0.02857em";
        Typography.Button.TextTransform = "uppercase";

        Typography.Caption.FontFamily = "Montserrat";
        Typography.Caption.FontWeight = 400;
        Typography.Caption.FontSize = "0.75rem";
        Typography.Caption.LineHeight = 1.66;
        Typography.Caption.LetterSpacing = "0.03333em";
        Typography.Caption.TextTransform = "none";

        Typography.Overline.FontFamily = "Roboto";
        Typography.Overline.FontWeight = 400;
        Typography.Overline.FontSize = "0.875rem";
        Typography.Overline.LineHeight = 2.66;
        Typography.Overline.LetterSpacing = "0.08333em";
        Typography.Overline.TextTransform = "none";

        Typography.ActionLink.FontFamily = "Roboto";
        Typography.ActionLink.FontWeight = 400;
        Typography.ActionLink.FontSize = "1rem";
        // A LineHeight below 1 makes the line box smaller than the font. With 1rem text, 0.8 gives
        // a 0.8rem line, so wrapped action links can overlap vertically.
        Typography.ActionLink.LineHeight = 0.8;
        Typography.ActionLink.LetterSpacing = "0.03333em";
        Typography.ActionLink.TextTransform = "none";

        //Layout
        LayoutProperties.DefaultBorderRadius = "0.125rem";
        LayoutProperties.ButtonBorderRadius = "0.5rem";
        LayoutProperties.DrawerMiniWidthLeft = "56px";
        LayoutProperties.DrawerMiniWidthRight = "56px";
        LayoutProperties.DrawerWidthLeft = "240px";
        LayoutProperties.DrawerWidthRight = "240px";
        LayoutProperties.DrawerHeightTop = "320px";
        LayoutProperties.DrawerHeightBottom = "320px";
        LayoutProperties.AppbarHeight = "64px";

        // The scrollbar settings are properties of the theme itself, not of Palette. Its thumb
        // colour is a literal that appears nowhere else in this palette.
        ScrollbarThumbBackground = "#1E0046";
        ScrollbarWidth = "12px";

        Palette.DividerLight = "#dadada";
        Palette.LinesDefault = "rgba(0,0,0,.2)";
        // The drawer reads its colours from the app bar values assigned earlier in this
        // constructor. These lines must stay after the AppbarBackground and AppbarText
        // assignments, or they would read values this constructor has not yet set.
        Palette.DrawerBackground = Palette.AppbarBackground;
        Palette.DrawerText = Palette.AppbarText;
        Palette.DrawerIcon = Palette.AppbarText;
        Palette.OverlayLight = "rgba(255,255,255,.5)";
        Palette.OverlayDark = "rgba(255,255,255,.5)";
        Header.Affix = true;
    }

    /// <summary>
    /// Appends CSS custom-property declarations to the shared builder, one per line, and then calls
    /// the base. Because of that order, these three lines come before anything the base adds to the
    /// same builder.
    /// </summary>
    public override void SetStyle(System.Text.StringBuilder builder) {
        // The hover and active colours repeat the Primary and Secondary hex values in uppercase.
        // They are hard-coded here rather than read from Palette, so a palette change does not
        // reach them.
        builder.AppendLine("--palette-secondary-hover: #434D96;");
        builder.AppendLine("--palette-link-active: #DCB133;");
        // The login logo height is written straight into the CSS here. No property set in the
        // constructor carries it.
        builder.AppendLine("--login-logo-height: 6rem;");
        base.SetStyle(builder);
    }
}
