/*
 * Exercises the account details, password change, purchase history and invoice pages through bUnit
 * against the in-process portal server, rendering one page for one seeded guest per test. Each
 * action goes through InvokeAsync and its outcome is awaited with WaitForAssertion. The result is
 * then confirmed in the server store, so both what the page shows and what was persisted are
 * checked. The small helpers read input values and row text from the rendered markup.
 */
using AngleSharp.Dom;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.GuestPortal.Server;
using Tallabex.GuestPortal.Server.Endpoints;
using Tallabex.GuestPortal.Services;
using Tallabex.GuestPortal.Shared.Layout;
using Tallabex.GuestPortal.Shared.Pages.Profile;
using Tallabex.GuestPortal.Shared.Pages.Profile.Invoices;

namespace Tallabex.GuestPortal.Tests;

/// <summary>Account details, change of password, purchase history and invoices, against the stand-in server.</summary>
public class ProfileTests() : PortalContext()
{
    /// <summary>
    /// Payment state is read where the server keeps it; Single throws unless the id is seeded
    /// exactly once.
    /// </summary>
    private InvoiceRecord Invoice(int id) => Server.Store.Seed.Profile.Invoices.Single(i => i.Id == id);

    /// <summary>
    /// Find throws when the selector matches nothing. Inside WaitForAssertion that counts as not
    /// yet true, which is how the waits below poll for the loaded form.
    /// </summary>
    private static string? Value(IRenderedComponent<AnonymousLayout> page, string selector) => page.Find(selector).GetAttribute("value");

    /// <summary>
    /// Each row's cells are joined into one text, which is enough for the Contains checks.
    /// </summary>
    private static List<string> Rows(IRenderedComponent<AnonymousLayout> page)
        => page.FindAll("tbody tr").Select(r => r.TextContent).ToList();

    /// <summary>The page in the layout (which loads the site first) with the dialogs, as the router shows it.</summary>
    private async Task<IRenderedComponent<AnonymousLayout>> RenderPageAsync<TPage>(string email) where TPage : IComponent
    {
        // Same order as on the payment page: the token stub, then initialization, then the render.
        SignIn(email);
        await StartAsync();
        return RenderInLayout(Page<TPage>());
    }

    [Fact]
    public async Task Account_details_show_the_profile_and_the_saved_changes_and_avatar_come_back_on_reload()
    {
        var page = await RenderPageAsync<MyAccountPage>("card@example.com");
        // Waiting on the first name means the profile has loaded; the other fields are then read
        // once.
        page.WaitForAssertion(() => Assert.Equal("Carl", Value(page, "#FirstName")), Wait);
        Assert.Equal("7700 900101", Value(page, "#MobileNumber"));
        Assert.Equal("Credit card", Value(page, "input[aria-label='Payment Type']"));
        Assert.Contains("Billing address", page.Markup);

        await page.InvokeAsync(() => page.Find("input[aria-label='City']").Change("Leeds"));
        // The mobile number goes through the input event rather than change. It is saved split
        // into the +44 code and a grouped number, so 7700123456 becomes 7700 123456.
        await page.InvokeAsync(() => page.Find("#MobileNumber").Input("7700123456"));
        // The avatar goes with the same submit as the text fields.
        page.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary([0x89, 0x50, 0x4E, 0x47], "me.png", contentType: "image/png"));
        await page.InvokeAsync(() => page.Find("form").Submit());

        page.WaitForAssertion(() => Assert.Contains("Your account has been successfully updated!", page.Markup), Wait);
        var profile = Guest("card@example.com").Profile;
        Assert.Equal(("Leeds", "+44", "7700 123456"), (profile.CityName, profile.PhoneCode, profile.MobileNumber));
        // Only the start of the avatar URL, the guest's avatar endpoint, is fixed by the test.
        Assert.StartsWith("/api/profile/avatar/101", profile.Avatar);

