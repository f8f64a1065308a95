// Stand-in for the maker's template components (Tallabex.AspNetCore.WebAssembly.Theming.Components):
// conditional templates (on a condition or a setting), style helpers and layout hooks that render
// content registered by one component in another place of the layout.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Tallabex.AspNetCore.WebAssembly.Settings;

namespace Tallabex.AspNetCore.WebAssembly.Theming.Components;

/// <summary>Then (or ChildContent) when If() holds, else Else.</summary>
public class Template : ComponentBase
{
    [Parameter] public Func<bool>? If { get; set; }
    [Parameter] public RenderFragment? Then { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }
    [Parameter] public RenderFragment? Else { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
        => builder.AddContent(0, If?.Invoke() != false ? Then ?? ChildContent : Else);
}

/// <summary>
/// A SettingTemplate of a true/false setting, for markup (Razor can't tell a generic and a non-generic
/// component of one name apart, so the generic one lives in Tallabex.AspNetCore.WebAssembly.Settings).
/// </summary>
public class SettingTemplate : SettingTemplate<bool>
{
}

/// <summary>A &lt;style&gt; element with the given CSS.</summary>
public class Style : ComponentBase
{
    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "style");
        builder.AddContent(1, ChildContent);
        builder.CloseElement();
    }
}

/// <summary>Declares the CSS in ChildContent under a generated class name and hands that name back through Classname.</summary>
public class Styled : ComponentBase
{
    private readonly string _class = "styled-" + Guid.NewGuid().ToString("N")[..8];

    [Parameter] public string? Classname { get; set; }
    [Parameter] public EventCallback<string> ClassnameChanged { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override async Task OnParametersSetAsync()
    {
        if (Classname != _class)
        {
            Classname = _class;
            await ClassnameChanged.InvokeAsync(_class);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "style");
        builder.AddContent(1, $".{_class} {{ ");
        builder.AddContent(2, ChildContent);
        builder.AddContent(3, " }");
        builder.CloseElement();
    }
}

/// <summary>The fragments LayoutHook components register under a name, for LayoutHookProvider to render.</summary>
public interface ILayoutHookRegistry
{
    event Action<string>? Changed;

    IReadOnlyList<RenderFragment> Get(string name);

    void Set(string name, object owner, RenderFragment? content);

    void Remove(string name, object owner);
}

public sealed class LayoutHookRegistry : ILayoutHookRegistry
{
    private readonly Dictionary<string, List<(object Owner, RenderFragment Content)>> _hooks = new(StringComparer.OrdinalIgnoreCase);

    public event Action<string>? Changed;

    public IReadOnlyList<RenderFragment> Get(string name)
        => _hooks.TryGetValue(name, out var list) ? list.Select(h => h.Content).ToList() : Array.Empty<RenderFragment>();

    public void Set(string name, object owner, RenderFragment? content)
    {
        if (!_hooks.TryGetValue(name, out var list))
        {
            _hooks[name] = list = new();
        }
        var index = list.FindIndex(h => h.Owner == owner);
        if (index >= 0)
        {
            list[index] = (owner, content ?? (_ => { }));
        }
        else
        {
            list.Add((owner, content ?? (_ => { })));
        }
        Changed?.Invoke(name);
    }

    public void Remove(string name, object owner)
    {
        if (_hooks.TryGetValue(name, out var list) && list.RemoveAll(h => h.Owner == owner) > 0)
        {
            Changed?.Invoke(name);
        }
    }
}

/// <summary>Renders nothing itself: its ChildContent is shown by the LayoutHookProvider of the same Name.</summary>
public class LayoutHook : ComponentBase, IDisposable
{
    private string? _name;

    [Inject] private ILayoutHookRegistry Registry { get; set; } = default!;

    [Parameter] public string Name { get; set; } = string.Empty;
    [Parameter] public RenderFragment? ChildContent { get; set; }

    protected override void OnParametersSet()
    {
        if (_name is not null && _name != Name)
        {
            Registry.Remove(_name, this);
        }
        _name = Name;
        Registry.Set(Name, this, ChildContent);
    }

    protected override bool ShouldRender() => false;

    public void Dispose()
    {
        if (_name is not null)
        {
            Registry.Remove(_name, this);
        }
    }
}

/// <summary>Renders the content of the LayoutHook components with its Name.</summary>
public class LayoutHookProvider : ComponentBase, IDisposable
{
    [Inject] private ILayoutHookRegistry Registry { get; set; } = default!;

    [Parameter] public string Name { get; set; } = string.Empty;

    protected override void OnInitialized() => Registry.Changed += OnChanged;

    private void OnChanged(string name)
    {
        if (string.Equals(name, Name, StringComparison.OrdinalIgnoreCase))
        {
            _ = InvokeAsync(StateHasChanged);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        foreach (var content in Registry.Get(Name))
        {
            builder.AddContent(0, content);
        }
    }

    public void Dispose() => Registry.Changed -= OnChanged;
}
