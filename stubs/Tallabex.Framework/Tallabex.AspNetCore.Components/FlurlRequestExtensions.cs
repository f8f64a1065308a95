// Stand-in for the maker's Flurl helper (Tallabex.AspNetCore.Components): GetJsonAsync with its
// cancellation token named "token".
using Flurl.Http;

namespace Tallabex.AspNetCore.Components;

public static class FlurlRequestExtensions
{
    public static Task<T> GetJsonAsync<T>(this IFlurlRequest request, CancellationToken token)
        => request.GetJsonAsync<T>(cancellationToken: token);

    public static Task<IFlurlResponse> GetAsync(this IFlurlRequest request, CancellationToken cancellationToken)
        => request.GetAsync(HttpCompletionOption.ResponseContentRead, cancellationToken);

    /// <summary>Flurl's AddFile with the stream named content.</summary>
    public static Flurl.Http.Content.CapturedMultipartContent AddFile(this Flurl.Http.Content.CapturedMultipartContent multipart,
        string name, Stream content, string fileName, string? contentType = null)
        => multipart.AddFile(name, content, fileName, contentType);
}

public static class FlurlAllowHttpStatusExtensions
{
    /// <summary>Treats these statuses as success instead of throwing.</summary>
    public static IFlurlRequest AllowHttpStatus(this IFlurlRequest request, params System.Net.HttpStatusCode[] statusCodes)
        => request.AllowHttpStatus(statusCodes.Select(c => (int)c).ToArray());
}

/// <summary>Blazor event handlers that don't re-render the component that owns them.</summary>
public static class EventUtil
{
    public static Func<Task> AsNonRenderingEventHandler(Func<Task> callback) => new AsyncReceiver<object?>(_ => callback()).InvokeWithoutValue;

    public static Func<TValue, Task> AsNonRenderingEventHandler<TValue>(Func<TValue, Task> callback) => new AsyncReceiver<TValue>(callback).Invoke;

    private record AsyncReceiver<TValue>(Func<TValue, Task> Callback) : Microsoft.AspNetCore.Components.IHandleEvent
    {
        public Task Invoke(TValue value) => Callback(value);

        public Task InvokeWithoutValue() => Callback(default!);

        public Task HandleEventAsync(Microsoft.AspNetCore.Components.EventCallbackWorkItem item, object? arg) => item.InvokeAsync(arg);
    }
}
