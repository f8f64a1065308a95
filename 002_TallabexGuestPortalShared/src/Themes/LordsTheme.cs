/*
 * Defines a visual theme tagged "2". Its constructor fills in the inherited palette, typography,
 * layout and header settings, and SetStyle adds two extra CSS custom properties when styles are
 * written. C# runs the base Theme constructor before this body, so each assignment replaces a base
 * value, and any setting not assigned here keeps the base value. Most values are CSS strings such
 * as colors, rem or px lengths and em spacings. A few values are copied from settings assigned
 * earlier in the constructor, so the order of those lines matters.
 */
using System.Text;
using Tallabex.AspNetCore.WebAssembly.Theming;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;

namespace Tallabex.GuestPortal.Shared.Themes
{
    /// <summary>
    /// Tags the class with the theme name "2", a digit string unrelated to the class name, so a
    /// text search for the class name will not find uses of this tag.
    /// </summary>
    [ThemeName("2")]
    public class LordsTheme : Theme
    {
        public LordsTheme()
        {
            // CSS hex colors are case-insensitive, so "#1E0046" here is the same color as the
            // lowercase "#1e0046" used for the logo and primary colors.
            this.ScrollbarThumbBackground = "#1E0046";
            this.ScrollbarWidth = "12px";

            this.Palette.Logo = "#1e0046";
            this.Palette.LogoText = "#ffffff";
            // "#000" is CSS three-digit shorthand for "#000000", so Brand is the same color as
            // Black.
            this.Palette.Brand = "#000";
            this.Palette.BrandText = "#ffffff";
            this.Palette.Black = "#000000";
            this.Palette.White = "#ffffff";

            // Primary, Secondary and Tertiary share one purple. Each ContrastText value is the
            // foreground meant for the background of the same name: white on the purple and black
            // on the yellow Quaternary.
            this.Palette.Primary = "#1e0046";
            this.Palette.PrimaryContrastText = "#ffffff";
            this.Palette.Secondary = "#1e0046";
            this.Palette.SecondaryContrastText = "#ffffff";
            this.Palette.Tertiary = "#1e0046";
            this.Palette.TertiaryContrastText = "#ffffff";
            this.Palette.Quaternary = "#ffc800";
            this.Palette.QuaternaryContrastText = "#000000";
            this.Palette.Info = "#da322f";
            this.Palette.InfoContrastText = "#ffffff";
            this.Palette.Success = "#198754";
            this.Palette.SuccessContrastText = "#ffffff";
            this.Palette.Warning = "#f97600";
            this.Palette.WarningContrastText = "#000000";
            this.Palette.Error = "#e30613";
            this.Palette.ErrorContrastText = "#ffffff";
            this.Palette.Dark = "#1e0046";
            this.Palette.DarkContrastText = "#ffffff";

            this.Palette.TextPrimary = "#000000";

            this.Palette.Background = "#fafafa";
            this.Palette.BackgroundGrey = "#f8f8f8";
            this.Palette.Surface = "#ffffff";
            this.Palette.SurfaceText = "#000000";

            this.Palette.AppbarBackground = "#1e0046";
            this.Palette.AppbarText = "#ffffff";
            this.Palette.SurfacePrimary = "#1e0046";
            this.Palette.SurfacePrimaryContrastText = "#ffffff";
            // The yellow "#ffc800" is the same value as Quaternary, so the secondary surface and
            // the quaternary color render identically.
            this.Palette.SurfaceSecondary = "#ffc800";
            this.Palette.SurfaceSecondaryContrastText = "#000000";
            this.Palette.SurfaceTertiary = "#ededed";
            this.Palette.SurfaceTertiaryContrastText = "#ababab";
            this.Palette.SurfaceQuaternary = "#1e0046";
            this.Palette.SurfaceQuaternaryContrastText = "#fff";

            this.Palette.SurfaceDarken = "#ffc800";
            this.Palette.SurfaceLighten = "#f6f6f6";
            this.Palette.SurfacePrimaryDarken = "#bdbdbd";
            this.Palette.SurfacePrimaryLighten = "#f6f6f6";
            this.Palette.SurfaceSecondaryDarken = "#f6f6f6";
            this.Palette.SurfaceSecondaryLighten = "#4f4f4f";
            this.Palette.SurfaceTertiaryDarken = "#000000";
            this.Palette.SurfaceTertiaryLighten = "#414141";
            this.Palette.SurfaceQuaternaryDarken = "#1e0046";
            this.Palette.SurfaceQuaternaryLighten = "#f3f3f3";

            // Each Darken channel is about 90% of the primary channel: 0x1e (30) becomes 0x1b
            // (27), and 0x46 (70) becomes 0x40 (64).
            this.Palette.PrimaryDarken = "#1b0040";
            // The Lighten value is the primary moved 25% of the way toward white, truncated: red
            // 30 + 0.25 × 225 = 86 (0x56), green 0 + 0.25 × 255 = 63 (0x3f), blue 70 + 0.25 × 185
            // = 116 (0x74).
            this.Palette.PrimaryLighten = "#563f74";
            this.Palette.SecondaryDarken = "#1b0040";
            this.Palette.SecondaryLighten = "#563f74";
            this.Palette.TertiaryDarken = "#1b0040";
            this.Palette.TertiaryLighten = "#d3d3d3";
            // Each channel is about 84% of the yellow: 255 × 0.84 = 215 (0xd7), and 200 × 0.84 =
            // 168 (0xa8).
            this.Palette.QuaternaryDarken = "#d7a800";
            this.Palette.QuaternaryLighten = "#ffd027";
            this.Palette.InfoDarken = "#c92e2b";
            this.Palette.InfoLighten = "#dc413e";
            this.Palette.SuccessDarken = "#047123";
            this.Palette.SuccessLighten = "#38a456";
            this.Palette.WarningDarken = "#faad14";
            this.Palette.WarningLighten = "#f3f0dc";
            this.Palette.ErrorDarken = "#b80000";
            this.Palette.ErrorLighten = "#fce6e7";
            this.Palette.DarkDarken = "#cccccc";
            this.Palette.DarkLighten = "#1e0046";

            this.Palette.GrayDefault = "#9d9c9c";
            this.Palette.GrayLight = "#d8d8d8";
            this.Palette.GrayLighter = "#f6f6f6";
            this.Palette.GrayLighten = "#cccccc";
            this.Palette.GrayDark = "#e1e1e1";
            this.Palette.GrayDarken = "#bdbdbd";
            this.Palette.GrayDarker = "#e8e8e8";

            // Font sizes are in rem, so they scale with the root font size. With a 16px root,
            // ".875rem" is 14px, and a unitless LineHeight of 1.43 gives about a 20px line box. A
            // LetterSpacing of "0.01071em" adds about 0.15px between letters.
            this.Typography.Default.FontFamily = "ItalianPlateNo2-Light";
            this.Typography.Default.FontWeight = 400.0;
            this.Typography.Default.FontSize = ".875rem";
            this.Typography.Default.LineHeight = 1.43;
            this.Typography.Default.LetterSpacing = "0.01071em";
            this.Typography.Default.TextTransform = "none";

            // H1 is uppercased and uses the Extrabold family. At a 16px root, 1.875rem is 30px,
            // and LineHeight 1.0 makes the line box exactly 30px tall.
            this.Typography.H1.FontFamily = "ItalianPlateNo2-Extrabold";
            this.Typography.H1.FontWeight = 600.0;
            this.Typography.H1.FontSize = "1.875rem";
            this.Typography.H1.LineHeight = 1.0;
            this.Typography.H1.LetterSpacing = "0";
            this.Typography.H1.TextTransform = "uppercase";

            this.Typography.H2.FontFamily = "ItalianPlateNo2-Light";
            this.Typography.H2.FontWeight = 600.0;
            this.Typography.H2.FontSize = "1.75rem";
            this.Typography.H2.LineHeight = 1.2;
            this.Typography.H2.LetterSpacing = "0";
            this.Typography.H2.TextTransform = "none";

            this.Typography.H3.FontFamily = "ItalianPlateNo2-Light";
            this.Typography.H3.FontWeight = 500.0;
            this.Typography.H3.FontSize = "1.625rem";
            this.Typography.H3.LineHeight = 1.2;
            this.Typography.H3.LetterSpacing = "0";
            this.Typography.H3.TextTransform = "none";

            this.Typography.H4.FontFamily = "ItalianPlateNo2-Light";
            this.Typography.H4.FontWeight = 600.0;
            // H4 at 1rem is smaller than H6 at 1.125rem, so heading size does not fall with
            // heading level here.
            this.Typography.H4.FontSize = "1rem";
            this.Typography.H4.LineHeight = 1.265;
            this.Typography.H4.LetterSpacing = "0";
            this.Typography.H4.TextTransform = "uppercase";

            this.Typography.H5.FontFamily = "ItalianPlateNo2-Light";
            this.Typography.H5.FontWeight = 600.0;
            this.Typography.H5.FontSize = "0.875rem";
            this.Typography.H5.LineHeight = 1.2;
            this.Typography.H5.LetterSpacing = "0";
            this.Typography.H5.TextTransform = "uppercase";

            this.Typography.H6.FontFamily = "ItalianPlateNo2-Light";
            this.Typography.H6.FontWeight = 500.0;
            this.Typography.H6.FontSize = "1.125rem";
            this.Typography.H6.LineHeight = 1.2;
            this.Typography.H6.LetterSpacing = "0";
            this.Typography.H6.TextTransform = "none";

            this.Typography.Subtitle1.FontFamily = "ItalianPlateNo2-Light";
            this.Typography.Subtitle1.FontWeight = 400.0;
            this.Typography.Subtitle1.FontSize = "1.125rem";
            this.Typography.Subtitle1.LineHeight = 1.35;
            this.Typography.Subtitle1.LetterSpacing = ".00938em";
            this.Typography.Subtitle1.TextTransform = "none";

            this.Typography.Subtitle2.FontFamily = "ItalianPlateNo2-Light";
            this.Typography.Subtitle2.FontWeight = 500.0;
            this.Typography.Subtitle2.FontSize = ".875rem";
            this.Typography.Subtitle2.LineHeight = 1.15;
            this.Typography.Subtitle2.LetterSpacing = "0.00714em";
            this.Typography.Subtitle2.TextTransform = "none";

            this.Typography.Body1.FontFamily = "ItalianPlateNo2-Light";
            this.Typography.Body1.FontWeight = 400.0;
            this.Typography.Body1.FontSize = "1rem";
            this.Typography.Body1.LineHeight = 1.5;
            this.Typography.Body1.LetterSpacing = "0.00938em";
            this.Typography.Body1.TextTransform = "none";

            this.Typography.Body2.FontFamily = "ItalianPlateNo2-Light";
            this.Typography.Body2.FontWeight = 400.0;
            this.Typography.Body2.FontSize = ".875rem";
            this.Typography.Body2.LineHeight = 1.43;
            this.Typography.Body2.LetterSpacing = "0.01071em";
            this.Typography.Body2.TextTransform = "none";

            this.Typography.Button.FontFamily = "ItalianPlateNo2-Light";
            this.Typography.Button.FontWeight = 500.0;
            this.Typography.Button.FontSize = "1.125rem";
            this.Typography.Button.LineHeight = 1.0;
            this.Typography.Button.LetterSpacing = "0.02857em";
            this.Typography.Button.TextTransform = "uppercase";

            // Caption is the only style in this theme that uses a family outside ItalianPlateNo2.
            this.Typography.Caption.FontFamily = "DarbySans-Light";
            this.Typography.Caption.FontWeight = 400.0;
            this.Typography.Caption.FontSize = "0.75rem";
            this.Typography.Caption.LineHeight = 1.66;
            this.Typography.Caption.LetterSpacing = "0.03333em";
            this.Typography.Caption.TextTransform = "none";

            this.Typography.Overline.FontFamily = "ItalianPlateNo2-Light";
            this.Typography.Overline.FontWeight = 400.0;
            this.Typography.Overline.FontSize = "0.875rem";
            // At a 16px root, 0.875rem is 14px, and a LineHeight of 2.66 gives about a 37px line
            // box, far taller than the text itself.
            this.Typography.Overline.LineHeight = 2.66;
            this.Typography.Overline.LetterSpacing = "0.08333em";
            this.Typography.Overline.TextTransform = "none";

            this.Typography.ActionLink.FontFamily = "ItalianPlateNo2-Light";
            this.Typography.ActionLink.FontWeight = 400.0;
            this.Typography.ActionLink.FontSize = "1rem";
            // A LineHeight below 1 makes the line box shorter than the font. At a 16px root, 1rem
            // text gets a 12.8px line box, so the glyphs can extend past it.
            this.Typography.ActionLink.LineHeight = 0.8;
            this.Typography.ActionLink.LetterSpacing = "0.03333em";
            this.Typography.ActionLink.TextTransform = "none";

            // At a 16px root, the default radius is 2px and the button radius is 8px.
            this.LayoutProperties.DefaultBorderRadius = "0.125rem";
            this.LayoutProperties.ButtonBorderRadius = "0.5rem";
            // The mini drawers are 56px wide and the full drawers are 240px wide. Top and bottom
            // drawers use a height of 320px instead of a width.
            this.LayoutProperties.DrawerMiniWidthLeft = "56px";
            this.LayoutProperties.DrawerMiniWidthRight = "56px";
            this.LayoutProperties.DrawerWidthLeft = "240px";
            this.LayoutProperties.DrawerWidthRight = "240px";
            this.LayoutProperties.DrawerHeightTop = "320px";
            this.LayoutProperties.DrawerHeightBottom = "320px";
            this.LayoutProperties.AppbarHeight = "64px";

            this.Palette.DividerLight = "#dadada";
            this.Palette.LinesDefault = "rgba(0,0,0,.2)";
            // These three lines read the appbar colors assigned above at the moment they run. They
            // must stay after those assignments, or the drawer would get whatever value the
            // property held before those lines ran.
            this.Palette.DrawerBackground = this.Palette.AppbarBackground;
            this.Palette.DrawerText = this.Palette.AppbarText;
            this.Palette.DrawerIcon = this.Palette.AppbarText;

            // An alpha of .5 makes these overlays half-transparent white.
            this.Palette.OverlayLight = "rgba(255,255,255,.5)";
            this.Palette.OverlayDark = "rgba(255,255,255,.5)";

            this.Header.Affix = true;
        }

        /// <summary>
        /// Writes bare declarations that end in semicolons and carry no selector into the builder,
        /// then lets the base class append its own output after them.
        /// </summary>
        public override void SetStyle(StringBuilder builder)
        {
            // Under the CSS cascade, if the base writes a declaration with the same name later in
            // the same block, the later one takes effect. These two lines come first for that
            // reason.
            builder.AppendLine("--palette-link-active: #FFC800;");
            builder.AppendLine("--palette-secondary-hover: #1E0046;");
            // The base call is last, so anything it writes follows the two custom properties above
            // in the builder.
            base.SetStyle(builder);
        }
    }
}
