using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Components.Infrastructure;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.AspNetCore.Components;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.GuestPortal.Server;
using Tallabex.GuestPortal.Shared.Layout;
using Tallabex.Hospitality.Blazor;
using Tallabex.Modularity;

// Each test renders against its own server; run one at a time so timings under load stay as in a browser.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tallabex.GuestPortal.Tests;

/// <summary>The stand-in server on a free loopback port, with its seed data fresh for each test.</summary>
public sealed class ServerFixture : IAsyncDisposable
{
    private readonly WebApplication _app;

    public ServerFixture()
    {
        _app = Program.Build(["--urls", "http://127.0.0.1:0", "--environment", "Production"]);
        _app.StartAsync().GetAwaiter().GetResult();
        BaseAddress = _app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First() + "/";
    }

    public string BaseAddress { get; }

    public PortalStore Store => _app.Services.GetRequiredService<PortalStore>();

    public ValueTask DisposeAsync() => _app.DisposeAsync();
}

/// <summary>
/// A bUnit context with the services the startup module registers, its HTTP calls going to the
/// stand-in server, as the client boots in the browser.
/// </summary>
public abstract class PortalContext : BunitContext, IAsyncLifetime
{
    private sealed record HostEnvironment(string BaseAddress) : IWebAssemblyHostEnvironment
    {
        public string Environment => "Production";
    }

    protected PortalContext(IDictionary<string, string?>? settings = null)
    {
        var server = Server = new ServerFixture();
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

    /// <summary>How long a test waits for the page or the server.</summary>
    protected static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    protected ServerFixture Server { get; }

    Task IAsyncLifetime.InitializeAsync() => Task.CompletedTask;

    /// <summary>Some services (the hub) can only be disposed asynchronously.</summary>
    async Task IAsyncLifetime.DisposeAsync()
    {
        await base.DisposeAsync();
        await Server.DisposeAsync();
    }

    /// <summary>Waits for what changes without a render to wait for (the address, the server's data).</summary>
    protected static async Task EventuallyAsync(Action assertion)
    {
        for (var until = DateTime.UtcNow + Wait; ; await Task.Delay(50))
        {
            try
            {
                assertion();
                return;
            }
            catch (Exception) when (DateTime.UtcNow < until)
            {
            }
        }
    }

    /// <summary>Runs the modules' initialization, as the start does before the first render.</summary>
    protected Task StartAsync() => Services.InitializeModulesAsync();

    protected Guest Guest(string email) => Server.Store.Seed.Guests.Single(g => g.Email == email);

    /// <summary>The page component with its route parameters, as the router gives it to the layout.</summary>
    protected static RenderFragment Page<TPage>(params (string Name, object? Value)[] parameters) where TPage : IComponent => b =>
    {
        b.OpenComponent<TPage>(0);
        foreach (var (name, value) in parameters)
        {
            b.AddComponentParameter(1, name, value);
        }
        b.CloseComponent();
    };

    /// <summary>The body in the layout (which loads the site first), with the dialogs beside it as App places them.</summary>
    protected IRenderedComponent<AnonymousLayout> RenderInLayout(RenderFragment body) => Render<AnonymousLayout>(p => p.Add(l => l.Body, b =>
    {
        b.AddContent(0, body);
        b.OpenComponent<DialogProvider>(1);
        b.CloseComponent();
    }));

    /// <summary>Signs the guest in the way the browser keeps it: the token in local storage.</summary>
    protected string SignIn(string email)
    {
        var token = Server.Store.IssueToken(Server.Store.Seed.Guests.Single(g => g.Email == email));
        JSInterop.Setup<string?>("localStorage.getItem", "access_token").SetResult(token);
        return token;
    }
}
