// Stand-in for the maker's base component (Tallabex.AspNetCore.Components): lazily resolved framework
// services, loading/processing flags, an initialization step with error handling, parameter
// observation and disposal of everything registered with DisposeWith.
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Reactive.Bindings.Notifiers;
using Tallabex.AspNetCore.Components.Alerts;
using Tallabex.AspNetCore.Components.ExceptionHandling;
using Tallabex.AspNetCore.Components.Notifications;
using Tallabex.AspNetCore.Components.Web;
using Tallabex.AspNetCore.Components.Web.BrowserWindowSize;
using Tallabex.AspNetCore.Components.Web.JSInterop;
using Tallabex.AspNetCore.WebAssembly.ApplicationConfigurations;
using Tallabex.AspNetCore.WebAssembly.Http.Client;
using Tallabex.AspNetCore.WebAssembly.Location;
using Tallabex.AspNetCore.WebAssembly.Settings;
using Tallabex.AspNetCore.WebAssembly.States;
using Tallabex.AspNetCore.WebAssembly.Theming;
using Tallabex.AspNetCore.WebAssembly.Users;
using Tallabex.ExceptionHandling;

namespace Tallabex.AspNetCore.Components;

public sealed class HostContext(RendererInfo renderer)
{
    public bool IsPrerendering => !renderer.IsInteractive;
}

/// <summary>Something that disposes what is registered with it through DisposeWith.</summary>
public interface IDisposableOwner
{
    void AddDisposable(IDisposable disposable);
}

public abstract class BaseComponent : ComponentBase, IDisposableOwner, IDisposable
{
    private readonly CompositeDisposable _disposables = new();
    private readonly List<Func<Task>> _afterRender = new();
    private readonly List<Action> _parameterChecks = new();
    private bool _disposed;

    [Inject] protected IServiceProvider ServiceProvider { get; set; } = default!;

    public CancellationTokenSource TokenSource { get; } = new();

    /// <summary>On while OnInitAsync runs.</summary>
    public BooleanNotifier IsLoading { get; } = new(false);

    public BooleanNotifier IsProcessing { get; } = new(false);

    protected T LazyGetNonScopedRequiredService<T>(ref T? field) where T : notnull
        => field ??= ServiceProvider.GetRequiredService<T>();

    private IHttpClientProxy? _http;
    protected IHttpClientProxy Http => LazyGetNonScopedRequiredService(ref _http);
    private IStateService? _stateService;
    protected IStateService StateService => LazyGetNonScopedRequiredService(ref _stateService);
    private ISettingProvider? _settingProvider;
    protected ISettingProvider SettingProvider => LazyGetNonScopedRequiredService(ref _settingProvider);
    private INavigationState? _navigation;
    protected INavigationState Navigation => LazyGetNonScopedRequiredService(ref _navigation);
    private ILoggerFactory? _loggerFactory;
    protected ILogger Logger => LazyGetNonScopedRequiredService(ref _loggerFactory).CreateLogger(GetType());
    private IAlertManager? _alertManager;
    protected IAlertManager AlertManager => LazyGetNonScopedRequiredService(ref _alertManager);
    private IUiNotificationService? _notificationService;
    protected IUiNotificationService NotificationService => LazyGetNonScopedRequiredService(ref _notificationService);
    private IJSRunner? _jsRunner;
    protected IJSRunner JSRunner => LazyGetNonScopedRequiredService(ref _jsRunner);
    private IScrollManager? _scrollManager;
    protected IScrollManager ScrollManager => LazyGetNonScopedRequiredService(ref _scrollManager);
    private IResizeListener? _resizeListener;
    protected IResizeListener ResizeListener => LazyGetNonScopedRequiredService(ref _resizeListener);
    private ICurrentUser? _currentUser;
    protected ICurrentUser CurrentUser => LazyGetNonScopedRequiredService(ref _currentUser);
    private IThemeManager? _themingManager;
    protected IThemeManager ThemingManager => LazyGetNonScopedRequiredService(ref _themingManager);
    private IConfiguration? _configuration;
    protected IConfiguration Configuration => LazyGetNonScopedRequiredService(ref _configuration);
    private IExceptionNotifier? _exceptionInformer;
    protected IExceptionNotifier ExceptionInformer => LazyGetNonScopedRequiredService(ref _exceptionInformer);

