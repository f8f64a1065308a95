/*
 * Checks the analytics modules that AnalyticsModule registers by the calls they make to their
 * JavaScript modules. Start registers a Production host environment and the module engine, gives
 * all three option types the same enabled flag and tracking id, and sets up one bunit module for
 * each script, with the version from IVersionProvider in its URL. Each test then renders
 * NavigationAnalyticsTracker and drives it by navigating or by publishing an OrderCompleted on
 * IMessageBroker. It then reads back the invocations recorded on those modules or on the runtime
 * as a whole.
 */
using Bunit.JSInterop;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.FileProviders;
using Reactive.Bindings.Notifiers;
using Tallabex.Analytics;
using Tallabex.Analytics.Components;
using Tallabex.Analytics.FacebookAnalytics;
using Tallabex.Analytics.GoogleAnalytics;
using Tallabex.AspNetCore.Components.Web.JSInterop;
using Tallabex.Modularity;

namespace Tallabex.GuestPortal.Tests;

/// <summary>The analytics modules as AnalyticsModule registers them, driven by the tracker.</summary>
public class AnalyticsTests : BunitContext
{
    private sealed class HostEnvironment : IWebAssemblyHostEnvironment
    {
        public string Environment => "Production";
        public string BaseAddress => "http://localhost/";
    }

    private (BunitJSModuleInterop Gtag, BunitJSModuleInterop Gtm, BunitJSModuleInterop Meta) Start(bool enabled, string? trackingId)
    {
        // Loose mode answers calls that have no setup with default results instead of failing the
        // test.
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddSingleton<IWebAssemblyHostEnvironment, HostEnvironment>();
        Services.AddModuleEngine<AnalyticsModule>(new ConfigurationBuilder().Build());
        Services.Configure<GTagAnalyticsOptions>(o => (o.IsEnabled, o.TrackingId) = (enabled, trackingId));
        Services.Configure<GMTAnalyticsOptions>(o => (o.IsEnabled, o.TrackingId) = (enabled, trackingId));
        Services.Configure<FacebookMetaAnalyticsOptions>(o => (o.IsEnabled, o.TrackingId) = (enabled, trackingId));
        // Reading a service builds bunit's service provider, and no more registrations are
        // accepted after that, so every Configure call has to come first. The version goes into
        // the module URLs because a setup only catches an import whose identifier matches it
        // exactly, query included.
        var version = Services.GetRequiredService<IVersionProvider>().Version;
        BunitJSModuleInterop Module(string file) => JSInterop.SetupModule($"http://localhost/js/analytics/{file}?v={version}");
        return (Module("gtag.js"), Module("gtm.js"), Module("meta.js"));
    }

    [Fact]
    public void Navigation_sends_a_page_view_to_each_enabled_module()
    {
        var (gtag, gtm, meta) = Start(true, "ID-1");
        Render<NavigationAnalyticsTracker>();
        var navigation = Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>();
        navigation.NavigateTo("/blog");

        Assert.Equal("ID-1", gtag.VerifyInvoke("init").Arguments[0]);
        // Exactly two config calls are expected, and the second one carries /blog. Its page_url is
        // read from the arguments serialized to JSON, which is the form the script receives.
        var config = gtag.VerifyInvoke("config", 2)[1];
        Assert.Equal("ID-1", config.Arguments[0]);
        Assert.Equal("http://localhost/blog", System.Text.Json.JsonSerializer.SerializeToElement(config.Arguments[1]).GetProperty("page_url").GetString());
        Assert.Equal("http://localhost/blog", gtm.VerifyInvoke("pageView", 2)[1].Arguments[0]);
        meta.VerifyInvoke("pageView", 2);
    }

    [Fact]
    public void OrderCompleted_becomes_a_GTM_event_rounded_to_two_places()
    {
        // The expected values show rounding half away from zero: 12.345 becomes 12.35 and 10.125
        // becomes 10.13, where rounding to even would give 12.34 and 10.12. The tax of 2.004 drops
        // to 2.00.
        var (_, gtm, _) = Start(true, "GTM-1");
        var tracker = Render<NavigationAnalyticsTracker>();
        Services.GetRequiredService<IMessageBroker>().Publish(new OrderCompleted
        {
            Id = "O-7", Currency = "GBP", TotalValue = 12.345m, Tax = 2.004m,
            Items = [new OrderItemAdded { ProductCode = "P1", Name = "Lunch", Price = 10.125m, Discount = 0.5, Quantity = 2 }]
        });

        // The published message reaches the GTM module after the render, so the test waits for the
        // call before reading it.
        tracker.WaitForAssertion(() => gtm.VerifyInvoke("event"));
        var sent = gtm.VerifyInvoke("event");
        Assert.Equal("orderComplate", sent.Arguments[0]);
        // What JS receives: the arguments as JSON.
        var data = System.Text.Json.JsonSerializer.SerializeToElement(sent.Arguments[1]);
        Assert.Equal(12.35m, data.GetProperty("value").GetDecimal());
        Assert.Equal(2.00m, data.GetProperty("tax").GetDecimal());
        var item = data.GetProperty("items")[0];
        Assert.Equal(10.13m, item.GetProperty("price").GetDecimal());
        Assert.Equal(2, item.GetProperty("quantity").GetInt64());
    }

    [Fact]
    public void A_disabled_module_sends_nothing()
    {
        Start(false, "ID-1");
        Render<NavigationAnalyticsTracker>();
        Services.GetRequiredService<IMessageBroker>().Publish(new OrderCompleted { Id = "O-1", Items = [] });

        // With every module disabled, not one JS call is recorded, not even a module import.
        Assert.Empty(JSInterop.Invocations);
    }
}
