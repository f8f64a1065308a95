/*
 * Defines a guest-portal theme marked with the theme name "5". Its constructor runs the base Theme
 * constructor, then overwrites the scrollbar, palette, typography, layout and header settings with
 * fixed values. SetStyle adds one CSS custom property of its own and then hands the same
 * StringBuilder to the base implementation. Nothing is computed: every colour, size and spacing is
 * a literal, so changing one value never updates a related one.
 */
using System.Text;
using Tallabex.AspNetCore.WebAssembly.Theming;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;

namespace Tallabex.GuestPortal.Shared.Themes;

/// <summary>
/// The theme's name is the string "5", not the class name, so anything that refers to this theme by
/// name has to use that string.
/// </summary>
[ThemeName("5")]
public class ValneraTheme : Theme
{
    /// <summary>
    /// The base constructor runs first, so Palette, Typography and LayoutProperties already exist
    /// when these assignments run. Each line overwrites a base value, and any property not assigned
    /// here keeps whatever the base constructor gave it.
    /// </summary>
    public ValneraTheme() : base()
    {
        // Scrollbar width is in px rather than rem, so it stays 12px whatever the root font size
        // is.
        ScrollbarThumbBackground = "#0C0F20";
        ScrollbarWidth = "12px";
        Palette.Logo = "#000000"; 
        Palette.LogoText = "#ffffff"; 
        Palette.Brand = "#1b1b1b"; 
        Palette.BrandText = "#ffffff"; 
        Palette.Black = "#000000"; 
        Palette.White = "#ffffff"; 

        // Each colour has a matching ContrastText value for text drawn on top of it. When a
        // background colour changes, its partner should be checked so the text stays readable.
        Palette.Primary = "#000000"; 
        Palette.PrimaryContrastText = "#ffffff"; 
        Palette.Secondary = "#da322f"; 
        Palette.SecondaryContrastText = "#ffffff"; 
        Palette.Tertiary = "#f7f7f7"; 
        Palette.TertiaryContrastText = "#000000"; 
        Palette.Quaternary = "#f6f6f6"; 
        Palette.QuaternaryContrastText = "#828282"; 
        // Info uses the same red as Secondary, #da322f, so changing one does not change the other.
        Palette.Info = "#da322f"; 
        Palette.InfoContrastText = "#ffffff"; 
        Palette.Success = "#068e2c"; 
        Palette.SuccessContrastText = "#ffffff"; 
        Palette.Warning = "#f97600"; 
        Palette.WarningContrastText = "#000000"; 
        Palette.Error = "#e30613"; 
        Palette.ErrorContrastText = "#ffffff"; 
        Palette.Dark = "#ededed"; 
        Palette.DarkContrastText = "#000000"; 


        Palette.TextPrimary = "#1d1d1b"; 

        Palette.Background = "#eef0f1";
        Palette.BackgroundGrey = "#f8f8f8";
        Palette.Surface = "#ffffff";
        Palette.SurfaceText = "#000000";
	    Palette.AppbarBackground = "#000000";
        Palette.AppbarText = "#ffffff";

        Palette.SurfacePrimary = "#f5f5f5";
        Palette.SurfacePrimaryContrastText = "#000000";
        Palette.SurfaceSecondary = "#494949";
        Palette.SurfaceSecondaryContrastText = "#f8f8f8";
        Palette.SurfaceTertiary = "#ededed";
        Palette.SurfaceTertiaryContrastText = "#ababab";
        Palette.SurfaceQuaternary = "#fafafa";
        Palette.SurfaceQuaternaryContrastText = "#1b1b1b";

        // The Darken and Lighten shades are hand-picked literals and are not derived from their
        // base colours. For example, Secondary is #da322f, SecondaryDarken is #ab2725 and
        // SecondaryLighten is #e15d5b. Editing a base colour leaves these shades as they were.
        Palette.SurfaceDarken = "#da322f";
        Palette.SurfaceLighten = "#f6f6f6";
        Palette.SurfacePrimaryDarken = "#bdbdbd";
        Palette.SurfacePrimaryLighten = "#f6f6f6";
        Palette.SurfaceSecondaryDarken = "#f6f6f6";
        Palette.SurfaceSecondaryLighten = "#4f4f4f";
        Palette.SurfaceTertiaryDarken = "#000000";
        Palette.SurfaceTertiaryLighten = "#414141";
        Palette.SurfaceQuaternaryDarken = "#e7e7e7";
        Palette.SurfaceQuaternaryLighten = "#f3f3f3";

        // PrimaryDarken equals Primary (#000000), so a darkened primary state looks the same as
        // the normal one.
        Palette.PrimaryDarken = "#000000";
        Palette.PrimaryLighten = "#414141";
        Palette.SecondaryDarken = "#ab2725";
        Palette.SecondaryLighten = "#e15d5b";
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
        Palette.DarkDarken = "#cccccc";
        Palette.DarkLighten = "#efefef";

        Palette.GrayDefault = "#9d9c9c";
        Palette.GrayLight = "#d8d8d8";
        Palette.GrayLighter = "#f6f6f6";
        Palette.GrayLighten = "#cccccc";
        Palette.GrayDark = "#e1e1e1";
        Palette.GrayDarken = "#bdbdbd";
        Palette.GrayDarker = "#e8e8e8";

        // The null-forgiving operator only silences nullable warnings. If the base constructor
        // left any Typography entry null, these assignments throw a NullReferenceException while
        // the theme is being constructed. FontWeight enum members are cast to int because the
        // property stores a number.
        Typography.Default!.FontFamily = "Brown";
        Typography.Default!.FontWeight = (int)FontWeight.W4;
        // At the noted 16px root, .875rem works out to 14px.
        Typography.Default!.FontSize = ".875rem"; // 1rem is 16px
        Typography.Default!.LineHeight = 1.43;
        Typography.Default!.LetterSpacing = "0.01071em";
        Typography.Default!.TextTransform = "none";
        Typography.H1!.FontFamily = "Brown";
        Typography.H1!.FontWeight = (int)FontWeight.W6;
        // 1.875rem × 16px = 30px. With LineHeight 1, each line box is also 30px tall.
        Typography.H1!.FontSize = "1.875rem"; // 1rem is 16px
        Typography.H1!.LineHeight = 1;
        Typography.H1!.LetterSpacing = "0";
        Typography.H1!.TextTransform = "uppercase";
        Typography.H2!.FontFamily = "Brown";
        Typography.H2!.FontWeight = (int)FontWeight.W6;
        Typography.H2!.FontSize = "1.75rem"; // 1rem is 16px
        Typography.H2!.LineHeight = 1.2;
        Typography.H2!.LetterSpacing = "0";
        Typography.H2!.TextTransform = "none";
        Typography.H3!.FontFamily = "Brown";
        Typography.H3!.FontWeight = (int)FontWeight.W5;
        Typography.H3!.FontSize = "1.625rem"; // 1rem is 16px
        Typography.H3!.LineHeight = 1.2;
        Typography.H3!.LetterSpacing = "0";
        Typography.H3!.TextTransform = "none";
        Typography.H4!.FontFamily = "Brown";
        Typography.H4!.FontWeight = (int)FontWeight.W6;
        // H4 is 16px and H5 is 14px, but H6 below is 18px, so heading sizes here do not shrink
        // with the heading level.
        Typography.H4!.FontSize = "1rem"; // 1rem is 16px
        Typography.H4!.LineHeight = 1.265;
        Typography.H4!.LetterSpacing = "0";
        Typography.H4!.TextTransform = "uppercase";
        Typography.H5!.FontFamily = "Brown";
        Typography.H5!.FontWeight = (int)FontWeight.W6;
        Typography.H5!.FontSize = "0.875rem"; // 1rem is 16px
        Typography.H5!.LineHeight = 1.2;
        Typography.H5!.LetterSpacing = "0";
        Typography.H5!.TextTransform = "uppercase";
        Typography.H6!.FontFamily = "Brown";
        Typography.H6!.FontWeight = (int)FontWeight.W5;
        // 1.125rem × 16px = 18px, the same size as Subtitle1.
        Typography.H6!.FontSize = "1.125rem"; // 1rem is 16px
        Typography.H6!.LineHeight = 1.2;
        Typography.H6!.LetterSpacing = "0";
        Typography.H6!.TextTransform = "none";
        Typography.Subtitle1!.FontFamily = "Brown";
        Typography.Subtitle1!.FontWeight = (int)FontWeight.W4;
        Typography.Subtitle1!.FontSize = "1.125rem"; // 1rem is 16px
        Typography.Subtitle1!.LineHeight = 1.35;
        Typography.Subtitle1!.LetterSpacing = ".00938em";
        Typography.Subtitle1!.TextTransform = "none";
        Typography.Subtitle2!.FontFamily = "Brown";
        Typography.Subtitle2!.FontWeight = (int)FontWeight.W5;
        Typography.Subtitle2!.FontSize = ".875rem"; // 1rem is 16px
        Typography.Subtitle2!.LineHeight = 1.15;
        Typography.Subtitle2!.LetterSpacing = "0.00714em";
        Typography.Subtitle2!.TextTransform = "none";
        Typography.Body1!.FontFamily = "Brown";
        Typography.Body1!.FontWeight = (int)FontWeight.W4;
        Typography.Body1!.FontSize = "1rem"; // 1rem is 16px
        Typography.Body1!.LineHeight = 1.5;
        Typography.Body1!.LetterSpacing = "0.00938em";
        Typography.Body1!.TextTransform = "none";
        Typography.Body2!.FontFamily = "Brown";
        Typography.Body2!.FontWeight = (int)FontWeight.W4;
        Typography.Body2!.FontSize = ".875rem"; // 1rem is 16px
        Typography.Body2!.LineHeight = 1.43;
        Typography.Body2!.LetterSpacing = "0.01071em";
        Typography.Body2!.TextTransform = "none";
        Typography.Button!.FontFamily = "Brown";
        Typography.Button!.FontWeight = (int)FontWeight.W5;
        Typography.Button!.FontSize = ".875rem"; // 1rem is 16px
        // 1d is a double literal equal to 1, so it has the same effect as the plain 1 used for H1.
        Typography.Button!.LineHeight = 1d;
        Typography.Button!.LetterSpacing = "0.02857em";
        Typography.Button!.TextTransform = "uppercase";
        Typography.Caption!.FontFamily = "Brown";
        Typography.Caption!.FontWeight = (int)FontWeight.W4;
        Typography.Caption!.FontSize = "0.75rem"; // 1rem is 16px
        Typography.Caption!.LineHeight = 1.66;
        Typography.Caption!.LetterSpacing = "0.03333em";
        Typography.Caption!.TextTransform = "none";
        Typography.Overline!.FontFamily = "Brown";
        Typography.Overline!.FontWeight = (int)FontWeight.W4;
        Typography.Overline!.FontSize = "0.875rem"; // 1rem is 16px
        Typography.Overline!.LineHeight = 2.66;
        Typography.Overline!.LetterSpacing = "0.08333em";
        Typography.Overline!.TextTransform = "none";
        Typography.ActionLink!.FontFamily = "Brown";
        Typography.ActionLink!.FontWeight = (int)FontWeight.W4;
        Typography.ActionLink!.FontSize = "0.75rem"; // 1rem is 16px
        // A line height of 0.8 is smaller than the 12px font size (0.75rem × 16px), so each line
        // box is about 9.6px and the glyphs can extend past it.
        Typography.ActionLink!.LineHeight = 0.8;
        Typography.ActionLink!.LetterSpacing = "0.03333em";
        Typography.ActionLink!.TextTransform = "none";

        // 0.125rem = 2px and 0.5rem = 8px at the noted root size. Buttons therefore get a rounder
        // corner than other elements.
        LayoutProperties.DefaultBorderRadius = "0.125rem"; // 1rem is 16px
        LayoutProperties.ButtonBorderRadius = "0.5rem"; // 1rem is 16px
        // The drawer and appbar sizes are in px, so unlike the rem values above they do not scale
        // with the root font size.
        LayoutProperties.DrawerMiniWidthLeft = "56px";
        LayoutProperties.DrawerMiniWidthRight = "56px";
        LayoutProperties.DrawerWidthLeft = "240px";
        LayoutProperties.DrawerWidthRight = "240px";
        LayoutProperties.DrawerHeightTop = "320px";
        LayoutProperties.DrawerHeightBottom = "320px";
        LayoutProperties.AppbarHeight = "64px";
        // These two palette values are set after the layout block. Order inside the constructor
        // does not matter, because each is a separate property assignment.
        Palette.DividerLight = "#dadada";
        Palette.LinesDefault = "rgba(0,0,0,.2)";
        Header.Affix = true;
     }

    /// <summary>
    /// Writes this theme's own custom property into the builder and then lets the base class append
    /// the rest, so this line ends up before the base output.
    /// </summary>
    public override void SetStyle(StringBuilder builder)
    {
        // The value is a literal and is not read from Palette, so changing Palette.White or any
        // other palette entry leaves it unchanged. If the base output declares the same property
        // in the same block, CSS uses the later declaration, which would override this one.
        builder.AppendLine("--palette-link-active: #FFF;");
        // Calling base after appending keeps every style the base Theme produces. Without this
        // call, only this single property would be emitted.
        base.SetStyle(builder);
    }

}
