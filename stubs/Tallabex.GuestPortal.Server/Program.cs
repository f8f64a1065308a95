// Stand-in for the portal's back end: one process on 127.0.0.1 that serves the WebAssembly client
// (hosted model) and the endpoints the client calls.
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

        var app = builder.Build();
        app.UseBlazorFrameworkFiles();
        app.UseStaticFiles();
        app.MapFallbackToFile("index.html");
        return app;
    }
}
