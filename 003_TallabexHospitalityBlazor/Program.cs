/*
 * Starts the WebAssembly portal. It mounts App and HeadOutlet, registers the module engine with
 * HospitalityBlazorModule as the root, then initializes the modules before the host runs.
 */
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Tallabex.Hospitality.Blazor;
using Tallabex.Modularity;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

builder.Services.AddModuleEngine<HospitalityBlazorModule>(builder.Configuration);

var host = builder.Build();
await host.Services.InitializeModulesAsync();
await host.RunAsync();
