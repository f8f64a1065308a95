// Stand-in for the maker's page layout state (Tallabex.AspNetCore.WebAssembly.Theming.Components):
// the breadcrumbs, title and toolbar items the current page sets for the layout.
using System.Collections.ObjectModel;
using Reactive.Bindings;
using Tallabex.AspNetCore.WebAssembly.Theming.Toolbars;

namespace Tallabex.AspNetCore.WebAssembly.Theming.Components;

public class BreadcrumbItem(string text, string? url = null, string? icon = null)
{
    public string Text { get; } = text;

    public string? Url { get; } = url;

    public string? Icon { get; } = icon;
}

public class PageLayout
{
    public ObservableCollection<BreadcrumbItem> BreadcrumbItems { get; } = new();

    public ObservableCollection<PageToolbarItem> ToolbarItems { get; } = new();

    public ReactivePropertySlim<string?> Title { get; } = new();
}
