// Stand-in for the maker's disposal helpers (in System.Reactive.Disposables).
using Tallabex.AspNetCore.Components;

namespace System.Reactive.Disposables;

/// <summary>An object that disposes what is registered with it through DisposeWith.</summary>
public abstract class DisposableObject : IDisposableOwner, IDisposable
{
    private readonly CompositeDisposable _disposables = new();

    public void AddDisposable(IDisposable disposable) => _disposables.Add(disposable);

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            _disposables.Dispose();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}

public static class DisposeWithExtensions
{
    /// <summary>Registers <paramref name="disposable"/> to be disposed with <paramref name="owner"/>.</summary>
    public static T DisposeWith<T>(this T disposable, IDisposableOwner owner) where T : IDisposable
    {
        owner.AddDisposable(disposable);
        return disposable;
    }

    public static T DisposeWith<T>(this T disposable, CompositeDisposable owner) where T : IDisposable
    {
        owner.Add(disposable);
        return disposable;
    }
}
