// Stand-in for the maker's toolbars (Tallabex.AspNetCore.WebAssembly.Theming.Toolbars): named
// toolbars that modules configure through ToolbarOptions, and a page's own toolbar.
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Options;
using OneOf;

namespace Tallabex.AspNetCore.WebAssembly.Theming.Toolbars;

public class ToolbarItem(OneOf<RenderFragment, Type> component)
{
    public OneOf<RenderFragment, Type> Component { get; } = component;
}

public class Toolbar(string name)
{
    public string Name { get; } = name;

    public List<ToolbarItem> Items { get; } = new();
}

public class ToolbarOptions
{
    public Dictionary<string, Toolbar> Toolbars { get; } = new(StringComparer.OrdinalIgnoreCase);
}

public interface IToolbarManager
{
    Task<Toolbar> GetAsync(string name);
}

internal sealed class ToolbarManager(IOptions<ToolbarOptions> options) : IToolbarManager
{
    public Task<Toolbar> GetAsync(string name)
        => Task.FromResult(options.Value.Toolbars.TryGetValue(name, out var toolbar) ? toolbar : new Toolbar(name));
}

public class PageToolbarItem(Type componentType, Dictionary<string, object?>? arguments = null)
{
    public Type ComponentType { get; } = componentType;

    public Dictionary<string, object?>? Arguments { get; } = arguments;
}

/// <summary>The components a page shows in its header.</summary>
public class PageToolbar
{
    public List<PageToolbarItem> Items { get; } = new();
}

public interface IPageToolbarManager
{
    Task<PageToolbarItem[]> GetItemsAsync(PageToolbar toolbar);
}

internal sealed class PageToolbarManager : IPageToolbarManager
{
    public Task<PageToolbarItem[]> GetItemsAsync(PageToolbar toolbar) => Task.FromResult(toolbar.Items.ToArray());
}
