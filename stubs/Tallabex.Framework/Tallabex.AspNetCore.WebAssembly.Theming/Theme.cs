// Stand-in for the maker's theme model (Tallabex.AspNetCore.WebAssembly.Theming): palette, typography
// and layout values that a theme writes into the page as CSS custom properties.
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace Tallabex.AspNetCore.WebAssembly.Theming;

public class Theme
{
    public Palette Palette { get; } = new();
    public Typography Typography { get; } = new();
    public LayoutProperties LayoutProperties { get; } = new();
    public ThemeHeader Header { get; } = new();

    public string ScrollbarThumbBackground { get; set; } = "#c1c1c1";
    public string ScrollbarTrackBackground { get; set; } = "#f1f1f1";
    public string ScrollbarWidth { get; set; } = "8px";

    /// <summary>Derives the contrast texts and the darker/lighter shades from the base colours.</summary>
    public void GenerateColorPalette() => Palette.Generate();

    /// <summary>Appends the theme's CSS custom property declarations (<c>--name: value;</c>).</summary>
    public virtual void SetStyle(StringBuilder builder)
    {
        foreach (var property in typeof(Palette).GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            Declare(builder, "palette-" + Kebab(property.Name), property.GetValue(Palette));
        }
        foreach (var property in typeof(Typography).GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            var style = (BaseTypography)property.GetValue(Typography)!;
            var prefix = "typography-" + Kebab(property.Name);
            Declare(builder, prefix + "-font-family", style.FontFamily);
            Declare(builder, prefix + "-font-weight", style.FontWeight);
            Declare(builder, prefix + "-font-size", style.FontSize);
            Declare(builder, prefix + "-line-height", style.LineHeight);
            Declare(builder, prefix + "-letter-spacing", style.LetterSpacing);
            Declare(builder, prefix + "-text-transform", style.TextTransform);
        }
        foreach (var property in typeof(LayoutProperties).GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            Declare(builder, Kebab(property.Name), property.GetValue(LayoutProperties));
        }
        Declare(builder, "scrollbar-thumb-background", ScrollbarThumbBackground);
        Declare(builder, "scrollbar-track-background", ScrollbarTrackBackground);
        Declare(builder, "scrollbar-width", ScrollbarWidth);
    }

    /// <summary>The style sheet for the page: the custom properties on :root and the base rules that use them.</summary>
    public string GetStyleSheet()
    {
        var builder = new StringBuilder(":root{\n");
        SetStyle(builder);
        builder.AppendLine("}");
        builder.AppendLine("body{background:var(--palette-background);color:var(--palette-text-primary);" + TypographyRule("default") + "}");
        for (var level = 1; level <= 6; level++)
        {
            builder.AppendLine($"h{level}{{{TypographyRule("h" + level)}}}");
        }
        builder.AppendLine("::-webkit-scrollbar{width:var(--scrollbar-width);height:var(--scrollbar-width)}");
        builder.AppendLine("::-webkit-scrollbar-thumb{background:var(--scrollbar-thumb-background)}");
        builder.AppendLine("::-webkit-scrollbar-track{background:var(--scrollbar-track-background)}");
        return builder.ToString();
    }

    private static string TypographyRule(string name)
        => string.Concat(new[] { "font-family", "font-weight", "font-size", "line-height", "letter-spacing", "text-transform" }
            .Select(p => $"{p}:var(--typography-{name}-{p});"));

    private static void Declare(StringBuilder builder, string name, object? value)
    {
        if (value is not null)
        {
            builder.Append("--").Append(name).Append(": ")
                .Append(Convert.ToString(value, CultureInfo.InvariantCulture)).AppendLine(";");
        }
    }

    private static string Kebab(string name) => Regex.Replace(name, "(?<=[a-z0-9])([A-Z])", "-$1").ToLowerInvariant();
}

public class Palette
{
    public Palette() => Generate();

