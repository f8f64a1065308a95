/*
 * Builds one fixed visual theme for the theming library by overriding the inherited defaults with
 * literal values. The constructor runs the base constructor first, then replaces scrollbar,
 * palette, typography, layout and header settings one by one, so any setting not assigned here
 * keeps its base value. SetStyle adds two custom CSS variables ahead of whatever the base class
 * writes into the shared StringBuilder. The static helper SetTypography applies six font settings
 * to one typography entry in a single call.
 */
using Tallabex.AspNetCore.WebAssembly.Theming;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;

namespace Tallabex.GuestPortal.Shared.Themes
{
    [ThemeName("10")]
    public class LANVOTROTheme : Theme
    {
        /// <summary>
        /// Assignments run after base() finishes, so each one replaces a base default; when the
        /// same property is assigned twice in this body, the later assignment is the value that
        /// stays.
        /// </summary>
        public LANVOTROTheme() : base()
        {
            ScrollbarThumbBackground = "#f1f2f3";
            ScrollbarTrackBackground = "#000";
            ScrollbarWidth = "10px";

            Palette.DrawerBackground = "#1b1b1b";
            Palette.DrawerText = "#fff";
            Palette.DrawerIcon = "#fff";

            Palette.Logo = "#000000";
            Palette.LogoText = "#ffffff";
            Palette.Brand = "#000000";
            Palette.BrandText = "#00a1cc";
            Palette.Black = "#000000";
            Palette.White = "#ffffff";
            Palette.Primary = "#00a1cc";
            Palette.PrimaryContrastText = "#ffffff";
            Palette.Secondary = "#00a1cc";
            Palette.SecondaryContrastText = "#000000";
            Palette.Tertiary = "#f6f6f6";
            Palette.TertiaryContrastText = "#000000";
            Palette.Quaternary = "#f6f6f6";
            Palette.QuaternaryContrastText = "#828282";
            Palette.Info = "#da322f";
            Palette.InfoContrastText = "#ffffff";
            Palette.Success = "#068e2c";
            Palette.SuccessContrastText = "#ffffff";
            Palette.Warning = "#f97600";
            Palette.WarningContrastText = "#000000";
            Palette.Error = "#e30613";
            Palette.ErrorContrastText = "#ffffff";
            Palette.Dark = "#252525";
            Palette.DarkContrastText = "#ffffff";
            // TextPrimary and Background are white on black, so primary text is light on the page
            // background; keep the pair in contrast if either one changes.
            Palette.TextPrimary = "#ffffff";

            Palette.Background = "#000000";
            Palette.BackgroundGrey = "#f8f8f8";
            Palette.Surface = "#252525";
            Palette.SurfaceText = "#ffffff";
            Palette.AppbarBackground = "#000000";
            Palette.AppbarText = "#ffffff";
            Palette.SurfacePrimary = "#00a1cc";
            Palette.SurfacePrimaryContrastText = "#000000";
            Palette.SurfaceSecondary = "#494949";
            Palette.SurfaceSecondaryContrastText = "#f8f8f8";
            Palette.SurfaceTertiary = "#e8e8e8";
            Palette.SurfaceTertiaryContrastText = "#000000";
            Palette.SurfaceQuaternary = "#494949";
            Palette.SurfaceQuaternaryContrastText = "#000000";

            Palette.SurfaceDarken = "#00a1cc";
            Palette.SurfaceLighten = "#f6f6f6";
            Palette.SurfacePrimaryDarken = "#0082a5";
            Palette.SurfacePrimaryLighten = "#30b2d5";
            Palette.SurfaceSecondaryDarken = "#f6f6f6";
            Palette.SurfaceSecondaryLighten = "#4f4f4f";
            Palette.SurfaceTertiaryDarken = "#494949";
            Palette.SurfaceTertiaryLighten = "#ebebeb";
            Palette.SurfaceQuaternaryDarken = "#00a1cc";
            Palette.SurfaceQuaternaryLighten = "#e1e1e1";

            // The Darken and Lighten shades are literal hex values, not computed from their base
            // colour, so changing Primary from #00a1cc does not move PrimaryDarken (#0082a5) or
            // PrimaryLighten (#30b2d5); update each pair by hand.
            Palette.PrimaryDarken = "#0082a5";
            Palette.PrimaryLighten = "#30b2d5";
            Palette.SecondaryDarken = "#0082a5";
            Palette.SecondaryLighten = "#30b2d5";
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

            Palette.GrayDefault = "#f0f0f0";
            Palette.GrayLight = "#d8d8d8";
            Palette.GrayLighter = "#191919";
            Palette.GrayLighten = "#cccccc";
            Palette.GrayDark = "#00a1cc";
            Palette.GrayDarken = "#bdbdbd";
            Palette.GrayDarker = "#000000";

            // Each call casts the Typography entry to BaseTypography, and the cast throws
            // InvalidCastException if the entry is not of that type. The font size and letter
            // spacing are CSS strings with units, and the line height is a unitless multiplier.
            // For H1 below, 3.5rem at a 16px root is 56px, and a line height of 1 gives 56px
            // lines.
            SetTypography((BaseTypography)Typography.Default, "AvenirNext", 100, "0.875rem", 1.4, "0.019em", "none");
            SetTypography((BaseTypography)Typography.H1, "Knockout69", 500, "3.5rem", 1, "0.025em",
                "uppercase");
            SetTypography((BaseTypography)Typography.H2, "Knockout69", 100, "3rem", 1.4, "0.025em",
                "uppercase");
            SetTypography((BaseTypography)Typography.H3, "Knockout69", 100, "2rem", 1.4, "0.025em",
                "uppercase");
            SetTypography((BaseTypography)Typography.H4, "AvenirNext", 100, "1rem", 1, "0.025em",
                "uppercase");
            SetTypography((BaseTypography)Typography.H5, "AvenirNext", 100, "0.875rem", 1, "0.062em", "none");
            SetTypography((BaseTypography)Typography.H6, "AvenirNext", 200, "0.75rem", 1.5, "0.025em", "none");
            SetTypography((BaseTypography)Typography.Subtitle1, "AvenirNext", 100, "1rem", 1.5, "0.05em", "none");
            SetTypography((BaseTypography)Typography.Subtitle2, "AvenirNext", 100, "1rem", 1.4, "0.00714em", "none");
            SetTypography((BaseTypography)Typography.Body1, "AvenirNext", 100, "1rem", 1.25, "0.019em", "none");
            SetTypography((BaseTypography)Typography.Body2, "AvenirNext", 100, "0.75rem", 1.5, "0.006em", "none");
            SetTypography((BaseTypography)Typography.Button, "AvenirNext", 700, "0.875rem", 1, "0.062em",
                "uppercase");
            SetTypography((BaseTypography)Typography.Caption, "AvenirNext", 100, "0.875rem", 1.125, "0.025em", "none");
            SetTypography((BaseTypography)Typography.Overline, "AvenirNext", 100, "0.75rem", 0.719, "0.125em",
                "uppercase");
            SetTypography((BaseTypography)Typography.ActionLink, "AvenirNext", 600, "0.875rem", 1.4, "0em", "uppercase");

            // Buttons get a larger radius than other elements. At a 16px root, .5rem is 8px and
            // 0.125rem is 2px.
            LayoutProperties.DefaultBorderRadius = "0.125rem";
            LayoutProperties.ButtonBorderRadius = ".5rem";

            // The mini drawer widths (56px) are the collapsed sizes and the full widths (240px)
            // are the expanded sizes, so keep mini below full.
            LayoutProperties.DrawerMiniWidthLeft = "56px";
            LayoutProperties.DrawerMiniWidthRight = "56px";
            LayoutProperties.DrawerWidthLeft = "240px";
            LayoutProperties.DrawerWidthRight = "240px";
            LayoutProperties.DrawerHeightTop = "320px";
            LayoutProperties.DrawerHeightBottom = "320px";

            LayoutProperties.AppbarHeight = "64px";

            // Disabled colours are white with partial alpha, so they show as grey only over the
            // dark backgrounds set above. On a light surface they would almost disappear.
            Palette.ActionDisabledBackground = "rgba(255,255,255, .12)";
            Palette.ActionDisabled = "rgba(255,255,255, .4)";
            Palette.TextDisabled = "rgba(255,255,255, .4)";

            Palette.LinesDefault = "rgba(25,25,25, 1)";
            Palette.DividerLight = "#252525";
            Palette.Divider = "#252525";

            // A solid grey with 0x21 (33) in each channel is given 0.5 opacity and written out as
            // an RGBA string, so the overlay lets the content below show through.
            Palette.OverlayLight = new ThemeColor("#212121").SetOpacity(.5f).ToString(ThemeColorOutputFormats.RGBA);

            ScrollbarThumbBackground = "#00a1cc";
            Header.Affix = true;
        }

        /// <summary>
        /// The two custom variables are appended before base.SetStyle runs, so they come first in
        /// the builder's output, ahead of everything the base class writes.
        /// </summary>
        public override void SetStyle(System.Text.StringBuilder builder)
        {
            builder.AppendLine("--palette-link-active: #00a1cc;");
            builder.AppendLine("--heading-family: Knockout69;");
            base.SetStyle(builder);
        }

        /// <summary>
        /// Fills all six style fields of one typography entry in a fixed order. Because every call
        /// sets every field, no base value for these six survives on an entry passed here.
        /// </summary>
        private static void SetTypography(BaseTypography typography, string fontFamily, int fontWeight,
            string fontSize, double lineHeight, string letterSpacing, string textTransform)
        {
            typography.FontFamily = fontFamily;
            typography.FontWeight = fontWeight;
            typography.FontSize = fontSize;
            typography.LineHeight = lineHeight;
            typography.LetterSpacing = letterSpacing;
            typography.TextTransform = textTransform;
        }
    }
}
