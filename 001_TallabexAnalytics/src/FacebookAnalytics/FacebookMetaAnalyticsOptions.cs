namespace Tallabex.Analytics.FacebookAnalytics;

/// <summary>
/// 【Facebookメタアナリティクスオプション】
/// </summary>
public class FacebookMetaAnalyticsOptions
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
