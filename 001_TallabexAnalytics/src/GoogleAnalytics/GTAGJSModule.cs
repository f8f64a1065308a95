/*
 * Wraps a gtag JavaScript module for page and event tracking, configured by GTagAnalyticsOptions.
 * InitializeAsync sends init only when the tracking ID is non-blank, the option is enabled and
 * IsInitialized is still false. Every other operation returns silently until IsInitialized reports
 * true. The module URL is the app's JS module base plus the version as a query string. Navigation
 * is reported as a config call carrying page_url, while events go out as event or customEvent
 * calls.
 */
namespace Tallabex.Analytics.GoogleAnalytics;

/// <summary>
/// 【GTAGアナリティクス JSモジュールクラス】
/// </summary>
public class GTAGJSModule : BaseJSModule, IAnalytics
{
    private readonly IAppUrlProvider _appUrlProvider;
    private readonly GTagAnalyticsOptions _options;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="jsRuntime">JSランタイム</param>
    /// <param name="versionProvider">バージョンプロバイダ</param>
    /// <param name="assemblyHostEnvironment">アセンブリホスト環境</param>
    /// <param name="appUrlProvider">AppUrl提供プロバイダインターフェイス</param>
    /// <param name="logger">ロガー</param>
    /// <param name="options">GTagオプション</param>
    public GTAGJSModule(
        IJSRuntime jsRuntime,
        IVersionProvider versionProvider,
        IWebAssemblyHostEnvironment assemblyHostEnvironment,
        IAppUrlProvider appUrlProvider,
        ILogger<MediaQueryService> logger,
        IOptions<GTagAnalyticsOptions> options) : base(jsRuntime, versionProvider, assemblyHostEnvironment)
    {
        _appUrlProvider = appUrlProvider; Logger = logger; _options = options.Value;
    }

    #region プロパティ
    /// <summary>
    /// JSモジュールファイル名
    /// </summary>
    public override string ModuleFileName => $"{_appUrlProvider.GetJsModuleUrl()}/analytics/gtag.js?v={base.VersionProvider.Version}";

    /// <summary>
    /// ロガー
    /// </summary>
    public ILogger<MediaQueryService> Logger { get; }

    /// <summary>
    /// 解析ID
    /// </summary>
    public string? TrackingId => _options.TrackingId;
    #endregion プロパティ

    #region GTAG解析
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
            return;
        }

        // JSモジュール初期化
        await InvokeSafeVoidAsync("init", _options.TrackingId);
    }

    /// <summary>
    /// 設定
    /// </summary>
    /// <param name="trackingId">解析ID</param>
    /// <param name="configInfo">コンフィグ情報</param>
    public async ValueTask ConfigAsync(string trackingId = "", object? configInfo = null)
    {
        // 初期化されていない場合は終了
        if (!IsInitialized)
        {
            return;
        }

        // A blank or omitted trackingId falls back to the configured one. ConfigAsync() with no
        // arguments re-sends config for the options' ID with a null config object, while
        // ConfigAsync("X") targets X.
        await InvokeSafeVoidAsync("config", string.IsNullOrWhiteSpace(trackingId) ? _options.TrackingId : trackingId, configInfo);
    }

    /// <summary>
    /// ナビゲーション追跡
    /// </summary>
    /// <param name="uri">URI</param>
    public async Task TrackNavigation(string uri)
    {
        // 初期化されていない場合は終了
        if (!IsInitialized)
        {
            return;
        }

        // The property name page_url becomes the key the JS side receives, so renaming it changes
        // the payload.
        var configInfo = new { page_url = uri };
        // ページ追跡するため、configを送信 ※Googleタグ仕様
        await InvokeSafeVoidAsync("config", _options.TrackingId, configInfo);
    }

    /// <summary>
    /// 定型イベント
    /// </summary>
    /// <param name="eventType">イベントタイプ</param>
    /// <param name="eventParams">パラメータ</param>
    public async ValueTask EventAsync(GTagEventTypes eventType, object eventParams)
    {
        // eventType.ToString() yields the enum member name, which becomes the event name. The
        // initialization check happens in the string overload.
        await EventAsync(eventType.ToString(), eventParams);
    }

    /// <summary>
    /// カスタムイベント
    /// </summary>
    /// <param name="customEventName">カスタムイベント名</param>
    /// <param name="eventData">パラメータ</param>
    public async ValueTask CustomEventAsync(string customEventName, GTagCustomEventArgs eventData)
    {
        // 初期化されていない場合は終了
        if (!IsInitialized)
        {
            return;
        }
        // Maps the typed args to event_action, event_category, event_label and value. The
        // anonymous object cannot bind to the GTagCustomEventArgs overload, so the object overload
        // is chosen; it checks IsInitialized again and invokes customEvent.
        await CustomEventAsync(customEventName, new
        {
            event_action = eventData.Action,
            event_category = eventData.Category,
            event_label = eventData.Label,
            value = eventData.Value
        });
    }

    /// <summary>
    /// セット
    /// </summary>
    /// <param name="parameters">パラメータ</param>
    public async ValueTask SetAsync(object parameters)
    {
        // 初期化されていない場合は終了
        if (!IsInitialized)
        {
            return;
        }

        // set passes parameters through unchanged; unlike config, it carries no tracking ID.
        await InvokeSafeVoidAsync("set", parameters);
    }

    /// <summary>
    /// 定型イベント
    /// </summary>
    /// <param name="eventType">イベント種別</param>
    /// <param name="eventParams">パラメータ</param>
    public async ValueTask EventAsync(string eventType, object eventParams)
    {
        // 初期化されていない場合は終了
        if (!IsInitialized)
        {
            return;
        }

        // This string overload implements IAnalytics.EventAsync and is also the target of the enum
        // overload.
        await InvokeSafeVoidAsync("event", eventType, eventParams);
    }

    /// <summary>
    /// カスタムイベント
    /// </summary>
    /// <param name="customEventName">カスタムイベント名</param>
    /// <param name="eventData">パラメータ</param>
    public async ValueTask CustomEventAsync(string customEventName, object eventData)
    {
        // 初期化されていない場合は終了
        if (!IsInitialized)
        {
            return;
        }

        // customEvent is a JS function separate from event; the name and data are passed as given.
        await InvokeSafeVoidAsync("customEvent", customEventName, eventData);
    }
    #endregion GTAG解析
}
