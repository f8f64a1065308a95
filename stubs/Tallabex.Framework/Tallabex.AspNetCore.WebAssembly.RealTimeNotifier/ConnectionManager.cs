// Stand-in for the maker's real-time connections (Tallabex.AspNetCore.WebAssembly.RealTimeNotifier):
// a SignalR connection to the server's hub at hubs/main, authenticated with the current token.
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.AspNetCore.SignalR.Client;

namespace Tallabex.AspNetCore.WebAssembly.RealTimeNotifier;

public interface IConnectionManager
{
    HubConnection Connection { get; }

    Task Connect(CancellationToken token = default);

    Task Disconnect(CancellationToken token = default);
}

public interface IConnectionManagerFactory
{
    IConnectionManager Build(Func<Task<string?>> accessTokenProvider);
}

internal sealed class ConnectionManagerFactory(IWebAssemblyHostEnvironment environment) : IConnectionManagerFactory
{
    public const string HubPath = "hubs/main";

    public IConnectionManager Build(Func<Task<string?>> accessTokenProvider)
        => new ConnectionManager(new HubConnectionBuilder()
            .WithUrl(new Uri(new Uri(environment.BaseAddress), HubPath), o => o.AccessTokenProvider = accessTokenProvider)
            .Build());

    private sealed class ConnectionManager(HubConnection connection) : IConnectionManager
    {
        public HubConnection Connection { get; } = connection;

        public Task Connect(CancellationToken token = default)
            => Connection.State == HubConnectionState.Disconnected ? Connection.StartAsync(token) : Task.CompletedTask;

        public Task Disconnect(CancellationToken token = default) => Connection.StopAsync(token);
    }
}
