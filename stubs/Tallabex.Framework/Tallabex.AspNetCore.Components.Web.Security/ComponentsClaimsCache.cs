// Stand-in for the maker's claims cache (Tallabex.AspNetCore.Components.Web.Security): reloading it
// reloads the application configuration the current user is read from.
using Tallabex.AspNetCore.Components.WebAssembly.ApplicationConfigurations;

namespace Tallabex.AspNetCore.Components.Web.Security;

public class ComponentsClaimsCache(WebAssemblyCachedApplicationConfigurationClient configuration)
{
    public Task InitializeAsync() => configuration.InitializeAsync();
}
