// Stand-in for the maker's page alerts (Tallabex.AspNetCore.Components.Alerts): messages a page
// adds and PageAlert shows until they are dismissed, time out or are cleared.

namespace Tallabex.AspNetCore.Components.Alerts;

public enum AlertType
{
    Success,
    Info,
    Warning,
    Danger,
    Error = Danger,
}

/// <summary>An alert; one with a Key shows only in the PageAlert of that Key.</summary>
public sealed record AlertMessage(AlertType Type, string Text, string? Title, string? Key = null);

public sealed class AlertList
{
    private readonly List<AlertMessage> _items = new();

    public event Action? Changed;

    public IReadOnlyList<AlertMessage> Items => _items;

    public void Add(AlertMessage alert, TimeSpan? autoClose = null)
    {
        _items.Add(alert);
        Changed?.Invoke();
        if (autoClose is { } delay)
        {
            _ = Task.Delay(delay).ContinueWith(_ => Remove(alert), TaskScheduler.Default);
        }
    }

    public void Remove(AlertMessage alert)
    {
        if (_items.Remove(alert))
        {
            Changed?.Invoke();
        }
    }

    public void Clear()
    {
        _items.Clear();
        Changed?.Invoke();
    }

    public void Success(string message, string? title = null, bool autoClose = false, TimeSpan? autoCloseTimeout = null)
        => Add(AlertType.Success, message, title, autoClose, autoCloseTimeout);

    public void Success(string message, string? title, bool automaticallyDismiss, TimeSpan timeSpan, string key)
        => Add(new AlertMessage(AlertType.Success, message, title, key), automaticallyDismiss ? timeSpan : null);

    public void Success(string message, bool autoClose, TimeSpan displayDuration)
        => Add(AlertType.Success, message, null, autoClose, displayDuration);

    public void Danger(string message, TimeSpan liveDuration, bool dismissOnClick)
        => Add(new AlertMessage(AlertType.Danger, message, null), liveDuration);

    public void Info(string message, string? title = null, bool autoClose = false, TimeSpan? autoCloseTimeout = null)
        => Add(AlertType.Info, message, title, autoClose, autoCloseTimeout);

    public void Warning(string message, string? title = null, bool autoClose = false, TimeSpan? autoCloseTimeout = null)
        => Add(AlertType.Warning, message, title, autoClose, autoCloseTimeout);

    public void Danger(string message, string? title = null, bool autoClose = false, TimeSpan? autoCloseTimeout = null)
        => Add(AlertType.Danger, message, title, autoClose, autoCloseTimeout);

    private void Add(AlertType type, string text, string? title, bool autoClose, TimeSpan? autoCloseTimeout)
        => Add(new AlertMessage(type, text, title), autoClose ? autoCloseTimeout ?? TimeSpan.FromSeconds(5) : null);
}

public interface IAlertManager
{
    AlertList Alerts { get; }
}

internal sealed class AlertManager : IAlertManager
{
    public AlertList Alerts { get; } = new();
}
