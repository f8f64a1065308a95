/*
 * Renders no markup; on initialization it sends the browser to the login page and passes the
 * current base-relative path, escaped, as the returnUrl query value.
 */
using System;
using System.Extensions;
using Tallabex.AspNetCore.WebAssembly.Location;

namespace Tallabex.GuestPortal.Shared
{
    public class RedirectToLogin : Microsoft.AspNetCore.Components.ComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
        }

        protected override void OnInitialized()
        {
            // The path gets a leading slash before escaping, and Uri.EscapeDataString also encodes
            // each slash as %2F.
            var path = Navigation.BaseRelativeUri.EnsureStartsWith('/', StringComparison.Ordinal);
            Navigation.NavigateTo($"auth/login?returnUrl={Uri.EscapeDataString(path)}", false, false);
        }

        [Microsoft.AspNetCore.Components.InjectAttribute]
        private INavigationState Navigation { get; set; }
    }
}
