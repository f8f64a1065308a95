namespace Blazor.Analytics;

/// <summary>
/// Analytics interface
/// </summary>
public interface IAnalytics : IAsyncDisposable
{
    /// <summary>
    /// 追跡ID
    /// </summary>
    string? TrackingId { get; }

    /// <summary>
    /// 初期化
    /// </summary>
    void Initialize();

    /// <summary>
    /// 初期化
    /// </summary>
    ValueTask InitializeAsync();
 
    /// <summary>
    /// ナビゲーション追跡
    /// </summary> 
    Task TrackNavigation(string uri);

    /// <summary>
    /// イベント
    /// </summary>
    ValueTask EventAsync(string eventType, object eventData);
}
