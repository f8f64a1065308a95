// Stand-in for the maker's Rx helpers (System.ReactiveExtensions).
using System.Reactive.Linq;

namespace System.ReactiveExtensions;

public static class ObservableExtensions
{
    /// <summary>
    /// Holds the source's values while <paramref name="pauser"/> last said true and releases them,
    /// in order, when it says false; values then pass straight through until it says true again.
    /// </summary>
    public static IObservable<T> Pausable<T>(this IObservable<T> source, IObservable<bool> pauser)
    {
        return Observable.Create<T>(observer =>
        {
            var gate = new object();
            var held = new Queue<T>();
            var paused = true;
            var pauserSubscription = pauser.DistinctUntilChanged().Subscribe(isPaused =>
            {
                lock (gate)
                {
                    paused = isPaused;
                    while (!paused && held.Count > 0)
                    {
                        observer.OnNext(held.Dequeue());
                    }
                }
            }, observer.OnError);
            var sourceSubscription = source.Subscribe(value =>
            {
                lock (gate)
                {
                    if (paused)
                    {
                        held.Enqueue(value);
                    }
                    else
                    {
                        observer.OnNext(value);
                    }
                }
            }, observer.OnError, observer.OnCompleted);
            return Reactive.Disposables.Disposable.Create(() =>
            {
                sourceSubscription.Dispose();
                pauserSubscription.Dispose();
            });
        });
    }

    /// <summary>Runs <paramref name="onNext"/> for each value, one at a time, in arrival order.</summary>
    public static IDisposable SubscribeAsync<T>(this IObservable<T> source, Func<T, Task> onNext)
        => source.Select(value => Observable.FromAsync(() => onNext(value))).Concat().Subscribe();
}
