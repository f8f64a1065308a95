namespace Tallabex.Analytics.GoogleAnalytics;

/// <summary>
/// 【Googleタグマネージャアナリティクスオプション】
/// </summary>
public class GMTAnalyticsOptions
{
    /// <summary>
    /// 有効/無効
    /// </summary>
    public bool IsEnabled { get; set; }

    /// <summary>
    /// 追跡ID
    /// </summary>
    public string? TrackingId { get; set; }
}
