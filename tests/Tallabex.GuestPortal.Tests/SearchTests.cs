/*
 * Checks the search page and the header's search dialog against the server's search index, going
 * by what the user sees. The page test opens a query URL, renders the page inside the layout,
 * waits for results and then moves to page 2. The dialog test turns the video category off only
 * while the portal starts, then types a query and checks where submitting and Show All lead.
 */
using Microsoft.AspNetCore.Components;
using Tallabex.AspNetCore.Components.Web.JSInterop;
using Tallabex.GuestPortal.Shared.Layout;
using Tallabex.GuestPortal.Shared.Pages.Search;

namespace Tallabex.GuestPortal.Tests;

/// <summary>The search page and the header's search dialog, against the stand-in server's index.</summary>
public class SearchTests() : PortalContext()
{
    [Fact]
    public async Task A_search_shows_the_matching_hits_per_category_with_counts_and_pages()
    {
        await StartAsync();
        Services.GetRequiredService<NavigationManager>().NavigateTo("/search?q=stadium");
        var page = RenderInLayout(Page<SearchPage>());

        // Nine events match and the first page holds six of them. The wait covers the async fetch,
        // so the checks below it see loaded results.
        page.WaitForAssertion(() => Assert.Contains("You've viewed 6 of 9 items", page.Markup), TimeSpan.FromSeconds(10));
        Assert.Equal(["ALL RESULTS", "Events", "Hospitality Packages", "Seasonal Packages", "News & Articles", "Video", "Other"],
            page.FindAll("[role=tab]").Select(t => t.TextContent.Trim()));
        var counts = page.FindAll("main h3").Select(h => h.TextContent.Trim()).ToList();
        Assert.Equal(["Events (9)", "Hospitality Packages (1)"], counts.Take(2));
        Assert.Contains("Video (1)", counts);
        // Every category keeps its tab, but a category with no hits gets no heading.
        Assert.DoesNotContain(counts, c => c.StartsWith("Seasonal Packages"));
        Assert.Contains("Stadium FC v Lakeside United", page.Markup);
        Assert.DoesNotContain("Stadium FC v Northside United", page.Markup);

        // Page 2 holds the last three events, so the count reaches 9 of 9 and the page 1 event is
        // gone.
        await page.InvokeAsync(() => page.Find("[aria-label='Go to page 2']").Click());

        page.WaitForAssertion(() => Assert.Contains("Stadium FC v Northside United", page.Markup), TimeSpan.FromSeconds(10));
        Assert.Contains("You've viewed 9 of 9 items", page.Markup);
        Assert.DoesNotContain("Stadium FC v Lakeside United", page.Markup);
    }

    [Fact]
    public async Task The_header_dialog_shows_live_results_without_the_video_category_unless_set_and_goes_to_the_search_page()
    {
        // The setting only needs to hold while the portal starts, and the finally puts it back
        // even if StartAsync throws.
        Server.Store.Seed.Settings["ShowVideoCategory"] = "false";
        try
        {
            await StartAsync();
        }
        finally
        {
            Server.Store.Seed.Settings["ShowVideoCategory"] = "true";
        }
        // Gives the layout's call for the second bar's size a fixed answer, so rendering goes on
        // without a browser.
        JSInterop.Setup<ElementInfo>("tallabex.elementInfo", ".second-bar").SetResult(new ElementInfo(new BoundingClientRect(0, 80, 0, 0, 0, 80)));
        var navigation = Services.GetRequiredService<NavigationManager>();
        var layout = RenderInLayout(b => b.AddContent(0, "page body"));
        var dialog = layout.WaitForComponent<SearchDialog>(TimeSpan.FromSeconds(10));

        // The first link opens the dialog. Results then come from input alone, without submitting
        // the form.
        await dialog.InvokeAsync(() => dialog.Find("a").Click());
        await dialog.InvokeAsync(() => dialog.Find("input[placeholder=Search]").Input("lounge"));

        dialog.WaitForAssertion(() => Assert.Contains("New season lounge menus announced", dialog.Markup), TimeSpan.FromSeconds(10));
        // The video hit is left out because the category was off at start-up.
        Assert.DoesNotContain("A tour of the hospitality lounges", dialog.Markup);
        await dialog.InvokeAsync(() => dialog.Find("form").Submit());
        Assert.EndsWith("/search?q=lounge", navigation.Uri);

        // The dialog is opened again after submitting, and Show All leads to the category's own
        // route with its space escaped as %20.
        await dialog.InvokeAsync(() => dialog.Find("a").Click());
        dialog.WaitForAssertion(() => Assert.Contains("Show All", dialog.Markup), TimeSpan.FromSeconds(10));
        await dialog.InvokeAsync(() => dialog.FindAll("button").First(b => b.TextContent == "Show All").Click());
        Assert.EndsWith("/search/Hospitality%20Packages?q=lounge", navigation.Uri);
    }
}
