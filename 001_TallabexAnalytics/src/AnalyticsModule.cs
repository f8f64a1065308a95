/*
 * Registers the three JavaScript analytics modules as scoped services, along with their option
 * types. Each module is added under its own type and again as IAnalytics through a factory that
 * resolves that same registration. Within one scope, both lookups therefore return a single
 * instance.
 */
namespace Tallabex.Analytics;

public class AnalyticsModule : Module
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        context.Services.AddScoped<Analytics.GoogleAnalytics.GTAGJSModule>();
        context.Services.AddScoped<IAnalytics, Analytics.GoogleAnalytics.GTAGJSModule>(s => s.GetRequiredService<Analytics.GoogleAnalytics.GTAGJSModule>());
        
        context.Services.AddScoped<Analytics.GoogleAnalytics.GTMJSModule>();
        context.Services.AddScoped<IAnalytics, Analytics.GoogleAnalytics.GTMJSModule>(s => s.GetRequiredService<Analytics.GoogleAnalytics.GTMJSModule>());
        
        context.Services.AddScoped<Analytics.GoogleAnalytics.FacebookMetaJSModule>();
        context.Services.AddScoped<IAnalytics, Analytics.GoogleAnalytics.FacebookMetaJSModule>(s => s.GetRequiredService<Analytics.GoogleAnalytics.FacebookMetaJSModule>());

        // Empty delegates only register the option types; the values stay at their defaults,
        // IsEnabled false and TrackingId null, unless other configuration sets them.
        Configure<Analytics.GoogleAnalytics.GMTAnalyticsOptions>(_ => { });
        Configure<Analytics.GoogleAnalytics.GTagAnalyticsOptions>(_ => { });
        Configure<Analytics.FacebookAnalytics.FacebookMetaAnalyticsOptions>(_ => { });
    }
}