    public ThemeColor Black { get; set; } = "#000000";
    public ThemeColor White { get; set; } = "#ffffff";
    public ThemeColor Logo { get; set; } = "#594ae2";
    public ThemeColor Brand { get; set; } = "#594ae2";
    public ThemeColor Primary { get; set; } = "#594ae2";
    public ThemeColor Secondary { get; set; } = "#ff4081";
    public ThemeColor Tertiary { get; set; } = "#1ec8a5";
    public ThemeColor Quaternary { get; set; } = "#dcdee6";
    public ThemeColor Info { get; set; } = "#2196f3";
    public ThemeColor Success { get; set; } = "#00c853";
    public ThemeColor Warning { get; set; } = "#ff9800";
    public ThemeColor Error { get; set; } = "#f44336";
    public ThemeColor Dark { get; set; } = "#424242";
    public ThemeColor Background { get; set; } = "#ffffff";
    public ThemeColor BackgroundGrey { get; set; } = "#f5f5f5";
    public ThemeColor Surface { get; set; } = "#ffffff";
    public ThemeColor SurfacePrimary { get; set; } = "#eceff1";
    public ThemeColor SurfaceSecondary { get; set; } = "#494949";
    public ThemeColor SurfaceTertiary { get; set; } = "#e8e8e8";
    public ThemeColor SurfaceQuaternary { get; set; } = "#494949";
    public ThemeColor AppbarBackground { get; set; } = "#594ae2";
    public ThemeColor DrawerBackground { get; set; } = "#ffffff";
    public ThemeColor TextSecondary { get; set; } = "rgba(0,0,0,.54)";
    public ThemeColor TextDisabled { get; set; } = "rgba(0,0,0,.38)";
    public ThemeColor ActionDisabled { get; set; } = "rgba(0,0,0,.26)";
    public ThemeColor ActionDisabledBackground { get; set; } = "rgba(0,0,0,.12)";
    public ThemeColor LinesDefault { get; set; } = "rgba(0,0,0,.12)";
    public ThemeColor Divider { get; set; } = "#e0e0e0";
    public ThemeColor DividerLight { get; set; } = "#eeeeee";
    public string OverlayLight { get; set; } = "rgba(255,255,255,.5)";
    public string OverlayDark { get; set; } = "rgba(33,33,33,.5)";
    public string GrayDefault { get; set; } = "#9e9e9e";
    public string GrayLight { get; set; } = "#bdbdbd";
    public string GrayLighter { get; set; } = "#e0e0e0";
    public string GrayLighten { get; set; } = "#eeeeee";
    public string GrayDark { get; set; } = "#757575";
    public string GrayDarken { get; set; } = "#616161";
    public string GrayDarker { get; set; } = "#424242";

    // Derived from the base colours above by Generate(), which the constructor runs.
    public ThemeColor LogoText { get; set; } = null!;
    public ThemeColor BrandText { get; set; } = null!;
    public ThemeColor TextPrimary { get; set; } = null!;
    public ThemeColor SurfaceText { get; set; } = null!;
    public ThemeColor AppbarText { get; set; } = null!;
    public ThemeColor DrawerText { get; set; } = null!;
    public ThemeColor DrawerIcon { get; set; } = null!;
    public ThemeColor PrimaryContrastText { get; set; } = null!;
    public ThemeColor SecondaryContrastText { get; set; } = null!;
    public ThemeColor TertiaryContrastText { get; set; } = null!;
    public ThemeColor QuaternaryContrastText { get; set; } = null!;
    public ThemeColor InfoContrastText { get; set; } = null!;
    public ThemeColor SuccessContrastText { get; set; } = null!;
    public ThemeColor WarningContrastText { get; set; } = null!;
    public ThemeColor ErrorContrastText { get; set; } = null!;
    public ThemeColor DarkContrastText { get; set; } = null!;
    public ThemeColor SurfacePrimaryContrastText { get; set; } = null!;
    public ThemeColor SurfaceSecondaryContrastText { get; set; } = null!;
    public ThemeColor SurfaceTertiaryContrastText { get; set; } = null!;
    public ThemeColor SurfaceQuaternaryContrastText { get; set; } = null!;
    public string PrimaryDarken { get; set; } = null!;
    public string PrimaryLighten { get; set; } = null!;
    public string SecondaryDarken { get; set; } = null!;
    public string SecondaryLighten { get; set; } = null!;
    public string TertiaryDarken { get; set; } = null!;
    public string TertiaryLighten { get; set; } = null!;
    public string QuaternaryDarken { get; set; } = null!;
    public string QuaternaryLighten { get; set; } = null!;
    public string InfoDarken { get; set; } = null!;
    public string InfoLighten { get; set; } = null!;
    public string SuccessDarken { get; set; } = null!;
    public string SuccessLighten { get; set; } = null!;
    public string WarningDarken { get; set; } = null!;
    public string WarningLighten { get; set; } = null!;
    public string ErrorDarken { get; set; } = null!;
    public string ErrorLighten { get; set; } = null!;
    public string DarkDarken { get; set; } = null!;
    public string DarkLighten { get; set; } = null!;
    public string SurfaceDarken { get; set; } = null!;
    public string SurfaceLighten { get; set; } = null!;
    public string SurfacePrimaryDarken { get; set; } = null!;
    public string SurfacePrimaryLighten { get; set; } = null!;
    public string SurfaceSecondaryDarken { get; set; } = null!;
    public string SurfaceSecondaryLighten { get; set; } = null!;
    public string SurfaceTertiaryDarken { get; set; } = null!;
    public string SurfaceTertiaryLighten { get; set; } = null!;
    public string SurfaceQuaternaryDarken { get; set; } = null!;
    public string SurfaceQuaternaryLighten { get; set; } = null!;

