// Stand-in for the maker's setting template (Tallabex.AspNetCore.WebAssembly.Settings): content shown
// or not depending on a setting's value.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;

namespace Tallabex.AspNetCore.WebAssembly.Settings;

/// <summary>Reads the setting Name and renders ChildContent when If(value) holds, else ElseContent.</summary>
public class SettingTemplate<TValue> : ThemedComponent
{
    private string? _loaded;
    private TValue _value = default!;

    [Parameter] public string Name { get; set; } = string.Empty;
    [Parameter] public Func<TValue, bool>? If { get; set; }
    [Parameter] public RenderFragment<TValue>? ChildContent { get; set; }
    [Parameter] public RenderFragment<TValue>? ElseContent { get; set; }

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();
        if (_loaded != Name)
        {
            _value = await SettingProvider.GetAsync<TValue>(Name);
            _loaded = Name;
        }
    }

    private bool Holds => If is not null ? If(_value) : _value is bool flag ? flag : _value is not null;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (_loaded is null)
        {
            return;
        }
        builder.AddContent(0, (Holds ? ChildContent : ElseContent)?.Invoke(_value));
    }
}
