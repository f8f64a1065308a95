/*
 * Wraps a tag manager JavaScript module and also turns OrderCompleted messages from the message
 * broker into an analytics event. Initialize subscribes to the broker through Pausable, fed by a
 * BehaviorSubject that starts as true. InitializeAsync sends init when the tracking ID is
 * non-blank and enabled, then pushes false into that subject. Page views send pageView with the
 * URI, events send event, and both return silently until IsInitialized is true. Dispose releases
 * the subscription, then the subject, then the base.
 */
using Tallabex.ExceptionHandling;

namespace Tallabex.Analytics.GoogleAnalytics;

/// <summary>
/// 【GTMアナリティクス JSモジュールクラス】
/// </summary>
public class GTMJSModule : BaseJSModule, IAnalytics
{
    private readonly IAppUrlProvider _appUrlProvider;
    private readonly GMTAnalyticsOptions _options;
    private bool _isInitialized;
    /// <summary>
    /// Holds true until InitializeAsync has awaited the init call and pushes false; its latest
    /// value is what Pausable receives for the OrderCompleted stream.
    /// </summary>
    private BehaviorSubject<bool> _isInitializedObserver = new (true);
    private IDisposable? _brokerDisposable;
    private IExceptionNotifier? _exceptionNotifier;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="messageBroker">メッセージブローカー</param>
    /// <param name="jsRuntime">JSランタイム</param>
    /// <param name="versionProvider">バージョンプロバイダ</param>
    /// <param name="assemblyHostEnvironment">アセンブリホスト環境</param>
    /// <param name="appUrlProvider">アプリURL提供者</param>
    /// <param name="logger">ロガー</param>
    /// <param name="options">オプション</param>
    public GTMJSModule(
        IMessageBroker messageBroker,
        IJSRuntime jsRuntime,
        IVersionProvider versionProvider,
        IWebAssemblyHostEnvironment assemblyHostEnvironment,
        IAppUrlProvider appUrlProvider,
        ILogger<MediaQueryService> logger,
        IOptions<GMTAnalyticsOptions> Options,
        IExceptionNotifier exceptionNotifier) : base(jsRuntime, versionProvider, assemblyHostEnvironment)
    {
        MessageBroker = messageBroker;
        _appUrlProvider = appUrlProvider;
        Logger = logger;
        _options = Options.Value;
        _exceptionNotifier = exceptionNotifier;
    }

    #region プロパティ
    /// <summary>
    /// JSモジュールファイル名
    /// </summary>
    public override string ModuleFileName => $"{_appUrlProvider.GetJsModuleUrl()}/analytics/gtm.js?v={VersionProvider.Version}";

    /// <summary>
    /// メッセージブローカー
    /// </summary>
    public IMessageBroker MessageBroker { get; }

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
        // The tracker calls this from OnInitialized, before InitializeAsync runs after first
        // render. The subscription therefore already exists while the subject still holds true.
        _brokerDisposable = MessageBroker.ToObservable<OrderCompleted>().Pausable(_isInitializedObserver).SubscribeAsync(async x =>
        {
            Logger.LogInformation("OrderCompleted: " + x.ToString());

            try
            {
                // Money fields go through ValueWithPrecision(2), with the double discount cast to
                // decimal first. Quantity is cast to long, which truncates toward zero, so 2.9
                // becomes 2. EventAsync still returns silently if the module is not initialized.
                await EventAsync("orderComplate", new
                {
                    transaction_id = x.Id,
                    value = x.TotalValue.ValueWithPrecision(2),
                    tax = x.Tax.ValueWithPrecision(2),
                    currency = x.Currency,
                    items = x.Items.Select(s => new
                    {
                        id = s.ProductCode,
                        name = s.Name,
                        price = s.Price.ValueWithPrecision(2),
                        discount = ((decimal)s.Discount).ValueWithPrecision(2),
                        quantity = (long)s.Quantity
                    }).ToArray()
                });
            }
            catch (Exception ex)
            {
                // Exceptions from building or sending the event go to the exception notifier
                // instead of propagating out of the subscription callback.
                await _exceptionNotifier.NotifyAsync(ex);
            }
        });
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

        // 初期化
        _isInitializedObserver.OnNext(false);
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
            return;
        }

        // The navigated URI is passed as the single argument to pageView.
        await InvokeSafeVoidAsync("pageView", uri);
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
            return;
        }

        await InvokeSafeVoidAsync("event", eventType, eventData);
    }
    #endregion 操作

    #region Dispose
    /// <summary>
    /// Dispose
    /// </summary>
    /// <param name="disposing">ディスポーズフラグ</param>
    protected override void Dispose(bool disposing)
    {
        // The broker subscription is disposed before the subject feeding its Pausable, and both
        // before the base module.
        _brokerDisposable?.Dispose();
        _isInitializedObserver?.Dispose();
        base.Dispose(disposing);
    }
    #endregion Dispose
}
