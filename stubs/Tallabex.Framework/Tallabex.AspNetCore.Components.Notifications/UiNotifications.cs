// Stand-in for the maker's toast notifications (Tallabex.AspNetCore.Components.Notifications):
// messages shown by NotificationProvider for a few seconds, at most MaxCount at a time.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Options;

namespace Tallabex.AspNetCore.Components.Notifications;

public enum UiNotificationPlacement
{
    Top,
    Bottom,
}

public class UiNotificationGlobalConfig
{
    public UiNotificationPlacement Placement { get; set; } = UiNotificationPlacement.Top;

    public int MaxCount { get; set; } = 3;

    public TimeSpan Duration { get; set; } = TimeSpan.FromSeconds(4);
}

public sealed record UiNotification(string Kind, string Message);

public interface IUiNotificationService
{
    IReadOnlyList<UiNotification> Current { get; }

    event Action? Changed;

    Task Success(string message);

    Task Info(string message);

    Task Warn(string message);

    Task Error(string message);
}

internal sealed class UiNotificationService(IOptions<UiNotificationGlobalConfig> options) : IUiNotificationService
{
    private readonly List<UiNotification> _current = new();

    public IReadOnlyList<UiNotification> Current => _current;

    public event Action? Changed;

    public Task Success(string message) => Show("success", message);

    public Task Info(string message) => Show("info", message);

    public Task Warn(string message) => Show("warning", message);

    public Task Error(string message) => Show("error", message);

    private Task Show(string kind, string message)
    {
        var notification = new UiNotification(kind, message);
        _current.Add(notification);
        while (_current.Count > Math.Max(1, options.Value.MaxCount))
        {
            _current.RemoveAt(0);
        }
        Changed?.Invoke();
        _ = Task.Delay(options.Value.Duration).ContinueWith(_ =>
        {
            if (_current.Remove(notification))
            {
                Changed?.Invoke();
            }
        }, TaskScheduler.Default);
        return Task.CompletedTask;
    }
}

/// <summary>Renders the current notifications; the application places it once.</summary>
public sealed class NotificationProvider : ComponentBase, IDisposable
{
    [Inject] private IUiNotificationService Service { get; set; } = default!;
    [Inject] private IOptions<UiNotificationGlobalConfig> Options { get; set; } = default!;

    protected override void OnInitialized() => Service.Changed += Refresh;

    private void Refresh() => _ = InvokeAsync(StateHasChanged);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", $"ui-notifications fixed inset-x-0 z-50 flex flex-col items-center gap-2 {(Options.Value.Placement == UiNotificationPlacement.Top ? "top-4" : "bottom-4")}");
        foreach (var notification in Service.Current)
        {
            builder.OpenElement(2, "div");
            builder.SetKey(notification);
            builder.AddAttribute(3, "class", $"ui-notification ui-notification-{notification.Kind} px-4 py-2 rounded shadow");
            builder.AddAttribute(4, "role", "status");
            builder.AddContent(5, notification.Message);
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    public void Dispose() => Service.Changed -= Refresh;
}
