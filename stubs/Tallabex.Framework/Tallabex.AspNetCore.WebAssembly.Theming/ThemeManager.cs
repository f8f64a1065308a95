// Stand-in for the maker's theme selection (Tallabex.AspNetCore.WebAssembly.Theming): the declared
// themes, the theme in force (configuration "Theming:ThemeName", else the default name) and the
// component that writes its CSS into the page.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Options;
using System.Reflection;

namespace Tallabex.AspNetCore.WebAssembly.Theming;

[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class ThemeNameAttribute(string name) : Attribute
{
    public string Name { get; } = name;
}

public class ThemingOptions
{
    public ThemeTypeList Themes { get; } = new();

    /// <summary>The <see cref="ThemeNameAttribute"/> name of the theme used when configuration names none.</summary>
    public string? DefaultThemeName { get; set; }
}

public class ThemeTypeList : List<Type>
{
    public void Add<TTheme>() where TTheme : Theme
    {
        if (!Contains(typeof(TTheme)))
        {
            Add(typeof(TTheme));
        }
    }
}

public interface IThemeManager
{
    Theme CurrentTheme { get; }
}

public class ThemeManager : IThemeManager
{
    public const string ThemeNameKey = "Theming:ThemeName";

    private readonly IServiceProvider _services;
    private readonly ThemingOptions _options;
    private Theme? _current;

    public ThemeManager(IServiceProvider services, IOptions<ThemingOptions> options)
    {
        _services = services;
        _options = options.Value;
    }

    public Theme CurrentTheme => _current ??= Resolve();

    public static string NameOf(Type themeType) => themeType.GetCustomAttribute<ThemeNameAttribute>()?.Name ?? themeType.Name;

    private Theme Resolve()
    {
        var name = _services.GetService<IConfiguration>()?[ThemeNameKey] ?? _options.DefaultThemeName;
        var type = _options.Themes.FirstOrDefault(t => NameOf(t) == name) ?? _options.Themes.FirstOrDefault();
        if (type is null)
        {
            return new Theme();
        }
        // The registered singleton is the instance configuration was bound onto.
        return (Theme?)_services.GetService(type) ?? (Theme)ActivatorUtilities.CreateInstance(_services, type);
    }
}

public static class ThemingServiceCollectionExtensions
{
    public static IServiceCollection AddTheming(this IServiceCollection services)
    {
        services.AddOptions<ThemingOptions>();
        services.TryAddSingleton<IThemeManager, ThemeManager>();
        return services;
    }
}

/// <summary>Renders the current theme's style sheet (its CSS custom properties on :root) as a &lt;style&gt; element.</summary>
public sealed class ThemeStyles : ComponentBase
{
    [Inject] private IThemeManager ThemeManager { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "style");
        builder.AddMarkupContent(1, ThemeManager.CurrentTheme.GetStyleSheet());
        builder.CloseElement();
    }
}
