// Stand-in for the maker's authentication helpers (Tallabex.AspNetCore.Components.WebAssembly.Security).
using Microsoft.AspNetCore.Components.Authorization;

namespace Tallabex.AspNetCore.Components.WebAssembly.Security;

public static class AuthenticationStateProviderExtensions
{
    public static async Task<bool> IsAuthenticatedAsync(this AuthenticationStateProvider provider)
        => (await provider.GetAuthenticationStateAsync()).User.Identity?.IsAuthenticated == true;
}
