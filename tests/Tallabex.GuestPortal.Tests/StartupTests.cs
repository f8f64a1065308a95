/*
 * Starts the portal and checks that start-up registered the content block mappings and bound the
 * Google Analytics settings, going through the resolved services rather than the module itself.
 */
using Microsoft.Extensions.Options;
using Tallabex.Analytics.GoogleAnalytics;
using Tallabex.AspNetCore.Components;
using Tallabex.GuestPortal.Shared;
using Tallabex.GuestPortal.Services;
using Tallabex.GuestPortal.Shared.ContentManagement.Blocks;
using Tallabex.GuestPortal.Shared.ContentManagement.Blocks.Custom;
using Tallabex.GuestPortal.Shared.Stores;

namespace Tallabex.GuestPortal.Tests;

/// <summary>The start runs every module, so SharedModule's services and mappings are there.</summary>
public class StartupTests() : PortalContext()
{
    [Fact]
    public async Task The_startup_module_maps_the_blocks_and_reads_the_analytics_settings()
    {
        await StartAsync();

        var mapper = Services.GetRequiredService<IComponentMapper>();
        // Blocks are looked up by their type's name, and each name must resolve to that type.
        Assert.Equal(typeof(FaqsBlock), mapper.GetImplementation(nameof(FaqsBlock)));
        Assert.Equal(typeof(VideoBlock), mapper.GetImplementation(nameof(VideoBlock)));
        var gtag = Services.GetRequiredService<IOptions<GTagAnalyticsOptions>>().Value;
        Assert.True(gtag.IsEnabled);
        Assert.Equal("G-TALLABEX01", gtag.TrackingId);
    }
}
