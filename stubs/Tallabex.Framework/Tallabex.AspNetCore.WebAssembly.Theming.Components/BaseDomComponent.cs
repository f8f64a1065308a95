// Stand-in for the maker's themed base components (Tallabex.AspNetCore.WebAssembly.Theming.Components):
// a component that renders one element with merged CSS classes and styles, a layout, and a component
// that follows sign-in changes.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Tallabex.AspNetCore.Components;
using Tallabex.AspNetCore.WebAssembly.Helpers;

namespace Tallabex.AspNetCore.WebAssembly.Theming.Components;

public abstract class BaseDomComponent : BaseComponent
{
    [Parameter] public string? Class { get; set; }

    [Parameter] public string? Style { get; set; }

    [Parameter] public string? Id { get; set; }

    [Parameter(CaptureUnmatchedValues = true)]
    public Dictionary<string, object>? Attributes { get; set; }

    /// <summary>Markup to render as HTML rather than as text.</summary>
    public static MarkupString Html(string? html) => new(html ?? string.Empty);

    /// <summary>The component's own classes (BuildClasses) followed by the Class parameter.</summary>
    protected string ClassNames
    {
        get
        {
            var builder = new ClassBuilder();
            BuildClasses(builder);
            return builder.Add(Class).Build();
        }
    }

    /// <summary>The component's own styles (BuildStyles) followed by the Style parameter.</summary>
    protected string StyleNames
    {
        get
        {
            var builder = new StyleBuilder();
            BuildStyles(builder);
            return builder.Add(Style).Build();
        }
    }

    protected virtual void BuildClasses(ClassBuilder builder)
    {
    }

    protected virtual void BuildStyles(StyleBuilder builder)
    {
    }
}

/// <summary>A layout: the router hands it the page as Body.</summary>
public abstract class BaseLayoutComponent : BaseComponent
{
    [Parameter] public RenderFragment? Body { get; set; }
}

/// <summary>Calls AuthenticationChanged whenever the signed-in user changes.</summary>
public abstract class BaseAuthenticationStateChangedComponent : BaseDomComponent
{
    [Inject] protected AuthenticationStateProvider AuthenticationStateProvider { get; set; } = default!;

    protected override void OnInitialized()
    {
        AuthenticationStateProvider.AuthenticationStateChanged += OnAuthenticationStateChanged;
        base.OnInitialized();
    }

    private async void OnAuthenticationStateChanged(Task<AuthenticationState> state)
    {
        await state;
        await InvokeAsync(AuthenticationChanged);
    }

    protected virtual Task AuthenticationChanged() => InvokeStateHasChanged();

    protected override void Dispose(bool disposing)
    {
        AuthenticationStateProvider.AuthenticationStateChanged -= OnAuthenticationStateChanged;
        base.Dispose(disposing);
    }
}
