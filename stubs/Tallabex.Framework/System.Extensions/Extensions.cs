// Stand-in for the maker's extension helpers (System.Extensions).
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace System.Extensions;

public static class ValueExtensions
{
    /// <summary>The value, or <paramref name="minimum"/> when it is smaller.</summary>
    public static int EnsureDownTo(this int value, int minimum) => Math.Max(value, minimum);

    public static string ToInvariantString(this double value) => value.ToString(CultureInfo.InvariantCulture);

    public static T As<T>(this object? value) => (T)value!;

    public static string ToJsonString<T>(this T value) => JsonSerializer.Serialize(value);
}

public static class UrlStringExtensions
{
    /// <summary>True for an absolute http(s) or protocol-relative address.</summary>
    public static bool IsExternalLink(this string? url)
        => url is not null && (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
            || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("//", StringComparison.Ordinal));

    public static string EnsureEndsWith(this string value, char suffix) => value.EndsWith(suffix) ? value : value + suffix;
}

public static class EnumExtensions
{
    /// <summary>The member's [Description], else its name (split into words when <paramref name="humanize"/>).</summary>
    public static string GetDescription(this Enum value, bool humanize = false)
        => Member(value)?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? Name(value, humanize);

    /// <summary>The member's [Display(Name)], else its name (split into words when <paramref name="humanize"/>).</summary>
    public static string GetDisplayName(this Enum value, bool humanize = false)
        => Member(value)?.GetCustomAttribute<DisplayAttribute>()?.GetName() ?? Name(value, humanize);

    private static string Name(Enum value, bool humanize)
        => humanize ? System.Text.RegularExpressions.Regex.Replace(value.ToString(), "(?<=[a-z])(?=[A-Z])", " ") : value.ToString();

    private static FieldInfo? Member(Enum value) => value.GetType().GetField(value.ToString());

    /// <summary>The enum member the text names (without regard to case), or <paramref name="defaultValue"/>.</summary>
    public static T? TryToEnum<T>(this string? value, T? defaultValue) where T : struct, Enum
        => Enum.TryParse<T>(value, true, out var result) ? result : defaultValue;
}
