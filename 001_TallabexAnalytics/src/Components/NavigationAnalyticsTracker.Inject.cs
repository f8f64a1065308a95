/*
 * Injects every registered IAnalytics implementation as a sequence, and the NavigationManager
 * whose location changes are forwarded to them.
 */
#nullable enable
namespace Tallabex.Analytics.Components;

partial class NavigationAnalyticsTracker
{
    [global::Microsoft.AspNetCore.Components.InjectAttribute] protected IEnumerable<global::Blazor.Analytics.IAnalytics> Analytics { get; set; } = default!;
    [global::Microsoft.AspNetCore.Components.InjectAttribute] protected global::Microsoft.AspNetCore.Components.NavigationManager NavigationManager { get; set; } = default!;
}
