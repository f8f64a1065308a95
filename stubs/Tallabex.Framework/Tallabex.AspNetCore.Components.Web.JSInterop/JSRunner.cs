// Stand-in for the maker's JS runner (Tallabex.AspNetCore.Components.Web.JSInterop): calls global JS
// functions and the framework's DOM helpers (wwwroot/tallabex.js).
using Microsoft.JSInterop;

namespace Tallabex.AspNetCore.Components.Web.JSInterop;

public sealed record BoundingClientRect(double Top, double Bottom, double Left, double Right, double Width, double Height);

public sealed record ElementInfo(BoundingClientRect BoundingClientRect);

public interface IJSRunner
{
    ValueTask JsInvokeVoidAsync(string identifier, params object?[] args);

    ValueTask<T> JsInvokeAsync<T>(string identifier, params object?[] args);

    ValueTask AddClassAsync(string selector, string className);

    ValueTask RemoveClassAsync(string selector, string className);

    ValueTask<ElementInfo> GetElementInfo(string selector);
}

internal sealed class JSRunner(IJSRuntime js) : IJSRunner
{
    public ValueTask JsInvokeVoidAsync(string identifier, params object?[] args) => js.InvokeVoidAsync(identifier, args);

    public ValueTask<T> JsInvokeAsync<T>(string identifier, params object?[] args) => js.InvokeAsync<T>(identifier, args);

    public ValueTask AddClassAsync(string selector, string className) => js.InvokeVoidAsync("tallabex.addClass", selector, className);

    public ValueTask RemoveClassAsync(string selector, string className) => js.InvokeVoidAsync("tallabex.removeClass", selector, className);

    public ValueTask<ElementInfo> GetElementInfo(string selector) => js.InvokeAsync<ElementInfo>("tallabex.elementInfo", selector);
}
