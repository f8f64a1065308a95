using Tallabex.Analytics;
using Tallabex.AspNetCore.WebAssembly.Theming.Routing;
using Tallabex.Modularity;

namespace Tallabex.Hospitality.Blazor;

/// <summary>
/// The startup module of the hospitality portal; the module engine runs its dependencies first.
/// </summary>
[DependsOn(typeof(AnalyticsModule))]
public sealed class HospitalityBlazorModule : Module
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        Configure<RouterOptions>(options => options.AppAssembly = typeof(HospitalityBlazorModule).Assembly);
    }
}
