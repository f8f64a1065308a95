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

    /// <summary>Runs <paramref name="onNext"/> for each value; a new value cancels the run still going for the previous one.</summary>
    public static IDisposable SubscribeAsync<T>(this IObservable<T> source, Func<T, CancellationToken, Task> onNext)
        => source.Select(value => Observable.FromAsync(token => onNext(value, token))).Switch().Subscribe();
}

public static class CommandExtensions
{
    /// <summary>True while the command can't run, e.g. an async command still running.</summary>
    public static bool IsDisabled(this System.Windows.Input.ICommand command) => !command.CanExecute(null);
}

public static class CollectionObservableExtensions
{
    /// <summary>Each change of the collection.</summary>
    public static IObservable<System.Collections.Specialized.NotifyCollectionChangedEventArgs> ObserveCollectionChanged(this System.Collections.Specialized.INotifyCollectionChanged collection)
        => Observable.FromEventPattern<System.Collections.Specialized.NotifyCollectionChangedEventHandler, System.Collections.Specialized.NotifyCollectionChangedEventArgs>(
            h => collection.CollectionChanged += h, h => collection.CollectionChanged -= h).Select(e => e.EventArgs);
}