        // A second render reloads everything from the server, showing the changes were persisted
        // and not only held by the first page.
        var reloaded = await RenderPageAsync<MyAccountPage>("card@example.com");
        reloaded.WaitForAssertion(() => Assert.Equal("Leeds", Value(reloaded, "input[aria-label='City']")), Wait);
        Assert.Equal("7700 123456", Value(reloaded, "#MobileNumber"));
        Assert.Equal(profile.Avatar, reloaded.Find("img.image-upload-preview").GetAttribute("src"));
    }

    [Fact]
    public async Task Account_details_with_bad_input_show_the_messages_and_are_not_saved()
    {
        var page = await RenderPageAsync<MyAccountPage>("payonorder@example.com");
        page.WaitForAssertion(() => Assert.Equal("Priya", Value(page, "#FirstName")), Wait);

        // Three bad inputs at once: an empty first name, a three-digit mobile number and an
        // address with no @. Each has its own message.
        await page.InvokeAsync(() => page.Find("#FirstName").Change(""));
        await page.InvokeAsync(() => page.Find("#MobileNumber").Input("770"));
        await page.InvokeAsync(() => page.Find("input[aria-label='Contact Email']").Change("not-an-email"));
        await page.InvokeAsync(() => page.Find("form").Submit());

        page.WaitForAssertion(() => Assert.Contains("First name is required.", page.Markup), Wait);
        Assert.Contains("Please enter a valid mobile number.", page.Markup);
        Assert.Contains("Please enter a valid e-mail address.", page.Markup);
        // The stored name is still Priya, so the refused submit saved nothing.
        Assert.Equal("Priya", Guest("payonorder@example.com").Profile.Name);
    }

    [Fact]
    public async Task A_wrong_current_password_is_refused_and_the_new_one_signs_in_afterwards()
    {
        var page = await RenderPageAsync<ChangePasswordPage>("eft@example.com");
        // Fills the confirmation with the new password, so only the current password differs
        // between the two attempts.
        async Task ChangePassword(string current, string next)
        {
            await page.InvokeAsync(() => page.Find("input[aria-label='Current Password']").Change(current));
            await page.InvokeAsync(() => page.Find("input[aria-label='New Password']").Change(next));
            await page.InvokeAsync(() => page.Find("input[aria-label='Confirm Password']").Change(next));
            await page.InvokeAsync(() => page.Find("form").Submit());
        }

        page.WaitForAssertion(() => Assert.NotNull(page.Find("input[aria-label='Current Password']")), Wait);
        await ChangePassword("Wrong-Passw0rd", "Stadium2026");
        page.WaitForAssertion(() => Assert.Contains("The current password is incorrect.", page.Markup), Wait);
        Assert.DoesNotContain("Password successfully updated.", page.Markup);
        // The seeded password is unchanged after the refusal.
        Assert.Equal("Password1!", Guest("eft@example.com").Password);

        await ChangePassword("Password1!", "Stadium2026");
        page.WaitForAssertion(() => Assert.Contains("Password successfully updated.", page.Markup), Wait);

        // Signing in through the client auth service proves the change reached the server: the old
        // password gets no access token and the new one does.
        var auth = Services.GetRequiredService<IAuthService>();
        Assert.Null((await auth.SignInAsync(new("eft@example.com", "Password1!", false, true), string.Empty)).AccessToken);
        Assert.NotNull((await auth.SignInAsync(new("eft@example.com", "Stadium2026", false, true), string.Empty)).AccessToken);
    }

    [Fact]
    public async Task Purchase_history_pages_and_filters_by_type_and_event()
    {
        var page = await RenderPageAsync<HistoryPage>("guest@example.com");
        // Seventeen items at 15 rows a page give 15 rows on page one and 2 on page two.
        page.WaitForAssertion(() => Assert.Equal(15, Rows(page).Count), Wait);
        page.WaitForAssertion(() => Assert.Contains("You've viewed 15 of 17 items", page.Find(".grid-paginator").TextContent), Wait);

        await page.InvokeAsync(() => page.Find("[aria-label='Go to page 2']").Click());
        page.WaitForAssertion(() => Assert.Equal(2, Rows(page).Count), Wait);

        // Transaction type 4 leaves a single row whose third cell reads Refund.
        await page.InvokeAsync(() => page.Find("#transaction-type-filter-select").Change("4"));
        page.WaitForAssertion(() => Assert.Equal("Refund", Assert.Single(page.FindAll("tbody tr")).Children[2].TextContent.Trim()), Wait);

        // The type filter is cleared first so that only the event filter applies; event 303
        // matches two rows, both for Summer Concert.
        await page.InvokeAsync(() => page.Find("#transaction-type-filter-select").Change(""));
        await page.InvokeAsync(() => page.Find("#event-filter-select").Change("303"));
        page.WaitForAssertion(() => Assert.Equal(2, Rows(page).Count), Wait);
        Assert.All(Rows(page), r => Assert.Contains("Summer Concert", r));
    }

    [Fact]
    public async Task Invoices_filter_by_paid_state_and_games_and_offer_their_download_links()
    {
        var page = await RenderPageAsync<MyInvoicesPage>("drawdown@example.com");
        // The drawdown guest has four invoices before filtering.
        page.WaitForAssertion(() => Assert.Equal(4, Rows(page).Count), Wait);

        // The value true keeps only paid invoices, leaving 1009. The same select's women value
        // filters by games instead, leaving one match.
        await page.InvokeAsync(() => page.Find("select[title='Transaction status']").Change("true"));
        page.WaitForAssertion(() => Assert.Contains("1009", Assert.Single(Rows(page))), Wait);
        await page.InvokeAsync(() => page.Find("select[title='Transaction status']").Change("women"));
        page.WaitForAssertion(() => Assert.Contains("City Women v Athletic Women", Assert.Single(Rows(page))), Wait);

        // After the filter, the remaining row's icon link opens invoice 1008, and Download
        // Statement is a separate button.
        await page.InvokeAsync(() => page.FindAll("tbody tr a.btn-icon").Last().Click());
        await page.InvokeAsync(() => page.FindAll("button").Single(b => b.TextContent.Contains("Download Statement")).Click());
        var links = new List<string>();
        page.WaitForAssertion(() => links = JSInterop.Invocations["download"].Select(i => (string)i.Arguments[0]!).ToList(), Wait);
        // Both downloads go through the JS download call and are compared in the order they were
        // made.
        Assert.Equal(["api/reports/download-invoice?Id=1008&IsInvoice=True", "api/reports/download-invoice-statement"], links);
    }

    [Fact]
    public async Task Paying_an_invoice_by_drawdown_marks_it_paid_and_lowers_the_balance()
    {
        var page = await RenderPageAsync<MyInvoicesPage>("drawdown@example.com");
        page.WaitForAssertion(() => Assert.Equal(4, Rows(page).Count), Wait);

        // Invoice 1008 costs more than the balance, so the dialog shows the insufficient funds
        // message and disables Pay. Clicking the overlay then closes the dialog.
        await page.InvokeAsync(() => page.FindAll("tbody tr").Single(r => r.TextContent.Contains("1008")).QuerySelector("a.btn-icon")!.Click());
        page.WaitForAssertion(() => Assert.Contains("The account does not have sufficient funds to pay the invoice.", page.Markup), Wait);
        Assert.True(page.FindAll("[role=dialog] button").Single(b => b.TextContent.Trim() == "Pay").HasAttribute("disabled"));
        await page.InvokeAsync(() => page.Find(".dialog-overlay").Click());

        await page.InvokeAsync(() => page.FindAll("tbody tr").Single(r => r.TextContent.Contains("1007")).QuerySelector("a.btn-icon")!.Click());
        page.WaitForAssertion(() => Assert.Contains("Your account balance is", page.Markup), Wait);
        await page.InvokeAsync(() => page.FindAll("[role=dialog] button").Single(b => b.TextContent.Trim() == "Pay").Click());

        page.WaitForAssertion(() => Assert.Contains("Your payment was successful.", page.Markup), Wait);
        Assert.True(Invoice(1007).IsPaid);
        Assert.False(Invoice(1008).IsPaid);
        // The balance falls from the seeded 750 to 510, so paying 1007 took 240, while 1008 stays
        // unpaid.
        Assert.Equal(510m, Guest("drawdown@example.com").Account.CurrentBalance);
    }

    [Fact]
    public async Task Paying_an_invoice_by_card_stays_unpaid_when_the_billing_does_not_take_it()
    {
        var page = await RenderPageAsync<MyInvoicesPage>("card@example.com");
        page.WaitForAssertion(() => Assert.Equal(2, Rows(page).Count), Wait);

        await page.InvokeAsync(() => page.FindAll("tbody tr").Single(r => r.TextContent.Contains("1005")).QuerySelector("a.btn-icon")!.Click());
        // The dialog's select offers two options for this guest, and the form is submitted with
        // the preselected one.
        page.WaitForAssertion(() => Assert.Equal(2, page.FindAll("[role=dialog] option").Count), Wait);
        await page.InvokeAsync(() => page.Find("[role=dialog] form").Submit());

        page.WaitForAssertion(() => Assert.Contains("Payment failed.", page.Markup), Wait);
        Assert.False(Invoice(1005).IsPaid);
        // The dialog stays open after the refusal.
        Assert.Single(page.FindAll("[role=dialog]"));
    }
}
