// Stand-in for the maker's service collection helpers (Tallabex.AspNetCore.WebAssembly.DependencyInjection.Extensions):
// read instances back from a service collection while services are still being configured.
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Tallabex.AspNetCore.WebAssembly.DependencyInjection.Extensions;

public static class ServiceCollectionExtensions
{
    /// <summary>
    /// The <see cref="IConfiguration"/> registered as an instance in the collection. WebAssemblyHostBuilder
    /// only registers its configuration in Build(), so the start must register it before modules run.
    /// </summary>
    public static IConfiguration GetConfiguration(this IServiceCollection services)
        => services.GetSingletonInstanceOrNull<IConfiguration>()
           ?? services.GetSingletonInstanceOrNull<IConfigurationRoot>()
           ?? throw new InvalidOperationException(
               "No IConfiguration instance is registered yet; register the host's configuration (services.AddSingleton<IConfiguration>(configuration)) before configuring services that read it.");

    /// <summary>The instance registered with <c>AddSingleton(instance)</c> for <typeparamref name="T"/>.</summary>
    public static T GetSingletonInstance<T>(this IServiceCollection services) where T : class
        => services.GetSingletonInstanceOrNull<T>()
           ?? throw new InvalidOperationException($"No singleton instance of {typeof(T).FullName} is registered.");

    private static T? GetSingletonInstanceOrNull<T>(this IServiceCollection services) where T : class
        => services.LastOrDefault(d => d.ServiceType == typeof(T) && !d.IsKeyedService && d.ImplementationInstance is T)
            ?.ImplementationInstance as T;
}
