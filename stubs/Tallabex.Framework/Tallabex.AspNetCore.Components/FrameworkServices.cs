// Stand-in for the maker's core component services (Tallabex.AspNetCore.Components): what the
// module engine registers before any module runs.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging;
using Reactive.Bindings.Notifiers;
using Tallabex.AspNetCore.Components.Web.JSInterop;
using Tallabex.AspNetCore.Components.Web.Navigation.Urls;
using Tallabex.ExceptionHandling;

namespace Tallabex.AspNetCore.Components;

/// <summary>Gives code that runs outside components the service provider of the client's scope.</summary>
public interface IClientScopeServiceProviderAccessor
{
    IServiceProvider ServiceProvider { get; set; }
}

internal sealed class ClientScopeServiceProviderAccessor : IClientScopeServiceProviderAccessor
{
    public IServiceProvider ServiceProvider { get; set; } = default!;
}

public static class FrameworkServiceCollectionExtensions
{
    public static IServiceCollection AddFrameworkCore(this IServiceCollection services)
    {
        services.TryAddSingleton<IClientScopeServiceProviderAccessor, ClientScopeServiceProviderAccessor>();
        services.TryAddSingleton<IMessageBroker>(_ => new MessageBroker());
        services.TryAddSingleton<IVersionProvider, AssemblyVersionProvider>();
        services.TryAddScoped<IAppUrlProvider, AppUrlProvider>();
        services.TryAddScoped<IExceptionNotifier, ExceptionNotifier>();
        return services;
    }
}
