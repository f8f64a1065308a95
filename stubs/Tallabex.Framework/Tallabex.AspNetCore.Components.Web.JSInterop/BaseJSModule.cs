// Stand-in for the maker's JS module base (Tallabex.AspNetCore.Components.Web.JSInterop): imports
// ModuleFileName as an ES module on first use and calls its exports without letting a JS failure
// escape.
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.JSInterop;

namespace Tallabex.AspNetCore.Components.Web.JSInterop;

public abstract class BaseJSModule : IAsyncDisposable, IDisposable
{
    private IJSObjectReference? _module;

    protected BaseJSModule(IJSRuntime jsRuntime, IVersionProvider versionProvider, IWebAssemblyHostEnvironment hostEnvironment)
    {
        JSRuntime = jsRuntime;
        VersionProvider = versionProvider;
        HostEnvironment = hostEnvironment;
    }

    /// <summary>URL of the ES module to import.</summary>
    public abstract string ModuleFileName { get; }

    protected IJSRuntime JSRuntime { get; }

    protected IVersionProvider VersionProvider { get; }

    protected IWebAssemblyHostEnvironment HostEnvironment { get; }

    /// <summary>True once the module has been imported.</summary>
    public bool IsInitialized => _module != null;

    /// <summary>Imports the module if needed and calls <paramref name="identifier"/>; a failure leaves the page as it was.</summary>
    protected async ValueTask InvokeSafeVoidAsync(string identifier, params object?[] args)
    {
        try
        {
            _module ??= await JSRuntime.InvokeAsync<IJSObjectReference>("import", ModuleFileName);
            await _module.InvokeVoidAsync(identifier, args);
        }
        catch (Exception ex) when (ex is JSException or JSDisconnectedException or InvalidOperationException)
        {
            Console.Error.WriteLine($"{ModuleFileName} {identifier}: {ex.Message}");
        }
    }

    protected virtual void Dispose(bool disposing)
    {
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    public async ValueTask DisposeAsync()
    {
        if (_module != null)
        {
            try
            {
                await _module.DisposeAsync();
            }
            catch (JSDisconnectedException)
            {
            }
            _module = null;
        }
        Dispose();
    }
}

public interface IVersionProvider
{
    string Version { get; }
}

/// <summary>The version of the program that started, used to bust cached JS modules.</summary>
internal sealed class AssemblyVersionProvider : IVersionProvider
{
    public string Version { get; } =
        System.Reflection.Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "1.0.0.0";
}
