// Stand-in for the maker's module framework (Tallabex.Modularity): a module configures services
// and options, then takes part in the application's initialization.
using Microsoft.Extensions.DependencyInjection;

namespace Tallabex.Modularity;

public abstract class Module
{
    internal ServiceConfigurationContext? ServiceConfigurationContext { get; set; }

    public virtual void ConfigureServices(ServiceConfigurationContext context)
    {
    }

    /// <summary>Adds a configuration step for <typeparamref name="TOptions"/>; only valid while services are configured.</summary>
    protected void Configure<TOptions>(Action<TOptions> configure) where TOptions : class
    {
        var context = ServiceConfigurationContext
            ?? throw new InvalidOperationException("Options can only be configured during ConfigureServices.");
        context.Services.Configure(configure);
    }

    public virtual void OnApplicationInitialization(ApplicationInitializationContext context)
    {
    }

    public virtual Task OnPostApplicationInitializationAsync(ApplicationInitializationContext context) => Task.CompletedTask;
}

/// <summary>Names the modules that must be configured and initialized before the one it marks.</summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class DependsOnAttribute(params Type[] dependedTypes) : Attribute
{
    public Type[] DependedTypes { get; } = dependedTypes;
}

public sealed class ServiceConfigurationContext(IServiceCollection services, Microsoft.Extensions.Configuration.IConfiguration configuration)
{
    public IServiceCollection Services { get; } = services;
    public Microsoft.Extensions.Configuration.IConfiguration Configuration { get; } = configuration;
}

public sealed class ApplicationInitializationContext(IServiceProvider serviceProvider)
{
    public IServiceProvider ServiceProvider { get; } = serviceProvider;
}
