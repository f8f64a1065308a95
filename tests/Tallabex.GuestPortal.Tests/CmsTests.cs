/*
 * Renders the CMS standard page, the venue and FAQ pages, the blog and a post from the site seeded
 * in Server.Store. It asserts on the page markup and on the head tags, which a separate HeadOutlet
 * collects. Each test starts the server and renders a page through Page, with its route values,
 * inside the layout. It waits with WaitForAssertion and the shared Wait timeout, because content
 * arrives after the first render. Where the router would swap pages or pass query values, the test
 * re-renders the layout's Body with the next page itself.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Tallabex.GuestPortal.Shared.Layout;
using Tallabex.GuestPortal.Shared.Pages;
using Tallabex.GuestPortal.Shared.Pages.Blog;

namespace Tallabex.GuestPortal.Tests;

/// <summary>The CMS pages and blocks, loaded through ContentLoader from the stand-in server's site.</summary>
public class CmsTests : PortalContext
{
    public CmsTests() : base()
    {
        // The browser's renderer: interactive, never a prerender.
        SetRendererInfo(new RendererInfo("WebAssembly", true));
    }

    /// <summary>
    /// Reads the content of the one meta tag whose name or property attribute has the given value.
    /// Find throws when the tag is absent, which fails the test or makes WaitForAssertion try
    /// again.
    /// </summary>
    private static string? Meta(IRenderedComponent<HeadOutlet> head, string attribute, string name)
        => head.Find($"meta[{attribute}='{name}']").GetAttribute("content");

    [Fact]
    public async Task The_standard_page_renders_every_block_kind()
    {
        await StartAsync();
        var page = RenderInLayout(Page<StandardPage>(("Slug", "matchday-experience")));

        // The FAQ panel header exists only once the page's content has arrived. So the wait comes
        // before the click that opens the first panel and shows its questions.
        page.WaitForAssertion(() => Assert.Contains("Matchday questions", page.Markup), Wait);
        page.Find(".expansion-panel-header").Click();

        page.WaitForAssertion(() =>
        {
            var markup = page.Markup;
            Assert.Contains("The Matchday Experience", markup);
            Assert.Contains("<strong>reserved seating</strong>", markup);                 // HTML
            Assert.Contains("pre-match talk with club legends", markup);                  // text
            Assert.Contains("Dress code: smart casual", markup);                          // markdown
            Assert.Contains("second to none", markup);                                    // quote
            Assert.Contains("Club captain", markup);
            Assert.Contains("<hr>", markup);                                              // separator
            // The markup is HTML-encoded, so the & between width and height in an image URL
            // appears as &amp;. The widescreen image is sized 1110 by 624, and the gallery image
            // 600 by 400.
            Assert.Contains("media/cms-pitch.svg?width=1110&amp;height=624", markup);     // image (widescreen)
            Assert.Contains("media/cms-lounge.svg?width=600&amp;height=400", markup);       // image gallery
            Assert.Contains("Matchday banner title", markup);                             // banner
            Assert.Contains("Executive boxes", markup);                                   // banner gallery
            Assert.Contains("our chefs cook with local produce", markup);                 // column
            Assert.Contains("Season offer: new lounge menus", markup);                    // content -> banner content
            Assert.Contains("Matchday questions", markup);                                // FAQs
            Assert.Contains("Is parking included?", markup);
            Assert.Contains("Can I bring children?", markup);
            Assert.Contains("Venue Information", markup);                                 // page link
            Assert.Contains("New season lounge menus announced", markup);                 // post link
            Assert.Contains("media/cms-chant.wav", markup);                               // audio
            Assert.Contains("media/cms-match.webm", markup);                              // video
        }, Wait);
    }

    [Fact]
    public async Task Seo_meta_tags_follow_the_page_from_the_start_page_to_venue_information()
    {
        await StartAsync();
        // HeadOutlet is rendered on its own, so the title and meta tags the pages set are read
        // from it and not from the layout.
        var head = Render<HeadOutlet>();
        var layout = RenderInLayout(Page<StandardPage>());

        layout.WaitForAssertion(() => Assert.Contains("Welcome to Stadium Hospitality", layout.Markup), Wait);
        head.WaitForAssertion(() =>
        {
            Assert.Equal("Matchday hospitality | Stadium Hospitality", head.Find("title").TextContent);
            Assert.Equal("website", Meta(head, "property", "og:type"));
            Assert.Equal("hospitality, matchday, lounges", Meta(head, "name", "keywords"));
        }, Wait);

        // Swaps the layout's body for the venue page, as a route change would. The head must then
        // follow with that page's title and tags.
        layout.Render(p => p.Add(l => l.Body, Page<AboutPage>()));

        layout.WaitForAssertion(() =>
        {
            Assert.Contains("The stadium is a five minute walk", layout.Markup);
            Assert.Contains("Hospitality entrances open three hours before kick-off.", layout.Markup);
        }, Wait);
        head.WaitForAssertion(() =>
        {
            Assert.Equal("Venue information | Stadium Hospitality", head.Find("title").TextContent);
            Assert.Equal("index,follow", Meta(head, "name", "robots"));
            Assert.Equal("Getting to the stadium and finding your lounge", Meta(head, "name", "description"));
            Assert.Equal("article", Meta(head, "property", "og:type"));
            Assert.Equal("http://localhost/media/cms-pitch.svg", Meta(head, "property", "og:image"));
        }, Wait);
    }

    [Fact]
    public async Task An_unknown_slug_shows_page_not_found_and_a_members_page_unauthorized()
    {
        await StartAsync();
        // An unknown slug gets the not-found text. The members page, rendered with no guest signed
        // in, shows its refusal and keeps its own body text out of the markup.
        var layout = RenderInLayout(Page<StandardPage>(("Slug", "no-such-page")));
        layout.WaitForAssertion(() => Assert.Contains("THIS PAGE IS OFFSIDE", layout.Markup), Wait);

        var members = RenderInLayout(Page<StandardPage>(("Slug", "members-area")));
        members.WaitForAssertion(() =>
        {
            Assert.Contains("MEMBERS ONLY", members.Markup);
            Assert.DoesNotContain("Welcome back, member.", members.Markup);
        }, Wait);
    }

    [Fact]
    public async Task The_faq_page_shows_a_panel_per_faqs_block_with_its_questions()
    {
        await StartAsync();
        var page = RenderInLayout(Page<HelpPage>());
        // Exactly two panels are expected, one for each faqs block on the page.
        page.WaitForAssertion(() => Assert.Equal(2, page.FindAll(".expansion-panel-header").Count), Wait);

        // Opening each group reveals its questions, whose own headers can then be clicked.
        foreach (var title in new[] { "Tickets and packages", "Food and drink" })
        {
            page.FindAll(".expansion-panel-header").First(h => h.TextContent.Contains(title)).Click();
        }
        // The question's header appears only after its group has opened. So the click is retried
        // inside WaitForAssertion until the header can be found.
        page.WaitForAssertion(() => page.FindAll(".expansion-panel-header").First(h => h.TextContent.Contains("How do I collect my tickets?")).Click(), Wait);

        page.WaitForAssertion(() =>
        {
            Assert.Contains("Tickets are sent to your e-mail a week before the match.", page.Markup);
            Assert.Contains("Frequently Asked Questions", page.Markup);
            Assert.Contains("Tickets and packages", page.Markup);
            Assert.Contains("Food and drink", page.Markup);
            Assert.Contains("How do I collect my tickets?", page.Markup);
            Assert.Contains("When is the pre-order deadline?", page.Markup);
            Assert.Contains("media/cms-icon.svg", page.Markup);
            Assert.Contains("Still stuck? Use the contact form.", page.Markup);
        }, Wait);
    }

    [Fact]
    public async Task The_blog_pages_its_posts_with_newer_and_older()
    {
        await StartAsync();
        // Starts from the blog URI, so the Older button navigates to blog?pagenum=2.
        Services.GetRequiredService<NavigationManager>().NavigateTo("blog");
        var layout = RenderInLayout(Page<BlogPage>());

        layout.WaitForAssertion(() =>
        {
            // The first page holds four articles and the second holds two. Newer is disabled on
            // the first page and Older on the last.
            Assert.Equal(4, layout.FindComponent<BlogPage>().FindAll("article").Count);
            Assert.Contains("Executive boxes refurbished", layout.Markup);
            Assert.DoesNotContain("Stadium tours for hospitality guests", layout.Markup);
            Assert.True(Newer().HasAttribute("disabled"));
        }, Wait);

        Older().Click();
        // The router passes the new query value to the page.
        layout.WaitForAssertion(() => Assert.EndsWith("blog?pagenum=2", Services.GetRequiredService<NavigationManager>().Uri), Wait);
        // Renders the page again with Pagenum 2, the value the URI now carries.
        layout.Render(p => p.Add(l => l.Body, Page<BlogPage>(("Pagenum", 2))));

        layout.WaitForAssertion(() =>
        {
            Assert.Equal(2, layout.FindComponent<BlogPage>().FindAll("article").Count);
            Assert.Contains("Stadium tours for hospitality guests", layout.Markup);
            Assert.DoesNotContain("Executive boxes refurbished", layout.Markup);
            Assert.True(Older().HasAttribute("disabled"));
            Assert.False(Newer().HasAttribute("disabled"));
        }, Wait);

        // The buttons are looked up again on each use, because the page re-renders and elements
        // found earlier go stale.
        AngleSharp.Dom.IElement Newer() => layout.FindComponent<BlogPage>().FindAll("button").Single(b => b.TextContent.Contains("Newer"));
        AngleSharp.Dom.IElement Older() => layout.FindComponent<BlogPage>().FindAll("button").Single(b => b.TextContent.Contains("Older"));
    }

    [Fact]
    public async Task A_post_shows_its_hero_and_blocks_and_related_news_of_its_category()
    {
        await StartAsync();
        var post = RenderInLayout(Page<StandardPost>(("Slug", "chef-table-returns")));

        post.WaitForAssertion(() =>
        {
            Assert.Contains("The chef's table returns", post.Markup);
            Assert.Contains("Full story: the chef's table returns.", post.Markup);
            Assert.Contains("media/cms-hero.svg", post.Markup);
            Assert.Contains("Related News", post.Markup);
            Assert.Contains("New season lounge menus announced", post.Markup);
            Assert.Contains("Wine pairing evenings", post.Markup);
            // A post from outside the category must not appear among the related news.
            Assert.DoesNotContain("Executive boxes refurbished", post.Markup);
            // The related list must not link back to the post itself. The closing quote in the
            // pattern ties the check to an href that ends in its slug.
            Assert.DoesNotContain("/blog/chef-table-returns\"", post.Markup);
        }, Wait);
    }
}
