/*
 * Sets up a complete visual theme. The constructor fills the inherited scrollbar, Palette,
 * Typography, LayoutProperties and Header settings with literal values. SetStyle then writes three
 * extra CSS custom properties into the StringBuilder before passing it on to the base
 * implementation. Every colour is a hard-coded literal, including each Darken and Lighten shade,
 * so changing a base colour means editing its shades by hand.
 */
using System.Text;
using Tallabex.AspNetCore.WebAssembly.Theming;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;

namespace Tallabex.GuestPortal.Shared.Themes;

/// <summary>
/// ThemeName gives this class the name "12"; OrangeTheme uses "7".
/// </summary>
[ThemeName("12")]
public class MelnolioTheme : Theme
{
	/// <summary>
	/// Assigns every value directly and, unlike OrangeTheme, does not call GenerateColorPalette, so
	/// nothing below is computed from the base colours.
	/// </summary>
	public MelnolioTheme()
	{
		ScrollbarThumbBackground = "#1E0046";
		ScrollbarWidth = "12px";

		Palette.Logo = "#015bab";
		Palette.LogoText = "#ffffff";

		Palette.Brand = "#015bab"; // used only within logo brand button
		Palette.BrandText = "#ffffff"; // used only within logo brand button

		Palette.Black = "#000000";
		Palette.White = "#ffffff";

		Palette.Primary = "#015bab";
		Palette.PrimaryContrastText = "#ffffff";

		Palette.Secondary = "#eb212e";
		Palette.SecondaryContrastText = "#ffffff";

		Palette.Tertiary = "#015bab";
		Palette.TertiaryContrastText = "#ffffff";

		Palette.Quaternary = "#dcdee6";
		Palette.QuaternaryContrastText = "#000000";

		Palette.Info = "#015bab";
		Palette.InfoContrastText = "#ffffff";

		Palette.Success = "#015bab";
		Palette.SuccessContrastText = "#ffffff";

		Palette.Warning = "#eb212e";
		Palette.WarningContrastText = "#ffffff";

		Palette.Error = "#eb212e";
		Palette.ErrorContrastText = "#ffffff";

		Palette.Dark = "#a5a5a5";
		Palette.DarkContrastText = "#323232";

		Palette.TextPrimary = "#000000";

		// Background is the same grey as BackgroundGrey (0xf8 = 248 on each channel), written in
		// rgba form at full opacity.
		Palette.Background = "rgba(248,248,248,1)";
		Palette.BackgroundGrey = "#f8f8f8";

		Palette.Surface = "#ffffff";
		Palette.SurfaceText = "#000000"; // based on Surface

		Palette.AppbarBackground = "#015bab";
		Palette.AppbarText = "#ffffff"; // based on Appbar

		#region Surface colors

		// Surface tertiary and quaternary both use #434d96, the same colour SetStyle emits as the
		// secondary hover value.
		Palette.SurfacePrimary = "#015bab";
		Palette.SurfacePrimaryContrastText = "#ffffff";

		Palette.SurfaceSecondary = "#eb212e";
		Palette.SurfaceSecondaryContrastText = "#ffffff";

		Palette.SurfaceTertiary = "#434d96";
		Palette.SurfaceTertiaryContrastText = "#ffffff";

		Palette.SurfaceQuaternary = "#434d96";
		Palette.SurfaceQuaternaryContrastText = "#ffffff";

		Palette.SurfaceDarken = "#ffc800";
		Palette.SurfaceLighten = "#f6f6f6";

		// Each Darken/Lighten pair brackets its base colour: for #015bab, the darker #004786
		// lowers the green channel from 0x5b to 0x47 and the blue from 0xab to 0x86, while the
		// lighter #377ebd raises green from 0x5b to 0x7e.
		Palette.SurfacePrimaryDarken = "#004786";
		Palette.SurfacePrimaryLighten = "#377ebd";
		Palette.SurfaceSecondaryDarken = "#b81924";
		Palette.SurfaceSecondaryLighten = "#ef515b";

		Palette.SurfaceTertiaryDarken = "#343c75";
		Palette.SurfaceTertiaryLighten = "#6b73ac";

		Palette.SurfaceQuaternaryDarken = "#343c75";
		Palette.SurfaceQuaternaryLighten = "#6b73ac";

		#endregion Surface colors

		// These reuse the surface shades. Primary, Info and Success share the trio
		// #015bab/#004786/#377ebd, and Secondary, Warning and Error share #eb212e/#b81924/#ef515b,
		// so to keep them matching, edit every member of a group together.
		Palette.PrimaryDarken = "#004786";
		Palette.PrimaryLighten = "#377ebd";
		Palette.SecondaryDarken = "#b81924";
		Palette.SecondaryLighten = "#ef515b";

		Palette.TertiaryDarken = "#cccccc";
		Palette.TertiaryLighten = "#e1e1e1";

		Palette.QuaternaryDarken = "#bcbec4";
		Palette.QuaternaryLighten = "#e1e2e9";

		Palette.InfoDarken = "#004786";
		Palette.InfoLighten = "#377ebd";

		Palette.SuccessDarken = "#004786";
		Palette.SuccessLighten = "#377ebd";

		Palette.WarningDarken = "#b81924";
		Palette.WarningLighten = "#ef515b";

		Palette.ErrorDarken = "#b81924";
		Palette.ErrorLighten = "#ef515b";

		Palette.DarkDarken = "#7f7f7f";
		Palette.DarkLighten = "#d4d4d4";

		// From light to dark the greys run GrayLighter (#e1e1e1), GrayLighten (#d7d7d7), GrayLight
		// (#cecdcd), GrayDefault, GrayDark, GrayDarken and GrayDarker (#4e4e4e), so the names do
		// not follow the shade order on their own.
		Palette.GrayDefault = "#9d9c9c";
		Palette.GrayLight = "#cecdcd";
		Palette.GrayLighter = "#e1e1e1";
		Palette.GrayLighten = "#d7d7d7";
		Palette.GrayDark = "#8d8c8c";
		Palette.GrayDarken = "#6d6d6d";
		Palette.GrayDarker = "#4e4e4e";

		#region Typography
		// Fonts are given by family name only. Default and Body2 carry identical settings, and the
		// headings mix FjallaOne for H1 to H3, Poppins for H4 and H5, and Roboto Condensed for H6.
		Typography.Default.FontFamily = "Poppins";
		Typography.Default.FontWeight = 400;
		Typography.Default.FontSize = ".875rem";
		Typography.Default.LineHeight = 1.43;
		Typography.Default.LetterSpacing = "0.01071em";
		Typography.Default.TextTransform = "none";

		Typography.H1.FontFamily = "FjallaOne";
		Typography.H1.FontWeight = 600;
		Typography.H1.FontSize = "1.875rem";
		Typography.H1.LineHeight = 1;
		Typography.H1.LetterSpacing = "0";
		Typography.H1.TextTransform = "uppercase";

		Typography.H2.FontFamily = "FjallaOne";
		Typography.H2.FontWeight = 600;
		Typography.H2.FontSize = "1.75rem";
		Typography.H2.LineHeight = 1.2;
		Typography.H2.LetterSpacing = "0";
		Typography.H2.TextTransform = "none";

		Typography.H3.FontFamily = "FjallaOne";
		Typography.H3.FontWeight = 500;
		Typography.H3.FontSize = "1.625rem";
		Typography.H3.LineHeight = 1.2;
		Typography.H3.LetterSpacing = "0";
		Typography.H3.TextTransform = "none";

		Typography.H4.FontFamily = "Poppins";
		Typography.H4.FontWeight = 600;
		Typography.H4.FontSize = "1rem";
		Typography.H4.LineHeight = 1.265;
		Typography.H4.LetterSpacing = "0";
		Typography.H4.TextTransform = "uppercase";

		Typography.H5.FontFamily = "Poppins";
		Typography.H5.FontWeight = 600;
		Typography.H5.FontSize = "0.875rem";
		Typography.H5.LineHeight = 1.2;
		Typography.H5.LetterSpacing = "0";
		Typography.H5.TextTransform = "uppercase";

		Typography.H6.FontFamily = "Roboto Condensed";
		Typography.H6.FontWeight = 500;
		Typography.H6.FontSize = "1.125rem";
		Typography.H6.LineHeight = 1.2;
		Typography.H6.LetterSpacing = "0";
		Typography.H6.TextTransform = "none";

		Typography.Subtitle1.FontFamily = "Poppins";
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

		Typography.Body1.FontFamily = "Poppins";
		Typography.Body1.FontWeight = 400;
		Typography.Body1.FontSize = "1rem";
		Typography.Body1.LineHeight = 1.5;
		Typography.Body1.LetterSpacing = "0.00938em";
		Typography.Body1.TextTransform = "none";

		Typography.Body2.FontFamily = "Poppins";
		Typography.Body2.FontWeight = 400;
		Typography.Body2.FontSize = ".875rem";
		Typography.Body2.LineHeight = 1.43;
		Typography.Body2.LetterSpacing = "0.01071em";
		Typography.Body2.TextTransform = "none";

		// Button is the only style set to Exo2, and it is one of the four uppercase styles
		// together with H1, H4 and H5.
		Typography.Button.FontFamily = "Exo2";
		Typography.Button.FontWeight = 500;
		Typography.Button.FontSize = "1.125rem";
		Typography.Button.LineHeight = 1.0;
		Typography.Button.LetterSpacing = "0.02857em";
		Typography.Button.TextTransform = "uppercase";

		Typography.Caption.FontFamily = "FjallaOne";
		Typography.Caption.FontWeight = 400;
		Typography.Caption.FontSize = "0.75rem";
		Typography.Caption.LineHeight = 1.66;
		Typography.Caption.LetterSpacing = "0.03333em";
		Typography.Caption.TextTransform = "none";

		Typography.Overline.FontFamily = "Roboto Condensed";
		Typography.Overline.FontWeight = 400;
		Typography.Overline.FontSize = "0.875rem";
		Typography.Overline.LineHeight = 2.66;
		Typography.Overline.LetterSpacing = "0.08333em";
		Typography.Overline.TextTransform = "none";

		Typography.ActionLink.FontFamily = "Poppins";
		Typography.ActionLink.FontWeight = 400;
		Typography.ActionLink.FontSize = "1rem";
		Typography.ActionLink.LineHeight = .8;
		Typography.ActionLink.LetterSpacing = "0.03333em";
		Typography.ActionLink.TextTransform = "none";


		#endregion Typography

		// Sizes are CSS strings that carry their units. Left and right drawer widths match, and so
		// do the top and bottom drawer heights.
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

		// The drawer colours copy the appbar values assigned earlier, so these lines must stay
		// after those assignments. DrawerIcon takes the appbar text colour, not its background.
		Palette.DrawerBackground = Palette.AppbarBackground;
		Palette.DrawerText = Palette.AppbarText;
		Palette.DrawerIcon = Palette.AppbarText;

		Palette.OverlayLight = "rgba(255,255,255,.5)";

		Palette.OverlayDark = "rgba(255,255,255,.5)";

		Header.Affix = true;
	}

	/// <summary>
	/// Appends three fixed custom properties first and then hands the builder to the base, so these
	/// lines come before anything the base adds. The interpolated strings contain no placeholders,
	/// so each is written exactly as shown.
	/// </summary>
	public override void SetStyle(StringBuilder builder)
	{
		builder.AppendLine($"--palette-secondary-hover: #434D96;");
		builder.AppendLine($"--palette-link-active: #DCB133;");
		builder.AppendLine($"--login-logo-height: 6rem;");
		base.SetStyle(builder);
	}
}
