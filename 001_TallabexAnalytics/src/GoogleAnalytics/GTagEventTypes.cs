namespace Tallabex.Analytics.GoogleAnalytics;

/// <summary>
/// 【GTAG定型イベント種別】 Each member's name is sent as the GTAG event name; no caller names one yet.
/// </summary>
public enum GTagEventTypes
{
}