    private IExceptionToErrorInfoConverter? _exceptionToErrorInfoConverter;
    protected IExceptionToErrorInfoConverter ExceptionToErrorInfoConverter => LazyGetNonScopedRequiredService(ref _exceptionToErrorInfoConverter);
    private IUserExceptionInformer? _userExceptionInformer;
    protected IUserExceptionInformer UserExceptionInformer => LazyGetNonScopedRequiredService(ref _userExceptionInformer);
    private ICachedApplicationConfigurationClient? _cachedApplicationConfigurationClient;
    protected ICachedApplicationConfigurationClient CachedApplicationConfigurationClient => LazyGetNonScopedRequiredService(ref _cachedApplicationConfigurationClient);

    /// <summary>The client's one scope: scoped and non-scoped services come from the same provider here.</summary>
    protected IServiceProvider ScopedServices => ServiceProvider;

    protected IServiceProvider NonScopedServices => ServiceProvider;

    /// <summary>Whether this render is a prerender (never in the browser).</summary>
    protected HostContext HostContext => new(RendererInfo);

    protected bool IsPrerender() => HostContext.IsPrerendering;

    public void AddDisposable(IDisposable disposable) => _disposables.Add(disposable);

    /// <summary>What the component disposes with itself.</summary>
    public static explicit operator CompositeDisposable(BaseComponent component) => component._disposables;

    protected override async Task OnInitializedAsync()
    {
        IsLoading.TurnOn();
        try
        {
            await OnInitAsync();
        }
        catch (Exception ex) when (ex is not OperationCanceledException && !_disposed)
        {
            await HandleErrorAsync(ex);
        }
        finally
        {
            IsLoading.TurnOff();
        }
    }

    /// <summary>Initialization that runs with IsLoading on; an exception goes to HandleErrorAsync.</summary>
    protected virtual Task OnInitAsync() => Task.CompletedTask;

    protected override void OnParametersSet()
    {
        // Blazor still calls this after an OnInitializedAsync whose error replaced (disposed) the
        // component; the observed parameters are gone then.
        if (_disposed)
        {
            return;
        }

        foreach (var check in _parameterChecks)
        {
            check();
        }
    }

    /// <summary>The parameter's current value, then each new value the component receives.</summary>
    protected IObservable<T> ObserveParameter<T>(Func<T> parameter)
    {
        var subject = new BehaviorSubject<T>(parameter());
        _parameterChecks.Add(() =>
        {
            var value = parameter();
            if (!EqualityComparer<T>.Default.Equals(value, subject.Value))
            {
                subject.OnNext(value);
            }
        });
        _disposables.Add(subject);
        return subject.AsObservable();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            await OnFirstAfterRenderAsync();
            await OnFirstAfterPrerenderAsync();
        }
        if (_afterRender.Count > 0)
        {
            var pending = _afterRender.ToArray();
            _afterRender.Clear();
            foreach (var action in pending)
            {
                await action();
            }
        }
    }

    protected virtual Task OnFirstAfterRenderAsync() => Task.CompletedTask;

    /// <summary>Runs once the first render is in the browser (there is no server prerender here).</summary>
    protected virtual Task OnFirstAfterPrerenderAsync() => Task.CompletedTask;

    /// <summary>Runs the action after the next render.</summary>
    protected void ExecuteAfterRender(Func<Task> action)
    {
        _afterRender.Add(action);
        StateHasChanged();
    }

    protected void ExecuteAfterRender(Action action) => ExecuteAfterRender(() =>
    {
        action();
        return Task.CompletedTask;
    });

    public Task InvokeStateHasChanged() => _disposed ? Task.CompletedTask : InvokeAsync(StateHasChanged);

    /// <summary>A delegate that runs the action and hands any exception to HandleErrorAsync.</summary>
    protected Func<Task> WrapHandled(Func<Task> action) => async () =>
    {
        try
        {
            await action();
        }
        catch (Exception ex) when (ex is not OperationCanceledException && !_disposed)
        {
            await HandleErrorAsync(ex);
        }
    };

    /// <summary>Logs and reports the exception (an error renderer may show it as a page) and alerts it.</summary>
    protected virtual async Task HandleErrorAsync(Exception exception)
    {
        Logger.LogingException(exception);
        await ExceptionInformer.NotifyAsync(exception);
        await AlertErrorAsync(exception);
    }

    /// <summary>Shows the exception's message as an error alert.</summary>
    protected virtual Task AlertErrorAsync(Exception exception, string? title = null)
    {
        AlertManager.Alerts.Danger(exception.UserMessage(), title);
        return InvokeStateHasChanged();
    }

    protected virtual void Dispose(bool disposing)
    {
    }

    public void Dispose()
    {
        if (_disposed)
        {
            return;
        }
        _disposed = true;
        // Cancelled, not disposed: work still running may read its token after this.
        TokenSource.Cancel();
        _disposables.Dispose();
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
