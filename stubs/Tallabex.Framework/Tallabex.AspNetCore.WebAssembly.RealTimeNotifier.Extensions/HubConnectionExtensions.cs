// Stand-in for the maker's hub helpers (Tallabex.AspNetCore.WebAssembly.RealTimeNotifier.Extensions):
// a hub connection's events as observables.
using System.Reactive.Linq;
using Microsoft.AspNetCore.SignalR.Client;

namespace Tallabex.AspNetCore.WebAssembly.RealTimeNotifier.Extensions;

public static class HubConnectionExtensions
{
    /// <summary>Each message the hub sends under <paramref name="methodName"/>.</summary>
    public static IObservable<T> On<T>(this HubConnection connection, string methodName)
        => Observable.Create<T>(observer => connection.On<T>(methodName, observer.OnNext));

    /// <summary>Each time the connection closes, with the error that closed it, if any.</summary>
    public static IObservable<Exception?> OnClose(this HubConnection connection)
        => Observable.Create<Exception?>(observer =>
        {
            Task Handler(Exception? error)
            {
                observer.OnNext(error);
                return Task.CompletedTask;
            }
            connection.Closed += Handler;
            return () => connection.Closed -= Handler;
        });
}
