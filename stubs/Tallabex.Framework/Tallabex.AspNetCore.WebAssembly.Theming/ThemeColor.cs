// Stand-in for the maker's theme colour type (Tallabex.AspNetCore.WebAssembly.Theming): parses CSS
// hex/rgb(a) colours, darkens/lightens them in HSL and writes them back in a CSS format.
using System.ComponentModel;
using System.Globalization;

namespace Tallabex.AspNetCore.WebAssembly.Theming;

public enum ThemeColorOutputFormats
{
    HEX,
    RGBA,
    ColorElements,
}

[TypeConverter(typeof(ThemeColorConverter))]
public sealed class ThemeColor
{
    public ThemeColor(byte r, byte g, byte b, double a = 1)
    {
        R = r;
        G = g;
        B = b;
        A = Math.Clamp(a, 0, 1);
    }

    /// <summary>A colour written as #rgb, #rrggbb(aa) or rgb(a)(...).</summary>
    public ThemeColor(string value)
        : this(Parse(value))
    {
    }

    private ThemeColor(ThemeColor color)
        : this(color.R, color.G, color.B, color.A)
    {
    }

    /// <summary>The same colour with opacity <paramref name="alpha"/> (0 to 1).</summary>
    public ThemeColor SetOpacity(double alpha) => new(R, G, B, alpha);

    public byte R { get; }
    public byte G { get; }
    public byte B { get; }
    public double A { get; }

    /// <summary>Relative luminance (WCAG 2), 0 for black to 1 for white.</summary>
    public double Luminance
    {
        get
        {
            static double Channel(byte c)
            {
                var s = c / 255.0;
                return s <= 0.03928 ? s / 12.92 : Math.Pow((s + 0.055) / 1.055, 2.4);
            }
            return 0.2126 * Channel(R) + 0.7152 * Channel(G) + 0.0722 * Channel(B);
        }
    }

    /// <summary>Black or white, whichever reads better on this colour.</summary>
    public ThemeColor ContrastText => Luminance > 0.179 ? new ThemeColor(0, 0, 0) : new ThemeColor(255, 255, 255);

    public ThemeColor Darken(float amount) => ShiftLightness(-amount);

    public ThemeColor Lighten(float amount) => ShiftLightness(amount);

    private ThemeColor ShiftLightness(double amount)
    {
        var (h, s, l) = ToHsl();
        return FromHsl(h, s, Math.Clamp(l + amount, 0, 1), A);
    }

    private (double H, double S, double L) ToHsl()
    {
        double r = R / 255.0, g = G / 255.0, b = B / 255.0;
        double max = Math.Max(r, Math.Max(g, b)), min = Math.Min(r, Math.Min(g, b));
        double l = (max + min) / 2, d = max - min;
        if (d == 0)
        {
            return (0, 0, l);
        }
        var s = l > 0.5 ? d / (2 - max - min) : d / (max + min);
        var h = max == r ? (g - b) / d + (g < b ? 6 : 0) : max == g ? (b - r) / d + 2 : (r - g) / d + 4;
        return (h / 6, s, l);
    }

    private static ThemeColor FromHsl(double h, double s, double l, double a)
    {
        if (s == 0)
        {
            var v = (byte)Math.Round(l * 255);
            return new ThemeColor(v, v, v, a);
        }
        var q = l < 0.5 ? l * (1 + s) : l + s - l * s;
        var p = 2 * l - q;
        static double Hue(double p, double q, double t)
        {
            if (t < 0) t += 1;
            if (t > 1) t -= 1;
            if (t < 1 / 6.0) return p + (q - p) * 6 * t;
            if (t < 1 / 2.0) return q;
            if (t < 2 / 3.0) return p + (q - p) * (2 / 3.0 - t) * 6;
            return p;
        }
        byte C(double t) => (byte)Math.Round(Hue(p, q, t) * 255);
        return new ThemeColor(C(h + 1 / 3.0), C(h), C(h - 1 / 3.0), a);
    }

    public string ToString(ThemeColorOutputFormats format) => format switch
    {
        ThemeColorOutputFormats.HEX => $"#{R:x2}{G:x2}{B:x2}",
        ThemeColorOutputFormats.ColorElements => $"{R},{G},{B}",
        _ => $"rgba({R},{G},{B},{A.ToString(CultureInfo.InvariantCulture)})",
    };

    public override string ToString() => ToString(A >= 1 ? ThemeColorOutputFormats.HEX : ThemeColorOutputFormats.RGBA);

    /// <summary>Parses #rgb, #rgba, #rrggbb, #rrggbbaa, rgb(r,g,b) and rgba(r,g,b,a).</summary>
    public static ThemeColor Parse(string value)
    {
        var text = value.Trim();
        if (text.StartsWith('#'))
        {
            var hex = text[1..];
            if (hex.Length is 3 or 4)
            {
                hex = string.Concat(hex.Select(c => new string(c, 2)));
            }
            if (hex.Length is 6 or 8 && hex.All(Uri.IsHexDigit))
            {
                byte At(int i) => byte.Parse(hex.AsSpan(i, 2), NumberStyles.HexNumber);
                return new ThemeColor(At(0), At(2), At(4), hex.Length == 8 ? At(6) / 255.0 : 1);
            }
        }
        else if (text.StartsWith("rgb", StringComparison.OrdinalIgnoreCase) && text.EndsWith(')'))
        {
            var parts = text[(text.IndexOf('(') + 1)..^1].Split(',', StringSplitOptions.TrimEntries);
            if (parts.Length is 3 or 4)
            {
                byte Channel(string s) => (byte)Math.Clamp(double.Parse(s, CultureInfo.InvariantCulture), 0, 255);
                var alpha = parts.Length == 4 ? double.Parse(parts[3], CultureInfo.InvariantCulture) : 1;
                return new ThemeColor(Channel(parts[0]), Channel(parts[1]), Channel(parts[2]), alpha);
            }
        }
        throw new FormatException($"'{value}' is not a hex or rgb(a) colour.");
    }

    public static implicit operator ThemeColor(string value) => Parse(value);

    public static implicit operator string(ThemeColor color) => color.ToString();
}

public static class ThemeColorExtensions
{
    public static ThemeColor ToThemeColor(this string value) => ThemeColor.Parse(value);

    /// <summary>Black or white, whichever reads on this colour.</summary>
    public static ThemeColor GetTextColoring(this ThemeColor color) => color.ContrastText;

    public static string ToHexString(this ThemeColor color) => color.ToString(ThemeColorOutputFormats.HEX);
}

/// <summary>Lets configuration binding turn "#1b1b1b" or "rgba(...)" into a <see cref="ThemeColor"/>.</summary>
public sealed class ThemeColorConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType)
        => sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

    public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object value)
        => value is string text ? ThemeColor.Parse(text) : base.ConvertFrom(context, culture, value);
}
