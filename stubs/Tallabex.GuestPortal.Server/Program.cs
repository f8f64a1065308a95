// Stand-in for the portal's back end: one process on 127.0.0.1 that serves the WebAssembly client
// (hosted model) and the endpoints the client calls, on in-memory data loaded at start from
// seed.json beside it.
using System.Text.Json;
using Tallabex.GuestPortal.Server.Endpoints;

namespace Tallabex.GuestPortal.Server;

public static class Program
{
    public static Task Main(string[] args) => Build(args).RunAsync();

    /// <summary>Builds the server; the address comes from the "Urls" setting (appsettings.json or --urls).</summary>
    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            Args = args,
            ContentRootPath = AppContext.BaseDirectory,
        });
        // Maps the client's static web assets outside the Development environment too.
        builder.WebHost.UseStaticWebAssets();
        builder.Services.AddSingleton(_ => PortalStore.Load(Path.Combine(AppContext.BaseDirectory, "seed.json")));
        builder.Services.AddSignalR();
        builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNameCaseInsensitive = true);

        var app = builder.Build();
        app.UseBlazorFrameworkFiles();
        app.UseStaticFiles();
        app.MapShellEndpoints();
        app.MapProfileEndpoints();
        app.MapPaymentTypeEndpoints();
        app.MapOrderEndpoints();
        app.MapInvitationEndpoints();
        app.MapMessageEndpoints();
        app.MapAuthEndpoints();
        app.MapContactEndpoints();
        app.MapSearchEndpoints();
        app.MapCmsEndpoints();
        app.MapHub<InboxHub>(InboxHub.Path);
        app.MapFallbackToFile("index.html");
        return app;
    }

    public static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web);
}
