// Stand-in for the maker's exception notifier (Tallabex.ExceptionHandling): logs a reported
// exception and publishes it to the subscribers of OnException.
using System.Reactive.Subjects;
using Microsoft.Extensions.Logging;

namespace Tallabex.ExceptionHandling;

public interface IExceptionNotifier
{
    IObservable<ExceptionNotificationContext> OnException { get; }

    Task NotifyAsync(Exception exception, bool notifyDeveloper = false);
}

public sealed record ExceptionNotificationContext(Exception Exception, bool NotifyDeveloper);

internal sealed class ExceptionNotifier(ILogger<ExceptionNotifier> logger) : IExceptionNotifier, IDisposable
{
    private readonly Subject<ExceptionNotificationContext> _onException = new();

    public IObservable<ExceptionNotificationContext> OnException => _onException;

    public Task NotifyAsync(Exception exception, bool notifyDeveloper = false)
    {
        logger.LogError(exception, "{Message}", exception.Message);
        _onException.OnNext(new ExceptionNotificationContext(exception, notifyDeveloper));
        return Task.CompletedTask;
    }

    public void Dispose() => _onException.Dispose();
}
