using Tallabex.GuestPortal.Shared.Layout;

namespace Tallabex.GuestPortal.Tests;

/// <summary>Jobs 1-3: the layout, the theme and the error pages, against the stand-in server.</summary>
public class ShellTests(ServerFixture server) : PortalContext(server)
{
    [Fact]
    public async Task The_layout_shows_the_site_logo_and_the_footer_terms_links()
    {
        await StartAsync();
        var layout = Render<AnonymousLayout>(p => p.Add(l => l.Body, b => b.AddContent(0, "page body")));

        layout.WaitForAssertion(() =>
        {
            Assert.Contains("page body", layout.Markup);
            Assert.Contains("/media/logo.svg", layout.Markup);
            Assert.Contains("Terms &amp; Conditions", layout.Markup);
        }, TimeSpan.FromSeconds(10));
    }
}
