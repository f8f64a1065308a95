/*
 * Owns a SignalR hub connection from a connection manager whose token source is the host
 * authentication provider, and keeps it connected while the user is signed in. In the browser, a
 * close event waits a random delay and then runs the same retry loop that callers reach through
 * ConnectWithRetryAsync. Disposal only drops that close subscription; stopping the connection goes
 * through Disconnect.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Logging;
using Reactive.Bindings.Extensions;
using System.Reactive.Disposables;
using Tallabex.AspNetCore.WebAssembly.RealTimeNotifier;
using Tallabex.AspNetCore.WebAssembly.RealTimeNotifier.Extensions;
using Tallabex.AspNetCore.WebAssembly.Users;
using Tallabex.GuestPortal.Shared.Auth;

namespace Tallabex.GuestPortal.Shared.Hubs
{
    public class MainHub : IAsyncDisposable
    {
        private readonly CompositeDisposable _disposables = new();

        private IConnectionManager _connectionProvider;

        public MainHub(
            IConnectionManagerFactory connectionManagerFactory,
            IHostAuthenticationStateProvider authenticationStateProvider,
            ICurrentUser currentUser,
            ILogger<MainHub> logger
        )
        {
            CurrentUser = currentUser;
            Logger = logger;

            // A delegate is passed rather than a token, so the access token is read whenever the
            // manager invokes it.
            _connectionProvider = connectionManagerFactory.Build(() => authenticationStateProvider.GetAccessTokenAsync());

            if (OperatingSystem.IsBrowser())
            {
                Connection
                    ?.OnClose()
                    .SubscribeAsync(async (error) =>
                    {
                        Logger.LogInformation("Connection closed. Trying reconnect");

                        // Next(0, 5) returns 0 to 4, so a reconnect starts after 0, 1, 2, 3 or 4
                        // seconds.
                        await Task.Delay(new Random().Next(0, 5) * 1000);

                        await ConnectWithRetryAsync(default);
                    })
                    .AddTo(_disposables);
            }
        }

        public HubConnection Connection => _connectionProvider.Connection;

        public Task Disconnect(CancellationToken token = default)
        {
            return _connectionProvider.Disconnect(token);
        }

        private ICurrentUser CurrentUser { get; }

        private ILogger<MainHub> Logger { get; }

        public async Task<bool> ConnectWithRetryAsync(CancellationToken token)
        {
            if (Connection is null)
            {
                return false;
            }

            while (CurrentUser.IsAuthenticated)
            {
                try
                {
                    await _connectionProvider.Connect(token);

                    Logger.LogInformation($"Connection established {Connection.State}");

                    return true;
                }
                catch when (token.IsCancellationRequested)
                {
                    return false;
                }
                catch { }

                Logger.LogInformation($"Connection failed {Connection.State}");

                // A cancellation during this wait throws instead of returning false.
                await Task.Delay(TimeSpan.FromSeconds(5), token);
            }

            return false;
        }

        public ValueTask DisposeAsync()
        {
            _disposables.Dispose();

            return ValueTask.CompletedTask;
        }
    }
}
