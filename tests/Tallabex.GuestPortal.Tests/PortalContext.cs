using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Components.Infrastructure;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging.Abstractions;
using Tallabex.GuestPortal.Server;
using Tallabex.Hospitality.Blazor;
using Tallabex.Modularity;

namespace Tallabex.GuestPortal.Tests;

/// <summary>The stand-in server on a free loopback port, shared by the tests of a class.</summary>
public sealed class ServerFixture : IAsyncLifetime
{
    private WebApplication _app = default!;

    public string BaseAddress { get; private set; } = default!;

    public PortalStore Store => _app.Services.GetRequiredService<PortalStore>();

    public async Task InitializeAsync()
    {
        _app = Program.Build(["--urls", "http://127.0.0.1:0", "--environment", "Production"]);
        await _app.StartAsync();
        BaseAddress = _app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First() + "/";
    }

    public async Task DisposeAsync() => await _app.DisposeAsync();
}

/// <summary>
/// A bUnit context with the services the startup module registers, its HTTP calls going to the
/// stand-in server, as the client boots in the browser.
/// </summary>
public abstract class PortalContext : BunitContext, IClassFixture<ServerFixture>, IAsyncLifetime
{
    private sealed record HostEnvironment(string BaseAddress) : IWebAssemblyHostEnvironment
    {
        public string Environment => "Production";
    }

    protected PortalContext(ServerFixture server, IDictionary<string, string?>? settings = null)
    {
        Server = server;
        JSInterop.Mode = JSRuntimeMode.Loose;
        var configuration = new ConfigurationBuilder()
            .AddJsonFile(Path.Combine(AppContext.BaseDirectory, "client.appsettings.json"))
            .AddInMemoryCollection(settings ?? new Dictionary<string, string?>())
            .Build();
        // What the WebAssembly host registers itself.
        Services.AddSingleton<IWebAssemblyHostEnvironment>(new HostEnvironment(server.BaseAddress));
        Services.AddSingleton(new ComponentStatePersistenceManager(NullLogger<ComponentStatePersistenceManager>.Instance).State);
        // bUnit's authorization placeholders give way to the portal's own.
        Services.RemoveAll<Microsoft.AspNetCore.Authorization.IAuthorizationService>();
        Services.RemoveAll<Microsoft.AspNetCore.Authorization.IAuthorizationPolicyProvider>();
        Services.RemoveAll<Microsoft.AspNetCore.Components.Authorization.AuthenticationStateProvider>();
        Services.AddModuleEngine<HospitalityBlazorModule>(configuration);
    }

    protected ServerFixture Server { get; }

    Task IAsyncLifetime.InitializeAsync() => Task.CompletedTask;

    /// <summary>Some services (the hub) can only be disposed asynchronously.</summary>
    async Task IAsyncLifetime.DisposeAsync() => await base.DisposeAsync();

    /// <summary>Runs the modules' initialization, as the start does before the first render.</summary>
    protected Task StartAsync() => Services.InitializeModulesAsync();

    /// <summary>Signs the guest in the way the browser keeps it: the token in local storage.</summary>
    protected string SignIn(string email)
    {
        var token = Server.Store.IssueToken(Server.Store.Seed.Guests.Single(g => g.Email == email));
        JSInterop.Setup<string?>("localStorage.getItem", "access_token").SetResult(token);
        return token;
    }
}
