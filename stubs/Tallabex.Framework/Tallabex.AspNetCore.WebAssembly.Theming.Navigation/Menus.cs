// Stand-in for the maker's menus (Tallabex.AspNetCore.WebAssembly.Theming.Navigation): named menus
// that modules configure through MenuOptions.
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Options;
using OneOf;

namespace Tallabex.AspNetCore.WebAssembly.Theming.Navigation;

public class ApplicationMenuItem(string name, string displayName, string url)
{
    public string Name { get; } = name;

    public string DisplayName { get; } = displayName;

    public string Url { get; } = url;

    /// <summary>An extra fragment, or a component type rendered with CustomData as parameters.</summary>
    public OneOf<RenderFragment?, Type> Component { get; set; } = (RenderFragment?)null;

    public Dictionary<string, object>? CustomData { get; set; }

    /// <summary>Whether the item is shown: every item is.</summary>
    public bool Visible() => true;
}

public class ApplicationMenu(string name)
{
    public string Name { get; } = name;

    public List<ApplicationMenuItem> Items { get; } = new();
}

public class MenuOptions
{
    public Dictionary<string, ApplicationMenu> Menus { get; } = new(StringComparer.OrdinalIgnoreCase);

    public ApplicationMenu Get(string name) => Menus.TryGetValue(name, out var menu) ? menu : Menus[name] = new ApplicationMenu(name);
}

public interface IMenuManager
{
    Task<ApplicationMenu> GetAsync(string name);

    /// <summary>The item of any menu whose URL is <paramref name="url"/> (without regard to a leading slash or case), or null.</summary>
    Task<ApplicationMenuItem?> GetMenuItemByUrlAsync(string url);
}

internal sealed class MenuManager(IOptions<MenuOptions> options) : IMenuManager
{
    public Task<ApplicationMenu> GetAsync(string name) => Task.FromResult(options.Value.Get(name));

    public Task<ApplicationMenuItem?> GetMenuItemByUrlAsync(string url)
        => Task.FromResult(options.Value.Menus.Values.SelectMany(m => m.Items)
            .FirstOrDefault(i => string.Equals(i.Url.TrimStart('/'), url.TrimStart('/'), StringComparison.OrdinalIgnoreCase)));
}
