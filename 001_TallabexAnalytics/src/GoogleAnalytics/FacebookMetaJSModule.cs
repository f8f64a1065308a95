using Tallabex.Analytics.FacebookAnalytics;

namespace Tallabex.Analytics.GoogleAnalytics;

/// <summary>
/// 【Facebookメタアナリティクス JSモジュール】
/// </summary>
public class FacebookMetaJSModule : BaseJSModule, IAnalytics
{
    private readonly IAppUrlProvider _appUrlProvider;
    private readonly FacebookMetaAnalyticsOptions _options;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="jsRuntime">JSランタイム</param>
    /// <param name="versionProvider">バージョンプロバイダ</param>
    /// <param name="assemblyHostEnvironment">アセンブリホスト環境</param>
    /// <param name="appUrlProvider">アプリURL提供者</param>
    /// <param name="logger">ロガー</param>
    /// <param name="options">オプション</param>
    public FacebookMetaJSModule(
        IJSRuntime jsRuntime,
        IVersionProvider versionProvider,
        IWebAssemblyHostEnvironment assemblyHostEnvironment,
        IAppUrlProvider appUrlProvider,
        ILogger<MediaQueryService> logger,
        IOptions<FacebookMetaAnalyticsOptions> options) : base(jsRuntime, versionProvider, assemblyHostEnvironment)
    {
        // Options are read once here; later configuration changes are not picked up.
        _appUrlProvider = appUrlProvider; Logger = logger; _options = options.Value;
    }

    #region プロパティ
    /// <summary>
    /// JSモジュールファイル名
    /// </summary>
    public override string ModuleFileName => $"{_appUrlProvider.GetJsModuleUrl()}/analytics/meta.js?v={VersionProvider.Version}";

    /// <summary>
    /// ロガー
    /// </summary>
    public ILogger<MediaQueryService> Logger { get; }

    /// <summary>
    /// 解析ID
    /// </summary>
    public string? TrackingId => _options.TrackingId;
    #endregion プロパティ

    #region 操作
    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize()
    {
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public async ValueTask InitializeAsync()
    {
        // 初期化できない場合は終了
        if (string.IsNullOrWhiteSpace(_options.TrackingId) || !_options.IsEnabled || IsInitialized)
        {
            // Stops when the ID is blank, the module is disabled, or init already ran; later calls
            // then do nothing because IsInitialized stays false.
            return;
        }

        // JSモジュール初期化
        await InvokeSafeVoidAsync("init", _options.TrackingId);
    }

    /// <summary>
    /// ナビゲーション追跡
    /// </summary>
    /// <param name="uri">ナビゲーション先URI</param>
    public async Task TrackNavigation(string uri)
    {
        // 初期化されていない場合は終了
        if (!IsInitialized)
        {
            // Every navigation before a successful init is dropped, not queued.
            return;
        }

        // The URI is not passed; the page view is reported from the browser's current location.
        await InvokeSafeVoidAsync("pageView");
    }

    /// <summary>
    /// イベント
    /// </summary>
    /// <param name="eventType">イベント種別</param>
    /// <param name="eventData">イベント情報</param>
    public async ValueTask EventAsync(string eventType, object eventData)
    {
        // 初期化されていない場合は終了
        if (!IsInitialized)
        {
            // Events sent before init or with tracking disabled are dropped without error.
            return;
        }

        await InvokeSafeVoidAsync("event", eventType, eventData);
    }
    #endregion 操作
}
