/*
 * Renders the whole App and the theme styles against the server, checking layout content, routing
 * and the error pages. The class-level configuration overrides one palette colour in theme 8. Each
 * test starts the portal first and then navigates or renders. The 401 test signs in before
 * start-up and revokes the token afterwards, so later server calls are rejected.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Options;
using Tallabex.AspNetCore.WebAssembly.Theming;
using Tallabex.GuestPortal.Shared.Layout;
using Tallabex.GuestPortal.Shared.Errors;
using Tallabex.Hospitality.Blazor;

namespace Tallabex.GuestPortal.Tests;

/// <summary>The layout, the theme, the error pages and the analytics settings, against the stand-in server.</summary>
public class ShellTests() : PortalContext(new Dictionary<string, string?> { ["Themes:8:Palette:Secondary"] = "#123456" })
{
    [Fact]
    public async Task The_layout_shows_the_site_logo_menus_and_footer_links_and_home_loads_again_from_a_page()
    {
        await StartAsync();
        var navigation = Services.GetRequiredService<NavigationManager>();
        navigation.NavigateTo("/matchday-experience");
        var app = Render<App>();

        app.WaitForAssertion(() =>
        {
            Assert.Equal("The Matchday Experience", app.Find("h1").TextContent.Trim());
            Assert.Contains("/media/logo.svg", app.Markup);
            // The href is relative, with no leading slash.
            Assert.Contains(app.FindAll("a"), a => a.TextContent.Trim() == "Hospitality News" && a.GetAttribute("href") == "blog");
            Assert.Contains(app.FindAll("footer a"), a => a.TextContent.Trim() == "Frequently Asked Questions");
            // Markup is HTML-encoded, so the ampersand shows as &amp;.
            Assert.Contains("Terms &amp; Conditions", app.Markup);
            Assert.Contains("More", app.FindComponent<MegaMenu>().Markup);
        }, TimeSpan.FromSeconds(10));

        // The same App instance reloads home after a page has been shown.
        navigation.NavigateTo("/");
        app.WaitForAssertion(() => Assert.Equal("Welcome to Stadium Hospitality", app.Find("h1").TextContent.Trim()), TimeSpan.FromSeconds(10));
    }

    [Fact]
    public async Task The_default_theme_writes_its_css_variables_with_the_configured_override()
    {
        await StartAsync();
        var styles = Render<Tallabex.AspNetCore.WebAssembly.Theming.ThemeStyles>();

        // The default theme "8" is the one whose Secondary colour the constructor's configuration
        // overrides.
        Assert.Equal("8", Services.GetRequiredService<IOptions<ThemingOptions>>().Value.DefaultThemeName);
        Assert.Contains("--palette-secondary: #123456", styles.Markup);
        // Primary is not overridden, so only its presence is checked and the value comes from the
        // theme.
        Assert.Contains("--palette-primary:", styles.Markup);
    }

    [Fact]
    public async Task An_unknown_route_shows_the_not_found_content_and_an_authorized_page_sends_to_sign_in()
    {
        await StartAsync();
        var navigation = Services.GetRequiredService<NavigationManager>();
        navigation.NavigateTo("/no-such-page");
        var app = Render<App>();
        app.WaitForAssertion(() => Assert.Contains("THIS PAGE IS OFFSIDE", app.Markup), TimeSpan.FromSeconds(10));

        navigation.NavigateTo("/profile/change-password");
        // The account page needs sign-in, so the user is sent to the login page with the original
        // path escaped in returnUrl.
        app.WaitForAssertion(() => Assert.EndsWith("auth/login?returnUrl=%2Fprofile%2Fchange-password", navigation.Uri), TimeSpan.FromSeconds(10));
    }

    [Fact]
    public async Task A_401_from_the_server_shows_the_unauthorized_page()
    {
        var token = SignIn("guest@example.com");
        await StartAsync();
        // The client already holds the token from start-up. Revoking it on the server makes the
        // account page's request return 401.
        Server.Store.RevokeToken(token);
        Services.GetRequiredService<NavigationManager>().NavigateTo("/profile/account-details");
        var app = Render<App>();

        // FindComponent throws until Unauthorized is rendered, so the wait retries it.
        app.WaitForAssertion(() => app.FindComponent<Unauthorized>(), TimeSpan.FromSeconds(10));
    }
}
