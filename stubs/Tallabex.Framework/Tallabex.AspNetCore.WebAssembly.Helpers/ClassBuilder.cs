// Stand-in for the maker's CSS class and style builders (Tallabex.AspNetCore.WebAssembly.Helpers).
namespace Tallabex.AspNetCore.WebAssembly.Helpers;

public sealed class ClassBuilder
{
    private readonly List<string> _classes = new();

    public ClassBuilder Add(string? value, bool when = true)
    {
        if (when && !string.IsNullOrWhiteSpace(value))
        {
            _classes.Add(value.Trim());
        }
        return this;
    }

    public ClassBuilder If(string value, Func<bool> when) => Add(value, when());

    public string Build() => string.Join(' ', _classes);
}

public sealed class StyleBuilder
{
    private readonly List<string> _styles = new();

    public StyleBuilder Add(string? value, bool when = true)
    {
        if (when && !string.IsNullOrWhiteSpace(value))
        {
            _styles.Add(value.Trim().TrimEnd(';'));
        }
        return this;
    }

    public StyleBuilder Add(string property, string? value, bool when = true)
        => Add(string.IsNullOrWhiteSpace(value) ? null : $"{property}: {value}", when);

    /// <summary>Adds the property with the value <paramref name="value"/> gives, only when <paramref name="when"/> holds.</summary>
    public StyleBuilder GetIf(string property, Func<string?> value, Func<bool> when) => when() ? Add(property, value()) : this;

    public string Build() => _styles.Count == 0 ? string.Empty : string.Join("; ", _styles) + ";";
}
