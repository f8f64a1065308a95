// Stand-in for the maker's scroll manager (Tallabex.AspNetCore.Components.Web): scrolling and a
// stream of scroll positions from the browser.
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Microsoft.JSInterop;
using Tallabex.AspNetCore.Components.Web.JSInterop;

namespace Tallabex.AspNetCore.Components.Web;

public class ScrollOptions
{
    /// <summary>At most one report per this many milliseconds.</summary>
    public int ReportRate { get; set; } = 100;
}

public sealed record ScrollEventArgs(double ScrollTop, BoundingClientRect FirstChildBoundingClientRect);

public interface IScrollManager
{
    ValueTask ScrollToTopAsync();

    ValueTask ScrollToBottomAsync(string selector);

    IObservable<ScrollEventArgs> OnScroll(string target, ScrollOptions? options = null);
}

internal sealed class ScrollManager(IJSRuntime js) : IScrollManager
{
    public ValueTask ScrollToTopAsync() => js.InvokeVoidAsync("tallabex.scrollToTop");

    public ValueTask ScrollToBottomAsync(string selector) => js.InvokeVoidAsync("tallabex.scrollToBottom", selector);

    public IObservable<ScrollEventArgs> OnScroll(string target, ScrollOptions? options = null)
        => JSListener<ScrollEventArgs>.Observe(observer => js.InvokeAsync<IJSObjectReference>("tallabex.onScroll", target, (options ?? new()).ReportRate, observer));
}

/// <summary>Receives a browser listener's reports and hands them to one observer.</summary>
public sealed class JSListener<T>(IObserver<T> observer)
{
    [JSInvokable("OnScroll")]
    public void OnScroll(T value) => observer.OnNext(value);

    [JSInvokable("OnResize")]
    public void OnResize(T value) => observer.OnNext(value);

    public static IObservable<T> Observe(Func<DotNetObjectReference<JSListener<T>>, ValueTask<IJSObjectReference>> start)
        => Observable.Create<T>(async o =>
        {
            var reference = DotNetObjectReference.Create(new JSListener<T>(o));
            var listener = await start(reference);
            return Disposable.Create(() =>
            {
                _ = listener.InvokeVoidAsync("dispose").AsTask().ContinueWith(_ => listener.DisposeAsync(), TaskScheduler.Default);
                reference.Dispose();
            });
        });
}
