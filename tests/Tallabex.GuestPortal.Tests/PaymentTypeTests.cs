/*
 * Drives the payment type page through bUnit against the portal server started in-process, with
 * one seeded guest for each payment type. Each test checks both the rendered markup and the server
 * store's seed data after each action. Every test signs a guest in by email and runs module
 * initialization. It then renders the page inside the layout next to the dialog provider, so
 * dialogs the page opens appear in the same markup. Tests that need billing to succeed set the
 * store's Approves flag and reset it in a finally block.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.GuestPortal.Server;
using Tallabex.GuestPortal.Server.Endpoints;
using Tallabex.GuestPortal.Shared.Layout;
using Tallabex.GuestPortal.Shared.Pages.Profile.PaymentTypes;
using Tallabex.Models;
using Tallabex.Ordering.Payment;

namespace Tallabex.GuestPortal.Tests;

/// <summary>The payment type page's view for the guest's payment type, cards, top-up and purchase orders.</summary>
public class PaymentTypeTests() : PortalContext()
{
    /// <summary>
    /// Reads the server's store rather than the page, so assertions see what the endpoints
    /// persisted. Filtering by guest id keeps other guests' cards out of the counts and out of the
    /// positional indexing below.
    /// </summary>
    private List<CardRecord> Cards(int guestId) => Server.Store.Seed.Profile.Cards.Where(c => c.GuestId == guestId).ToList();

    /// <summary>
    /// Not filtered by guest, so a lookup by number relies on that number being unique across the
    /// seed; per-guest counts filter on GuestId themselves.
    /// </summary>
    private List<PurchaseOrderRecord> PurchaseOrders => Server.Store.Seed.Profile.PurchaseOrders;

    /// <summary>The page in the layout (which loads the site first) with the dialogs, as the router shows it.</summary>
    private async Task<IRenderedComponent<AnonymousLayout>> RenderPageAsync(string email)
    {
        // SignIn only stubs the local storage lookup for the token, so it comes before StartAsync
        // and the render, which are what run the page.
        SignIn(email);
        await StartAsync();
        return RenderInLayout(Page<PaymentTypePage>());
    }

    private static Task ClickButton(IRenderedComponent<AnonymousLayout> page, string text)
    {
        // Waits until a button with exactly this trimmed text exists, then clicks the last match.
        // The dialog provider renders after the page body, so when a dialog repeats a page
        // button's label, the dialog's button is the one clicked.
        page.WaitForAssertion(() => Assert.Contains(page.FindAll("button"), b => b.TextContent.Trim() == text), Wait);
        return page.InvokeAsync(() => page.FindAll("button").Last(b => b.TextContent.Trim() == text).Click());
    }

    /// <summary>Waits until the dialog's command has finished (its submit button is no longer busy).</summary>
    private static void WaitUntilIdle(IRenderedComponent<AnonymousLayout> page)
        => page.WaitForAssertion(() => Assert.Null(page.Find("[role=dialog] button[type=submit]").GetAttribute("aria-busy")), Wait);

    /// <summary>
    /// Each email is seeded with one payment type. Each text is a marker of that type's view, so
    /// showing the wrong view fails by timing out after Wait.
    /// </summary>
    [Theory]
    [InlineData("payonorder@example.com", "All purchases made on the day will be paid for at the time of purchase")]
    [InlineData("card@example.com", "Default Credit Card:")]
    [InlineData("drawdown@example.com", "Balance Top Up Reminder at:")]
    [InlineData("po@example.com", "Add Purchase Order")]
    [InlineData("eft@example.com", "Your current payment method is Electronic Funds transfer")]
    [InlineData("notsetup@example.com", "Your payment options have not been set up.")]
    public async Task The_page_shows_the_view_for_the_guests_payment_type(string email, string text)
    {
        var page = await RenderPageAsync(email);

        page.WaitForAssertion(() => Assert.Contains(text, page.Markup), Wait);
    }

    [Fact]
    public async Task A_card_is_made_default_edited_for_an_event_and_deleted()
    {
        var page = await RenderPageAsync("card@example.com");
        // The two seeded cards of guest 101, ids 3 and 4, must be listed before any change is
        // made.
        page.WaitForAssertion(() => Assert.Equal(2, page.FindAll("tbody tr").Count), Wait);

        // Choosing card 4 as default has to clear the flag on card 3, leaving exactly one default
        // card for the guest.
        await page.InvokeAsync(() => page.Find("select[title='Default Credit Card']").Change("4"));
        page.WaitForAssertion(() => Assert.True(Cards(101).Single(c => c.Id == 4).IsDefault), Wait);
        Assert.False(Cards(101).Single(c => c.Id == 3).IsDefault);

        // The row is picked by its text, not its position, and its tertiary icon button opens the
        // edit dialog.
        await page.InvokeAsync(() => page.FindAll("tbody tr").Single(r => r.TextContent.Contains("Company Visa")).QuerySelector(".btn-icon-surface-tertiary")!.Click());
        page.WaitForAssertion(() => Assert.NotNull(page.Find("[role=dialog] #CardName")), Wait);
        await page.InvokeAsync(() => page.Find("#CardName").Change("Lounge Visa"));
        // The card type is a themed Select component, so it is set through the instance's
        // SelectAsync rather than a DOM change event.
        var type = page.FindComponent<Select<CreditCardTypeEnum, CreditCardTypeEnum>>();
        await type.InvokeAsync(() => type.Instance.SelectAsync(CreditCardTypeEnum.Event));
        // Location 12 and event 303 are stored as names, which the check below reads as Riverside
        // Lounge and Summer Concert.
        await page.InvokeAsync(() => page.Find("#Location").Change("12"));
        await page.InvokeAsync(() => page.Find("#Event").Change("303"));
        await page.InvokeAsync(() => page.Find("[role=dialog] form").Submit());

        // The dialog closing is the sign that the save finished, so the store is read only after
        // it.
        page.WaitForAssertion(() => Assert.Empty(page.FindAll("[role=dialog]")), Wait);
        var card = Cards(101).Single(c => c.Id == 3);
        Assert.Equal(("Lounge Visa", CreditCardTypeEnum.Event, "Riverside Lounge", "Summer Concert"), (card.CardName, card.Type, card.StashName, card.EventName));
        page.WaitForAssertion(() => Assert.Contains("Lounge Visa", page.Find("tbody").TextContent), Wait);

        // The error icon asks for confirmation; the Delete that follows is the confirm dialog's
        // button.
        await page.InvokeAsync(() => page.FindAll("tbody tr").Single(r => r.TextContent.Contains("Box 11 Amex")).QuerySelector(".btn-icon-error")!.Click());
        await ClickButton(page, "Delete");
        page.WaitForAssertion(() => Assert.Single(page.FindAll("tbody tr")), Wait);
        // After the delete only card 3 remains. The default-card select must also drop card 4, so
        // both the table and the select list are refreshed.
        Assert.Equal([3], Cards(101).Select(c => c.Id));
        page.WaitForAssertion(() => Assert.DoesNotContain(page.FindAll("select[title='Default Credit Card'] option"), o => o.GetAttribute("value") == "4"), Wait);
    }

    [Fact]
    public async Task A_new_card_is_saved_only_when_the_billing_takes_it()
    {
        // The pay-on-order guest starts with a single card row.
        var page = await RenderPageAsync("payonorder@example.com");
        page.WaitForAssertion(() => Assert.Single(page.FindAll("tbody tr")), Wait);

        await ClickButton(page, "Add New Card");
        page.WaitForAssertion(() => Assert.NotNull(page.Find("[role=dialog] #CardName")), Wait);
        await page.InvokeAsync(() => page.Find("[role=dialog] #CardName").Change("Weekend Visa"));
        // With Approves false the billing refuses the card, so the client navigates to the
        // cancelled payment route and no card is written. The address is read from
        // NavigationManager because navigating does not change the markup.
        await page.InvokeAsync(() => page.Find("[role=dialog] form").Submit());
        var navigation = Services.GetRequiredService<NavigationManager>();
        page.WaitForAssertion(() => Assert.Contains("/payment/cancelled/101?returnUrl=", navigation.Uri), Wait);
        Assert.Single(Cards(100));

        // Approves is state on the server store; the finally block turns it off again however the
        // block ends.
        Server.Store.Billing.Approves = true;
        try
        {
            // The dialog is still open after the refused attempt. The same form is filled again,
            // and WaitUntilIdle holds the second submit until the first command is no longer busy.
            await page.InvokeAsync(() => page.Find("[role=dialog] #CardName").Change("Weekend Visa"));
            WaitUntilIdle(page);
            await page.InvokeAsync(() => page.Find("[role=dialog] form").Submit());
            page.WaitForAssertion(() => Assert.Contains("/payment/completed/101?returnUrl=", navigation.Uri), Wait);
            Assert.Equal(2, Cards(100).Count);
        }
        finally
        {
            Server.Store.Billing.Approves = false;
        }
        // The new card is added after the seeded one. With no type chosen it gets the General
        // type, and it does not become the default.
        Assert.Equal(("Weekend Visa", CreditCardTypeEnum.General, false), (Cards(100)[1].CardName, Cards(100)[1].Type, Cards(100)[1].IsDefault));
    }

    [Fact]
    public async Task A_top_up_raises_the_balance_only_when_the_billing_takes_the_payment()
    {
        var page = await RenderPageAsync("drawdown@example.com");
        // The drawdown guest's seeded balance of 750 is shown as £750.00.
        page.WaitForAssertion(() => Assert.Contains("£750.00", page.Markup), Wait);

        await ClickButton(page, "Top Up Account");
        // The top-up dialog names the card that pays, Top-up Visa, before any amount is entered.
        page.WaitForAssertion(() => Assert.Contains("Top-up Visa", page.Find("[role=dialog]").TextContent), Wait);
        await page.InvokeAsync(() => page.Find("#Amount").Change("120.5"));
        await page.InvokeAsync(() => page.Find("[role=dialog] form").Submit());
        // A refused payment is reported inside the dialog and leaves the balance at 750.
        page.WaitForAssertion(() => Assert.Contains("Payment failed", page.Find("[role=dialog]").TextContent), Wait);
        Assert.Equal(750m, Guest("drawdown@example.com").Account.CurrentBalance);

        Server.Store.Billing.Approves = true;
        try
        {
            await page.InvokeAsync(() => page.Find("#Amount").Change("120.5"));
            WaitUntilIdle(page);
            await page.InvokeAsync(() => page.Find("[role=dialog] form").Submit());
            page.WaitForAssertion(() => Assert.Contains("Your payment was successful.", page.Markup), Wait);
        }
        finally
        {
            Server.Store.Billing.Approves = false;
        }
        // 750 plus the 120.5 top-up gives 870.5, so only the approved attempt raised the balance.
        Assert.Equal(870.5m, Guest("drawdown@example.com").Account.CurrentBalance);
    }

    [Fact]
    public async Task A_purchase_order_is_added_with_its_pdf_listed_downloaded_edited_and_deleted()
    {
        // Guest 103 starts with two purchase orders.
        var page = await RenderPageAsync("po@example.com");
        page.WaitForAssertion(() => Assert.Equal(2, page.FindAll("tbody tr").Count), Wait);

        await ClickButton(page, "Add Purchase Order");
        page.WaitForAssertion(() => Assert.NotNull(page.Find("[role=dialog] #PoNumber")), Wait);
        // The date is three days before today, in the yyyy-MM-dd form a date input takes, so the
        // test does not depend on a fixed day.
        await page.InvokeAsync(() => page.Find("#PoDate").Change(DateTime.Today.AddDays(-3).ToString("yyyy-MM-dd")));
        await page.InvokeAsync(() => page.Find("#PoNumber").Change("PO-2026-0301"));
        await page.InvokeAsync(() => page.Find("#PoAmount").Change("1800"));
        var events = page.FindComponent<Select<SelectListItem, int>>();
        // Events 301 and 302 are not offered for a purchase order, while 303 can be picked.
        Assert.DoesNotContain(events.Instance.AllItems, e => e.Value is "301" or "302");
        await events.InvokeAsync(() => events.Instance.SelectAsync(303));
        await page.InvokeAsync(() => page.Find("[role=dialog] form").Submit());
        // Submitting without a file is refused with a message and nothing is saved, so the upload
        // must come before the second submit.
        page.WaitForAssertion(() => Assert.Contains("Please attach a purchase order file.", page.Markup), Wait);

        // These bytes are compared below with the file the store keeps.
        page.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromText("%PDF-1.4 purchase order", "po-0301.pdf", contentType: "application/pdf"));
        await page.InvokeAsync(() => page.Find("[role=dialog] form").Submit());

        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll("tbody tr").Count), Wait);
        var added = PurchaseOrders.Single(p => p.Number == "PO-2026-0301");
        // The stored file name is po-3-po-0301.pdf rather than the uploaded name, and event 303 is
        // stored by its name.
        Assert.Equal((1800m, "Summer Concert", "po-3-po-0301.pdf"), (added.Amount, added.EventName, added.FileName));
        await page.InvokeAsync(() => page.FindAll("tbody tr").Single(r => r.TextContent.Contains("PO-2026-0301")).QuerySelector("a.btn-icon-secondary-lighten")!.Click());
        // The download is a JS download call to the reports endpoint, with the stored file name as
        // the query value, not a navigation.
        page.WaitForAssertion(() => Assert.Equal("api/reports/download-pdf?PurchaseOrders=po-3-po-0301.pdf", JSInterop.Invocations["download"].Single().Arguments[0]), Wait);
        Assert.Equal("%PDF-1.4 purchase order"u8.ToArray(), Server.Store.Seed.Profile.Files[added.FileName!].Content);

        // Edit is the last icon among the row's secondary links, after the download link.
        await page.InvokeAsync(() => page.FindAll("tbody tr").Single(r => r.TextContent.Contains("PO-2026-0301")).QuerySelectorAll("a.btn-icon-secondary-lighten i").Last().Click());
        page.WaitForAssertion(() => Assert.NotNull(page.Find("[role=dialog] #PoNumber")), Wait);
        await page.InvokeAsync(() => page.Find("[role=dialog] #PoNumber").Change("PO-2026-0301A"));
        // The amount is disabled when editing. The guest's count staying at three shows that the
        // edit replaced the purchase order rather than adding one.
        Assert.True(page.Find("#PoAmount").HasAttribute("disabled"));
        await page.InvokeAsync(() => page.Find("[role=dialog] form").Submit());
        page.WaitForAssertion(() => Assert.Contains("PO-2026-0301A", page.Find("tbody").TextContent), Wait);
        Assert.Equal(3, PurchaseOrders.Count(p => p.GuestId == 103));

        await page.InvokeAsync(() => page.FindAll("tbody tr").Single(r => r.TextContent.Contains("PO-2026-0301A")).QuerySelector("a.btn-icon-error i")!.Click());
        await ClickButton(page, "Delete");
        page.WaitForAssertion(() => Assert.Equal(2, page.FindAll("tbody tr").Count), Wait);
        Assert.DoesNotContain(PurchaseOrders, p => p.Number == "PO-2026-0301A");
        // Deleting the purchase order also removes its file from the store.
        Assert.False(Server.Store.Seed.Profile.Files.ContainsKey(added.FileName!));
    }
}
