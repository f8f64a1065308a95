using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Options;
using Tallabex.Analytics.GoogleAnalytics;
using Tallabex.AspNetCore.WebAssembly.Theming;
using Tallabex.GuestPortal.Shared.Layout;
using Flurl.Http;
using Tallabex.AspNetCore.WebAssembly.Http.Client;
using Tallabex.ExceptionHandling;
using Tallabex.Hospitality.Blazor;

namespace Tallabex.GuestPortal.Tests;

/// <summary>Jobs 1-4: the layout, the theme, the error pages and the analytics settings, against the stand-in server.</summary>
public class ShellTests() : PortalContext(new Dictionary<string, string?> { ["Themes:8:Palette:Secondary"] = "#123456" })
{
    [Fact]
    public async Task The_layout_shows_the_site_logo_and_the_footer_terms_links()
    {
        await StartAsync();
        var layout = RenderInLayout(b => b.AddContent(0, "page body"));

        layout.WaitForAssertion(() =>
        {
            Assert.Contains("page body", layout.Markup);
            Assert.Contains("/media/logo.svg", layout.Markup);
            Assert.Contains("Terms &amp; Conditions", layout.Markup);
        }, TimeSpan.FromSeconds(10));
    }

    [Fact]
    public async Task The_default_theme_writes_its_css_variables_with_the_configured_override()
    {
        await StartAsync();
        var styles = Render<Tallabex.AspNetCore.WebAssembly.Theming.ThemeStyles>();

        Assert.Equal("8", Services.GetRequiredService<IOptions<ThemingOptions>>().Value.DefaultThemeName);
        Assert.Contains("--palette-secondary: #123456", styles.Markup);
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
        app.WaitForAssertion(() => Assert.EndsWith("auth/login?returnUrl=%2Fprofile%2Fchange-password", navigation.Uri), TimeSpan.FromSeconds(10));
    }

    [Fact]
    public async Task A_401_from_the_server_becomes_an_authorization_error()
    {
        var token = SignIn("guest@example.com");
        await StartAsync();
        Server.Store.RevokeToken(token);

        // The error pipeline (AuthErrorHandler) types the failed call; in the browser it also
        // clears the stored token.
        var error = await Assert.ThrowsAsync<FlurlHttpException>(() => Services.GetRequiredService<IHttpClientProxy>()
            .Request("application-configuration/current-guest", "Api").GetJsonAsync<object>());
        Assert.IsType<AuthorizationException>(error.InnerException);
    }

    [Fact]
    public async Task The_analytics_modules_follow_the_server_settings()
    {
        Server.Store.Seed.Settings["GoogleAnalyticsEnabled"] = "false";
        try
        {
            await StartAsync();
        }
        finally
        {
            Server.Store.Seed.Settings["GoogleAnalyticsEnabled"] = "true";
        }

        Assert.False(Services.GetRequiredService<IOptions<GTagAnalyticsOptions>>().Value.IsEnabled);
        Assert.False(Services.GetRequiredService<IOptions<GMTAnalyticsOptions>>().Value.IsEnabled);
    }
}
