// Stand-in for the maker's module engine (Tallabex.Modularity): it orders the modules by their
// [DependsOn] attributes, dependencies first, and runs each phase over all of them in that order.
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Tallabex.AspNetCore.Components;

namespace Tallabex.Modularity;

public interface IModuleEngine
{
    Type StartupModuleType { get; }

    IReadOnlyList<Module> Modules { get; }
}

public sealed class ModuleEngine : IModuleEngine
{
    public ModuleEngine(Type startupModuleType)
    {
        StartupModuleType = startupModuleType;
        var ordered = new List<Type>();
        Visit(startupModuleType, ordered, []);
        Modules = ordered.Select(t => (Module)Activator.CreateInstance(t)!).ToList();
    }

    public Type StartupModuleType { get; }

    public IReadOnlyList<Module> Modules { get; }

    private static void Visit(Type type, List<Type> ordered, HashSet<Type> visiting)
    {
        if (ordered.Contains(type))
        {
            return;
        }
        if (!visiting.Add(type))
        {
            throw new InvalidOperationException($"Circular module dependency through {type.FullName}.");
        }
        foreach (var attribute in type.GetCustomAttributes(typeof(DependsOnAttribute), true).Cast<DependsOnAttribute>())
        {
            foreach (var dependency in attribute.DependedTypes)
            {
                Visit(dependency, ordered, visiting);
            }
        }
        ordered.Add(type);
    }

    public void ConfigureServices(IServiceCollection services, IConfiguration configuration)
    {
        var context = new ServiceConfigurationContext(services, configuration);
        foreach (var module in Modules)
        {
            module.ServiceConfigurationContext = context;
            module.ConfigureServices(context);
            module.ServiceConfigurationContext = null;
        }
    }

    public async Task InitializeAsync(IServiceProvider serviceProvider)
    {
        serviceProvider.GetRequiredService<IClientScopeServiceProviderAccessor>().ServiceProvider = serviceProvider;
        var context = new ApplicationInitializationContext(serviceProvider);
        foreach (var module in Modules)
        {
            module.OnApplicationInitialization(context);
        }
        foreach (var module in Modules)
        {
            await module.OnPostApplicationInitializationAsync(context);
        }
    }
}

public static class ModuleEngineExtensions
{
    /// <summary>Registers the framework's core services and runs every module's ConfigureServices.</summary>
    public static ModuleEngine AddModuleEngine<TStartupModule>(this IServiceCollection services, IConfiguration configuration)
        where TStartupModule : Module
    {
        var engine = new ModuleEngine(typeof(TStartupModule));
        services.AddSingleton<IModuleEngine>(engine);
        // Modules read the configuration from the services while they configure them.
        services.AddSingleton(configuration);
        services.AddFrameworkCore();
        engine.ConfigureServices(services, configuration);
        return engine;
    }

    /// <summary>Runs OnApplicationInitialization, then OnPostApplicationInitializationAsync, over the client's scope.</summary>
    public static Task InitializeModulesAsync(this IServiceProvider serviceProvider)
        => ((ModuleEngine)serviceProvider.GetRequiredService<IModuleEngine>()).InitializeAsync(serviceProvider);
}
