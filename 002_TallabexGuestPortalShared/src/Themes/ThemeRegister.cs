/*
 * Registers the guest portal's fifteen themes. Each theme is created once, added as a singleton
 * instance, and then given the values from a numbered "Themes:N" configuration section by binding
 * onto that same instance. Finally the theme types are listed in ThemingOptions, and the theme
 * named "8" is made the default. Registration must happen before binding, because the binding step
 * fetches each instance back from the service collection.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Tallabex.AspNetCore.WebAssembly.DependencyInjection.Extensions;
using Tallabex.AspNetCore.WebAssembly.Theming;

namespace Tallabex.GuestPortal.Shared.Themes;

public static class ThemeRegister {
    /// <summary>
    /// The configuration is taken from the service collection itself, not passed in as a parameter.
    /// </summary>
    public static void ConfigureThemes(IServiceCollection services) {
        IConfiguration config = services.GetConfiguration();
        
        // The instances are created up front so that the objects registered below are the same
        // ones that configuration is later bound onto.
        OrangeTheme orangeTheme = new();
        LordsTheme lordsTheme = new();
        ValneraTheme valneraTheme = new();
        ElririxTheme elririxTheme = new();
        TelTheme telTheme = new();
        QualetoTheme qualetoTheme = new();
        WanderersTheme wanderersTheme = new();
        PELROTRATheme pelrotraTheme = new();
        GarmerexTheme garmerexTheme = new();
        ArsenalTheme arsenalTheme = new();
        CYRETIXTheme cyretixTheme = new();
        LANVOTROTheme lanvotroTheme = new();
        DolphinsTheme dolphinsTheme = new();
        SharksTheme sharksTheme = new();
        MelnolioTheme melnolioTheme = new();

        // AddSingleton with an instance registers it under its concrete type, and every resolution
        // of that type returns this same object.
        services.AddSingleton(orangeTheme);
        services.AddSingleton(lordsTheme);
        services.AddSingleton(valneraTheme);
        services.AddSingleton(elririxTheme);
        services.AddSingleton(telTheme);
        services.AddSingleton(qualetoTheme);
        services.AddSingleton(wanderersTheme);
        services.AddSingleton(pelrotraTheme);
        services.AddSingleton(garmerexTheme);
        services.AddSingleton(arsenalTheme);
        services.AddSingleton(cyretixTheme);
        services.AddSingleton(lanvotroTheme);
        services.AddSingleton(dolphinsTheme);
        services.AddSingleton(sharksTheme);
        services.AddSingleton(melnolioTheme);
        
        // Bind changes the registered instance in place, overwriting constructor defaults only for
        // keys present in the section; for example, "Themes:1" fills TelTheme, whose ThemeName is
        // "1". The keys used here are 0–3 and 5–15.
        config.Bind("Themes:0", services.GetSingletonInstance<QualetoTheme>());
        config.Bind("Themes:1", services.GetSingletonInstance<TelTheme>());
        config.Bind("Themes:2", services.GetSingletonInstance<LordsTheme>());
        config.Bind("Themes:3", services.GetSingletonInstance<WanderersTheme>());
        config.Bind("Themes:5", services.GetSingletonInstance<ValneraTheme>());
        config.Bind("Themes:6", services.GetSingletonInstance<ElririxTheme>());
        config.Bind("Themes:7", services.GetSingletonInstance<OrangeTheme>());
        config.Bind("Themes:8", services.GetSingletonInstance<ArsenalTheme>());
        config.Bind("Themes:9", services.GetSingletonInstance<CYRETIXTheme>());
        config.Bind("Themes:10", services.GetSingletonInstance<LANVOTROTheme>());
        config.Bind("Themes:11", services.GetSingletonInstance<DolphinsTheme>());
        config.Bind("Themes:12", services.GetSingletonInstance<MelnolioTheme>());
        config.Bind("Themes:13", services.GetSingletonInstance<SharksTheme>());
        config.Bind("Themes:14", services.GetSingletonInstance<PELROTRATheme>());
        config.Bind("Themes:15", services.GetSingletonInstance<GarmerexTheme>());
        
        // The lambda runs when ThemingOptions is resolved, not at this call; it adds the theme
        // types, and the default is picked by theme name, as set with the ThemeName attribute.
        services.Configure<ThemingOptions>(themes => {
            themes.Themes.Add<OrangeTheme>();
            themes.Themes.Add<LordsTheme>();
            themes.Themes.Add<ValneraTheme>();
            themes.Themes.Add<ElririxTheme>();
            themes.Themes.Add<TelTheme>();
            themes.Themes.Add<QualetoTheme>();
            themes.Themes.Add<WanderersTheme>();
            themes.Themes.Add<ArsenalTheme>();
            themes.Themes.Add<CYRETIXTheme>();
            themes.Themes.Add<LANVOTROTheme>();
            themes.Themes.Add<DolphinsTheme>();
            themes.Themes.Add<SharksTheme>();
            themes.Themes.Add<MelnolioTheme>();
            themes.Themes.Add<PELROTRATheme>();
            themes.Themes.Add<GarmerexTheme>();
            themes.DefaultThemeName = "8";
        });
    }
}