    /// <summary>Sets every contrast text (black or white by luminance) and darker/lighter shade from its base colour.</summary>
    public void Generate()
    {
        static (ThemeColor Contrast, string Darken, string Lighten) Derive(ThemeColor color)
            => (color.ContrastText, color.Darken(.08f).ToString(), color.Lighten(.08f).ToString());

        LogoText = Logo.ContrastText;
        BrandText = Brand.ContrastText;
        TextPrimary = Background.ContrastText;
        AppbarText = AppbarBackground.ContrastText;
        DrawerText = DrawerIcon = DrawerBackground.ContrastText;
        (PrimaryContrastText, PrimaryDarken, PrimaryLighten) = Derive(Primary);
        (SecondaryContrastText, SecondaryDarken, SecondaryLighten) = Derive(Secondary);
        (TertiaryContrastText, TertiaryDarken, TertiaryLighten) = Derive(Tertiary);
        (QuaternaryContrastText, QuaternaryDarken, QuaternaryLighten) = Derive(Quaternary);
        (InfoContrastText, InfoDarken, InfoLighten) = Derive(Info);
        (SuccessContrastText, SuccessDarken, SuccessLighten) = Derive(Success);
        (WarningContrastText, WarningDarken, WarningLighten) = Derive(Warning);
        (ErrorContrastText, ErrorDarken, ErrorLighten) = Derive(Error);
        (DarkContrastText, DarkDarken, DarkLighten) = Derive(Dark);
        (SurfaceText, SurfaceDarken, SurfaceLighten) = Derive(Surface);
        (SurfacePrimaryContrastText, SurfacePrimaryDarken, SurfacePrimaryLighten) = Derive(SurfacePrimary);
        (SurfaceSecondaryContrastText, SurfaceSecondaryDarken, SurfaceSecondaryLighten) = Derive(SurfaceSecondary);
        (SurfaceTertiaryContrastText, SurfaceTertiaryDarken, SurfaceTertiaryLighten) = Derive(SurfaceTertiary);
        (SurfaceQuaternaryContrastText, SurfaceQuaternaryDarken, SurfaceQuaternaryLighten) = Derive(SurfaceQuaternary);
    }
}

public class BaseTypography
{
    public BaseTypography()
    {
    }

    public BaseTypography(string fontSize, double fontWeight, double lineHeight, string letterSpacing, string textTransform = "none")
    {
        FontSize = fontSize;
        FontWeight = fontWeight;
        LineHeight = lineHeight;
        LetterSpacing = letterSpacing;
        TextTransform = textTransform;
    }

    public string FontFamily { get; set; } = "Roboto, Helvetica, Arial, sans-serif";
    public double FontWeight { get; set; } = 400;
    public string FontSize { get; set; } = ".875rem";
    public double LineHeight { get; set; } = 1.43;
    public string LetterSpacing { get; set; } = ".01071em";
    public string TextTransform { get; set; } = "none";
}

public class Typography
{
    public BaseTypography Default { get; set; } = new(".875rem", 400, 1.43, ".01071em");
    public BaseTypography H1 { get; set; } = new("6rem", 300, 1.167, "-.01562em");
    public BaseTypography H2 { get; set; } = new("3.75rem", 300, 1.2, "-.00833em");
    public BaseTypography H3 { get; set; } = new("3rem", 400, 1.167, "0");
    public BaseTypography H4 { get; set; } = new("2.125rem", 400, 1.235, ".00735em");
    public BaseTypography H5 { get; set; } = new("1.5rem", 400, 1.334, "0");
    public BaseTypography H6 { get; set; } = new("1.25rem", 500, 1.6, ".0075em");
    public BaseTypography Subtitle1 { get; set; } = new("1rem", 400, 1.75, ".00938em");
    public BaseTypography Subtitle2 { get; set; } = new(".875rem", 500, 1.57, ".00714em");
    public BaseTypography Body1 { get; set; } = new("1rem", 400, 1.5, ".00938em");
    public BaseTypography Body2 { get; set; } = new(".875rem", 400, 1.43, ".01071em");
    public BaseTypography Button { get; set; } = new(".875rem", 500, 1.75, ".02857em", "uppercase");
    public BaseTypography Caption { get; set; } = new(".75rem", 400, 1.66, ".03333em");
    public BaseTypography Overline { get; set; } = new(".75rem", 400, 2.66, ".08333em", "uppercase");
    public BaseTypography ActionLink { get; set; } = new(".875rem", 500, 1.5, ".02857em", "uppercase");
}

public class LayoutProperties
{
    public string DefaultBorderRadius { get; set; } = "4px";
    public string ButtonBorderRadius { get; set; } = "4px";
    public string DrawerMiniWidthLeft { get; set; } = "56px";
    public string DrawerMiniWidthRight { get; set; } = "56px";
    public string DrawerWidthLeft { get; set; } = "240px";
    public string DrawerWidthRight { get; set; } = "240px";
    public string DrawerHeightTop { get; set; } = "320px";
    public string DrawerHeightBottom { get; set; } = "320px";
    public string AppbarHeight { get; set; } = "64px";
}

public class ThemeHeader
{
    /// <summary>Whether the header sticks to the top once the page scrolls.</summary>
    public bool Affix { get; set; }
}
