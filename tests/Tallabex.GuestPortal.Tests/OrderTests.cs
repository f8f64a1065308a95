/*
 * Tests the suite pre-order flow in two ways. UI tests render the order page with a dialog host
 * against the test server and check both the markup and the orders that the server store records.
 * The last two tests drive PreorderStore directly with hand-built packages to check its pricing
 * and basket rules. StartAs deletes the guest's stored orders for the listed events before signing
 * in, so each UI test starts empty, and Placed then finds the order for that guest, event and
 * stash 201. The helpers wrap each interaction in WaitForAssertion, which retries until the
 * element exists, because sections, tabs and dialogs render asynchronously.
 */
using Bunit.Rendering;
using AngleSharp.Dom;
using Microsoft.AspNetCore.Components;
using Reactive.Bindings.Notifiers;
using Tallabex.Analytics;
using Tallabex.AspNetCore.Components.Notifications;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.GuestPortal.Orders.Dtos;
using Tallabex.GuestPortal.Server;
using Tallabex.GuestPortal.Server.Endpoints;
using Tallabex.GuestPortal.Shared.Models;
using Tallabex.GuestPortal.Shared.Pages.Orders;
using Tallabex.GuestPortal.Shared.Pages.Payments;
using Tallabex.GuestPortal.Shared.Stores;
using Tallabex.Ordering.CategoryProduct;
using Tallabex.Ordering.Events.Dtos;
using Tallabex.Ordering.EventsStashes;
using Tallabex.Ordering.Menus.Dtos;
using Tallabex.Ordering.Stashes.Dtos;
using Tallabex.Ordering.SuiteOrders;
using Tallabex.Ordering.SuiteOrders.Dtos;

namespace Tallabex.GuestPortal.Tests;

/// <summary>The pre-order page, allergens and accessibility, repeating and copying an order, paying it, and the payment result pages.</summary>
public class OrderTests() : PortalContext()
{
    /// <summary>
    /// Default event slug of the page; the UI tests pair it with event 101 when they look up what
    /// was saved.
    /// </summary>
    private const string Riverside = "tallabex-v-riverside";

    private OrderSeed Data => Server.Store.Seed.Orders;

    /// <summary>
    /// Null when the guest has no order for that event at stash 201; throws if there are two.
    /// </summary>
    private PlacedOrder? Placed(string email, int eventId)
        => Data.Orders.SingleOrDefault(o => o.GuestId == Guest(email).Id && o.EventId == eventId && o.StashId == 201);

    /// <summary>Signs the guest in, with nothing kept yet for the events the test orders for.</summary>
    private async Task StartAs(string email, params int[] eventIds)
    {
        // With no event ids, Contains is always false and nothing is removed, which keeps seeded
        // orders in place.
        Data.Orders.RemoveAll(o => o.GuestId == Guest(email).Id && eventIds.Contains(o.EventId));
        SignIn(email);
        await StartAsync();
    }

    /// <summary>The order page as the router shows it, with the dialogs the application places beside it.</summary>
    private IRenderedComponent<ContainerFragment> RenderPage(string eventSlug = Riverside)
    {
        // Navigating first makes the URI match the slugs passed to the page as parameters.
        Services.GetRequiredService<NavigationManager>().NavigateTo($"/order/{eventSlug}/executive-box");
        var page = Render(b =>
        {
            b.OpenComponent<OrderPage>(0);
            b.AddComponentParameter(1, nameof(OrderPage.EventSlug), eventSlug);
            b.AddComponentParameter(2, nameof(OrderPage.PackageSlug), "executive-box");
            b.CloseComponent();
            b.OpenComponent<DialogProvider>(3);
            b.CloseComponent();
        });
        // Waiting for the details section means the page's data has loaded.
        page.WaitForAssertion(() => Assert.Contains("Order details", page.Markup), Wait);
        return page;
    }

    private static void Open(IRenderedComponent<ContainerFragment> page, string section)
        => page.WaitForAssertion(() => page.FindAll(".accordion-header").First(h => h.TextContent.Contains(section)).Click(), Wait);

    private static void Click(IRenderedComponent<ContainerFragment> page, string text)
        => page.WaitForAssertion(() => page.FindAll("button").Last(b => b.TextContent.Trim() == text && !b.HasAttribute("disabled")).Click(), Wait);

    /// <summary>Presses the Select button of a food or beverage package.</summary>
    private static void Choose(IRenderedComponent<ContainerFragment> page, string package)
        => page.WaitForAssertion(() => page.FindAll("h4").First(h => h.TextContent.Trim() == package)
            .Closest("div.relative")!.QuerySelectorAll("button").Last().Click(), Wait);

    /// <summary>Picks a dish or modifier in the open dialog, on its tab.</summary>
    private static void Pick(IRenderedComponent<ContainerFragment> page, string tab, string name)
    {
        // The tab is clicked first so that the item's card is rendered; the item is then matched
        // by contained text.
        page.WaitForAssertion(() => page.Find(".dialog").QuerySelectorAll("button[role=tab]").First(t => t.TextContent.Trim() == tab).Click(), Wait);
        page.WaitForAssertion(() => page.Find(".dialog").QuerySelectorAll("div.cursor-pointer").First(d => d.TextContent.Contains(name)).Click(), Wait);
    }

    private static string Summary(IRenderedComponent<ContainerFragment> page) => page.Find("#summary_body").TextContent;

    /// <summary>
    /// Each direct child div of the summary is one line, and the first one containing the name is
    /// returned.
    /// </summary>
    private static IElement SummaryLine(IRenderedComponent<ContainerFragment> page, string name)
        => page.FindAll("#summary_body > div").First(d => d.TextContent.Contains(name));

    [Fact]
    public async Task A_guest_chooses_a_menu_with_courses_a_drink_package_and_an_enhancement_with_modifiers_and_the_saved_order_comes_back()
    {
        await StartAs("suite@example.com", 101);
        var page = RenderPage();
        // Closing a menu's course dialog without a dish keeps the menu chosen before it.
        Choose(page, "Grazing Boards");
        Choose(page, "Matchday Three Course Menu");
        // Clicking the overlay dismisses the course dialog before any dish is picked.
        page.WaitForAssertion(() => page.Find(".dialog-overlay").Click(), Wait);
        page.WaitForAssertion(() => Assert.Contains("Grazing Boards", Summary(page)), Wait);
        Choose(page, "Matchday Three Course Menu");
        // One dish per course, then Confirm puts the menu in the basket.
        Pick(page, "Starter", "Leek and potato soup");
        Pick(page, "Main", "Roast sirloin of beef");
        Pick(page, "Dessert", "Lemon tart");
        Click(page, "Confirm");
        Open(page, "Beverage Packages");
        Choose(page, "Premium Drinks Package");
        Open(page, "Food Enhancements");
        // The enhancement list is filtered by tab; the last div with an id that mentions the pie
        // is its card.
        page.WaitForAssertion(() => page.FindAll("button[role=tab]").First(t => t.TextContent.Trim() == "Hot food").Click(), Wait);
        page.WaitForAssertion(() => page.FindAll("div[id]").Last(d => d.TextContent.Contains("Half-time Pies")).QuerySelector("button")!.Click(), Wait);
        // A basketed item with modifiers gets the stepper and the button that edits its modifiers.
        page.WaitForAssertion(() => Assert.NotEmpty(page.FindAll(".fa-pen")), Wait);
        // The first button on the pie's summary line opens its modifier dialog.
        page.WaitForAssertion(() => SummaryLine(page, "Half-time Pies").QuerySelectorAll("button").First().Click(), Wait);
        Pick(page, "Filling", "Chicken and leek");
        Pick(page, "Extras", "Gravy");
        Click(page, "Confirm");

        // 10 x 65 menu, 10 x 49 drinks (the package's price with that menu), 6 + 1.50 pie.
        page.WaitForAssertion(() => Assert.Contains("£1,147.50", page.Markup), Wait);
        // 650 + 490 + 7.50 = 1,147.50. Saving asks for confirmation, hence the second Confirm.
        Click(page, "Save Order");
        Click(page, "Confirm");

        // Yields default until an order exists, so EventuallyAsync retries until the menu, drink
        // package and drink quantity all match.
        await EventuallyAsync(() => Assert.Equal((1001, 2001, 10), Placed("suite@example.com", 101)?.Order is { } o ? (o.FoodMenuOptionId, o.DrinkMenuOptionId, o.DrinkMenuQuantity) : default));
        var saved = Placed("suite@example.com", 101)!.Order;
        // Order() sorts the dish ids so the check does not depend on the order in which they were
        // stored.
        Assert.Equal([1, 3, 4, 8], saved.SelectedFoodMenuOptionItems.Select(i => i.Id).Order());
        // The pie is the basket's only line; the menu and the drink package live in their own
        // fields.
        var pie = Assert.Single(saved.Basket);
        // Only the two modifiers that were picked are flagged selected.
        Assert.Equal([2, 5], pie.Modifiers.Where(m => m.Selected).Select(m => m.Id));
        var navigation = Services.GetRequiredService<NavigationManager>();
        Click(page, "Return To Home");
        page.WaitForAssertion(() => Assert.Equal(navigation.BaseUri, navigation.Uri), Wait);

        // A fresh render reads the saved order back: the summary lists one dish more than the
        // three picked, and the button now reads Amend Order.
        var reloaded = RenderPage();
        reloaded.WaitForAssertion(() => Assert.Contains("Warm bread rolls, Leek and potato soup, Roast sirloin of beef, Lemon tart", Summary(reloaded)), Wait);
        Assert.Contains("Premium Drinks Package", Summary(reloaded));
        Assert.Contains("Chicken and leek, Gravy", Summary(reloaded));
        Assert.Contains("£1,147.50", reloaded.Markup);
        Assert.Contains("Amend Order", reloaded.Markup);
    }

    [Fact]
    public async Task Allergens_of_a_guest_and_the_accessibility_needs_are_saved_and_shown_again_and_the_guest_list_is_capped()
    {
        await StartAs("guest@example.com", 101);
        var page = RenderPage();
        Open(page, "Allergens / Dietary Requirements");
        Click(page, "Add Guest");
        Pick(page, "Allergens", "Peanuts");
        // Submitting without a name shows the validation message and stores nothing.
        page.WaitForAssertion(() => page.FindAll("form").Last().Submit(), Wait);
        page.WaitForAssertion(() => Assert.Contains("Full name is required.", page.Find(".dialog").TextContent), Wait);
        // The ?? [] lets the check pass when no order exists yet.
        Assert.Empty(Placed("guest@example.com", 101)?.Dietary ?? []);
        // The name goes into the same dialog, so the allergen picked earlier is kept.
        page.WaitForAssertion(() => page.Find("input[aria-label='Full name']").Input("Jamie Lee"), Wait);
        Pick(page, "Dietary Requirements", "Other");
        page.WaitForAssertion(() => page.Find(".dialog textarea").Input("No coriander"), Wait);
        page.WaitForAssertion(() => page.FindAll("form").Last().Submit(), Wait);
        // Both picks are saved in the order they were made, under the person's name.
        await EventuallyAsync(() => Assert.Equal(["Peanuts", "Other"], Placed("guest@example.com", 101)!.Dietary.Single(d => d.PersonName == "Jamie Lee").DietaryOptions.Select(o => o.Name)));

        Open(page, "Accessibility");
        // Ticking the box saves at once; the comment is saved only through the icon button beside
        // its input, found two parents up.
        page.WaitForAssertion(() => page.Find("#Accessibility").Change(true), Wait);
        await EventuallyAsync(() => Assert.True(Placed("guest@example.com", 101)!.Accessibility?.Accessibility));
        page.WaitForAssertion(() => page.Find("#AccessibilityComment").Input("Wheelchair space near the door"), Wait);
        page.WaitForAssertion(() => page.Find("#AccessibilityComment").ParentElement!.ParentElement!.QuerySelector("button.btn-icon")!.Click(), Wait);
        await EventuallyAsync(() => Assert.Equal("Wheelchair space near the door", Placed("guest@example.com", 101)!.Accessibility!.Comment));

        // Ten guests attend: with nine more entries the list is full and no dialog opens.
        Placed("guest@example.com", 101)!.Dietary.AddRange(Enumerable.Range(1, 9).Select(i => new FoodDietaryDto { PersonName = $"Guest {i}", DietaryOptions = [new() { Id = 11, Name = "Vegetarian" }] }));
        var reloaded = RenderPage();
        Open(reloaded, "Allergens / Dietary Requirements");
        reloaded.WaitForAssertion(() => Assert.Contains("Jamie Lee", reloaded.Markup), Wait);
        Assert.Contains("Peanuts, Other", reloaded.Markup);
        Assert.Contains("No coriander", reloaded.Markup);
        Click(reloaded, "Add Guest");
        // The refusal arrives as a UI notification, and no Add Person dialog may be open.
        reloaded.WaitForAssertion(() => Assert.Contains(Services.GetRequiredService<IUiNotificationService>().Current, n => n.Message.Contains("guest list with food allergens is full")), Wait);
        Assert.DoesNotContain(reloaded.FindAll(".dialog h2"), h => h.TextContent == "Add Person");
        Open(reloaded, "Accessibility");
        reloaded.WaitForAssertion(() => Assert.Contains("Wheelchair space near the door", reloaded.Markup), Wait);
        // After the reload the checkbox state is read from its checked attribute.
        Assert.True(reloaded.Find("#Accessibility").HasAttribute("checked"));
    }

    [Fact]
    public async Task Repeating_the_last_order_fills_the_basket_and_skips_what_is_no_longer_offered()
    {
        await StartAs("guest@example.com", 101);
        var page = RenderPage();
        // The previous items are listed in a dialog; Add copies into the basket the ones the event
        // still offers.
        Click(page, "Repeat last order");
        page.WaitForAssertion(() => Assert.Contains("Sausage Rolls", page.Find(".dialog").TextContent), Wait);
        Click(page, "Add");

        // The page warns about skipped items: the sausage rolls listed in the dialog stay out,
        // while the menu, drinks, cheese board and a line with its modifiers arrive.
        page.WaitForAssertion(() => Assert.Contains("Some of the items ordered previous time not exist in current event!", page.Markup), Wait);
        page.WaitForAssertion(() =>
        {
            var summary = Summary(page);
            Assert.Contains("Matchday Three Course Menu", summary);
            Assert.Contains("Premium Drinks Package", summary);
            Assert.Contains("Cheese Board", summary);
            Assert.Contains("Steak and ale, Gravy", summary);
            Assert.DoesNotContain("Sausage Rolls", summary);
        }, Wait);
    }

    [Fact]
    public async Task An_order_is_copied_to_another_event_without_what_that_event_does_not_offer()
    {
        // Guest 90 gets exactly one placed order for event 101, with two basket lines, to serve as
        // the known source of the copy.
        Data.Orders.RemoveAll(o => o.GuestId == 90);
        Data.Orders.Add(new PlacedOrder
        {
            GuestId = 90, EventId = 101, StashId = 201,
            Order = new SaveOrderDto
            {
                EventId = 101, StashId = 201, GuestsAttending = 8, FoodMenuOptionId = 1003, DrinkMenuOptionId = 2002, DrinkMenuQuantity = 8,
                Basket = [new() { ProductId = 3001, Type = SuitePackageTypeEnum.FoodEnhancement, Quantity = 2 }, new() { ProductId = 3102, Type = SuitePackageTypeEnum.BeverageEnhancement, Quantity = 1 }],
            },
        });
        // No event ids are given, so the order just added stays in place.
        await StartAs("suite@example.com");
        var page = RenderPage();
        Click(page, "Recent Orders");
        page.WaitForAssertion(() => Assert.Contains("Tallabex FC v Harbour City", page.Find(".dialog").TextContent), Wait);
        Click(page, "Copy Order");

        await EventuallyAsync(() => Assert.Contains(Services.GetRequiredService<IUiNotificationService>().Current, n => n.Message == "Your order has been copied!"));
        // The copy lands on event 103.
        var copy = Placed("suite@example.com", 103)!.Order;
        // Guest count, menu and drink package carry over, but of the two basket lines only product
        // 3001 survives.
        Assert.Equal((103, 8, 1003, 2002), (copy.EventId, copy.GuestsAttending, copy.FoodMenuOptionId, copy.DrinkMenuOptionId));
        Assert.Equal(3001, Assert.Single(copy.Basket).ProductId);
    }

    [Fact]
    public async Task A_drawdown_payment_lowers_the_balance_and_is_refused_when_the_balance_is_short()
    {
        // The balance is set on the store's guest before sign-in, so the page reads 1,000.
        var guest = Guest("guest@example.com");
        guest.Account.CurrentBalance = 1000;
        await StartAs("guest@example.com", 101);
        // Collects every OrderCompleted message published on the broker while the subscription
        // lives.
        var completed = new List<OrderCompleted>();
        using var subscription = Services.GetRequiredService<IMessageBroker>().Subscribe<OrderCompleted>(completed.Add);
        var page = RenderPage();
        Choose(page, "Grazing Boards");
        Open(page, "Beverage Packages");
        Choose(page, "Soft Drinks Package");
        Click(page, "Pay Order");
        page.WaitForAssertion(() => Assert.Contains("£650.00", page.Find(".dialog").TextContent), Wait);
        Click(page, "Drawdown");
        page.WaitForAssertion(() => Assert.Contains("Your account balance is £1,000.00", page.Find(".dialog").TextContent), Wait);
        Click(page, "Pay");

        // Paying records an invoice with both packages, in this order.
        await EventuallyAsync(() => Assert.Equal(["Grazing Boards", "Soft Drinks Package"], Placed("guest@example.com", 101)?.Invoice.Items.Select(i => i.Name)));
        var placed = Placed("guest@example.com", 101)!;
        // 1,000 − 650 leaves 350.
        Assert.Equal(350, guest.Account.CurrentBalance);
        Assert.Null(placed.Order.FoodMenuOptionId);
        // The event's id joins event 101 and stash 201, and it carries the total and both lines.
        Assert.Equal(("101-201", 650m, 2), (completed.Single().Id, completed.Single().TotalValue, completed.Single().Items.Length));

        // The page shows the paid order; a new enhancement is paid on its own.
        Click(page, "Update Order");
        page.WaitForAssertion(() => Assert.Contains("Total Paid", page.Markup), Wait);
        Open(page, "Beverage Enhancements");
        page.WaitForAssertion(() => page.FindAll("div[id]").Last(d => d.TextContent.Contains("Bottle of Champagne")).QuerySelector("button")!.Click(), Wait);
        Click(page, "Pay Order");
        Click(page, "Drawdown");
        // The balance falls after the dialog checked it (the client keeps the guest it read for 5
        // seconds): the server refuses the payment.
        page.WaitForAssertion(() => Assert.Contains("Amount: £85.00", page.Find(".dialog").TextContent), Wait);
        // Dropped to 50, below the £85 due, after the dialog has already shown the amount.
        guest.Account.CurrentBalance = 50;
        Click(page, "Pay");

        page.WaitForAssertion(() => Assert.Contains("The account does not have sufficient funds to pay the order.", page.Markup), Wait);
        // The balance is untouched and the invoice still has its two items.
        Assert.Equal(50, guest.Account.CurrentBalance);
        Assert.Equal(2, placed.Invoice.Items.Count);
    }

    [Fact]
    public async Task The_drawdown_route_is_closed_when_the_balance_covers_the_order_but_not_its_service_charge()
    {
        Guest("guest@example.com").Account.CurrentBalance = 700;
        await StartAs("guest@example.com", 101);
        var page = RenderPage();
        Choose(page, "Grazing Boards");
        Open(page, "Beverage Packages");
        Choose(page, "Soft Drinks Package");
        // A 10 percent serving charge makes 650 + 65 = 715, above the 700 balance, although the
        // order alone stays within it.
        page.WaitForAssertion(() => page.Find("#ServingCharge").Click(), Wait);
        page.WaitForAssertion(() => page.FindAll("li[role=option]").First(o => o.TextContent.Trim().StartsWith("10")).Click(), Wait);
        Click(page, "Pay Order");

        page.WaitForAssertion(() => Assert.Contains("£715.00", page.Find(".dialog").TextContent), Wait);
        // The warning appears in the dialog at once, before any payment route is chosen.
        Assert.Contains("The account does not have sufficient funds", page.Find(".dialog").TextContent);
    }

    [Fact]
    public async Task A_card_payment_stays_unpaid_with_the_billing_default_and_is_paid_through_verify_only_when_the_test_approves_it()
    {
        await StartAs("ordercard@example.com", 101);
        var page = RenderPage();
        Choose(page, "Grazing Boards");
        Click(page, "Pay Order");
        // With the billing default the payment fails, leaving a pending payment and an empty
        // invoice.
        Click(page, "Online payment");

        page.WaitForAssertion(() => Assert.Contains("Payment failed.", page.Markup), Wait);
        var placed = Placed("ordercard@example.com", 101)!;
        Assert.NotNull(placed.AwaitingPayment);
        Assert.Empty(placed.Invoice.Items);

        // Approves is server state shared by all tests, so the finally block resets it even when
        // an assertion throws.
        Server.Store.Billing.Approves = true;
        try
        {
            Click(page, "Online payment");
            page.WaitForAssertion(() => Assert.Equal("Grazing Boards", Assert.Single(placed.Invoice.Items).Name), Wait);
            Assert.Null(placed.AwaitingPayment);
        }
        finally
        {
            Server.Store.Billing.Approves = false;
        }
    }

    [Fact]
    public async Task The_payment_result_pages_show_the_message_of_their_code_and_continue()
    {
        // Nothing is signed in; the result pages are rendered on their own.
        await StartAsync();
        // The layout loads the site the page links are made for.
        Services.GetRequiredService<IContentStore>().SetSite(Server.Store.Seed.Site);
        var navigation = Services.GetRequiredService<NavigationManager>();
        // The query carries the return path and the order code, and code 100 gives the accepted
        // message.
        navigation.NavigateTo("/payment/completed/100?returnUrl=%2Fprofile%2Finvoices&orderCode=INV-1001");
        var completed = Render<PaymentCompletedPage>(p => p.Add(x => x.Code, "100"));
        Assert.Contains("Your payment has been accepted and is being processed", completed.Markup);
        Assert.Contains("INV-1001", completed.Markup);
        completed.FindAll("button").Single(b => b.TextContent.Trim() == "Continue").Click();
        completed.WaitForAssertion(() => Assert.EndsWith("/profile/invoices", navigation.Uri), Wait);

        // With a return path of /nowhere, Continue leads back to the base URI.
        navigation.NavigateTo("/payment/cancelled/2?returnUrl=%2Fnowhere");
        var cancelled = Render<PaymentCancelPage>(p => p.Add(x => x.Code, "2"));
        Assert.Contains("PAYMENT UNSUCCESSFUL", cancelled.Markup);
        Assert.Contains("Your payment was rejected!", cancelled.Markup);
        cancelled.FindAll("button").Single(b => b.TextContent.Trim() == "Continue").Click();
        cancelled.WaitForAssertion(() => Assert.Equal(navigation.BaseUri, navigation.Uri), Wait);
    }

    /// <summary>
    /// Every deadline lies ahead: go-live in two days, last order in three, kick-off in four.
    /// </summary>
    private static EventDto OpenEvent() => new()
    {
        Id = 1, GoLiveDate = DateTime.Now.AddDays(2), LastOrderDate = DateTime.Now.AddDays(3), KickOffEventStart = DateTime.Now.AddDays(4),
    };

    private static readonly PackageDto ThreeCourses = new() { Id = 1001, Name = "Menu", Type = SuitePackageTypeEnum.Food, Price = 65, VatIncluded = true };

    /// <summary>
    /// Priced at 55 alone and at 49 alongside package 1001; it holds stock unit 3103 with no
    /// quantity and 9001 with a quantity of 6.
    /// </summary>
    private static readonly PackageDto Drinks = new()
    {
        Id = 2001, Name = "Drinks", Type = SuitePackageTypeEnum.Drink, Price = 55, VatIncluded = true,
        Prices = [new() { Price = 55 }, new() { PackageId = 1001, Price = 49 }],
        Items = [new() { StockUnitId = 3103 }, new() { StockUnitId = 9001, Quantity = 6 }],
    };

    /// <summary>
    /// Initialises the PreorderStore from the container with ten guests (at most twelve), one menu,
    /// one drink package and a 10% service charge; the location type and the event can be varied.
    /// </summary>
    private async Task<PreorderStore> Store(StashTypeEnum type = StashTypeEnum.Suite, EventDto? ev = null)
    {
        var store = Services.GetRequiredService<PreorderStore>();
        await store.InitAsync(new GuestMenuDto
        {
            Event = ev ?? OpenEvent(), Stash = new StashDto { Id = 201, Type = type }, Type = type, GuestsAttending = 10, MaxGuestsAttending = 12,
            FoodMenuOptions = [ThreeCourses], DrinkMenuOptions = [Drinks], ServiceChargePercent = 0.1m,
        });
        return store;
    }

    [Fact]
    public async Task A_line_is_priced_with_its_modifiers_and_bespoke_dishes_with_vat_and_the_service_charge_leaves_out_retail()
    {
        await StartAsync();
        var store = await Store();
        // Two bespoke menus: dish 11 (18, VAT 3) and the unpriced dish 3 are selected, dish 12 is
        // not.
        var bespoke = new BasketItemModel(new PackageDto
        {
            Id = 1002, Type = SuitePackageTypeEnum.Food, Price = 95, VatPrice = 19, IsBespokeMenu = true,
            MenuCourses = [new() { Id = 1, Items = [new() { Id = 11, MenuCourseId = 1, Price = 18, VatPrice = 3, IsSelected = true }, new() { Id = 12, MenuCourseId = 1, Price = 14, VatPrice = 2 }, new() { Id = 3, MenuCourseId = 1, IsSelected = true }] }],
        }, 2);
        // Three pies at 6, with the 1.50 modifier selected and the 2.50 one not.
        var pie = new BasketItemModel(new EnhancementDto
        {
            Id = 3002, Type = SuitePackageTypeEnum.FoodEnhancement, Price = 6, VatIncluded = true,
            ModifierGroups = [new() { Id = 2, Modifiers = [new() { Id = 5, GroupId = 2, Price = 1.5m, Selected = true }, new() { Id = 4, GroupId = 2, Price = 2.5m }] }],
        }, 3);
        var scarf = new BasketItemModel(new PackageDto { Id = 3201, Type = SuitePackageTypeEnum.Retail, Price = 15, VatIncluded = true }, 1);
        store.AddItem(bespoke);
        store.AddItem(pie);
        store.AddItem(scarf);

        // The bespoke menu costs its chosen priced dishes, not its own price.
        Assert.Equal((18m, 36m), (bespoke.RealPrice, bespoke.TotalPrice));
        // The final price adds the menu's VAT of 19 and the dish's VAT of 3 to 18, giving 2 × 40 =
        // 80.
        Assert.Equal(2 * (18m + 19 + 3), bespoke.TotalFinalPrice);
        // 6 + 1.50 = 7.50 each, 22.50 for three.
        Assert.Equal((7.5m, 22.5m), (pie.RealPrice, pie.TotalPrice));
        // 36 + 22.50 + 15 = 73.50.
        Assert.Equal(36m + 22.5m + 15, store.BasketPrice.Value);
        // Leaves out the retail scarf: 58.50 × 0.1 = 5.85.
        Assert.Equal((36m + 22.5m) * 0.1m, store.TotalServiceChargeValue);
        // Based on final prices: (80 + 22.50) × 0.1 = 10.25.
        Assert.Equal((2 * 40m + 22.5m) * 0.1m, store.TotalFinalServiceChargeValue);
    }

    [Fact]
    public async Task The_basket_merges_plain_lines_keeps_quantities_in_bounds_reprices_drinks_and_follows_the_deadlines()
    {
        await StartAsync();
        var store = await Store();
        var cheese = new EnhancementDto { Id = 3001, Type = SuitePackageTypeEnum.FoodEnhancement, Price = 30, Min = 2, Max = 3 };
        // The first add puts in 2; the second merges into the same line and is held at Max 3; the
        // third is refused.
        store.AddItem(new BasketItemModel(cheese, cheese.Min));
        Assert.True(store.AddItem(new BasketItemModel(cheese, cheese.Min)));
        Assert.False(store.AddItem(new BasketItemModel(cheese, cheese.Min)));
        var line = Assert.Single(store.Basket);
        Assert.Equal(3, line.Quantity);
        // Two decreases from 3 remove the line altogether.
        store.DecreaseQuantity(line);
        store.DecreaseQuantity(line);
        Assert.Empty(store.Basket);

        // The drink package takes its price for the chosen menu; a drink it holds without limit is free.
        var drinks = new BasketItemModel(Drinks, 10);
        store.AddItem(drinks);
        store.SelectDrinkPackage(Drinks);
        var prosecco = new BasketItemModel(new EnhancementDto { Id = 3103, Type = SuitePackageTypeEnum.BeverageEnhancement, Price = 35, Prices = [new() { Price = 35 }] }, 1);
        var wine = new BasketItemModel(new EnhancementDto { Id = 9001, Type = SuitePackageTypeEnum.BeverageEnhancement, Price = 20, Prices = [new() { Price = 20 }] }, 1);
        store.AddItem(prosecco);
        store.AddItem(wine);
        store.SelectFoodPackage(ThreeCourses);
        // With ThreeCourses chosen the drinks cost 49, prosecco (3103, no quantity) costs 0, and
        // wine (9001, quantity 6) keeps its 20.
        Assert.Equal((49m, 0m, 20m), (drinks.Price, prosecco.Price, wine.Price));
        store.SelectFoodPackage(null);
        // Clearing the menu brings back the base price of 55.
        Assert.Equal(55m, drinks.Price);

        // At most 200 lines.
        store.ClearBasket();
        for (var i = 0; i < 200; i++)
        {
            // Each id is distinct, so no line merges and each one counts toward the limit.
            Assert.True(store.AddItem(new BasketItemModel(new PackageDto { Id = 5000 + i, Type = SuitePackageTypeEnum.FoodEnhancement }, 1)));
        }
        Assert.False(store.AddItem(new BasketItemModel(new PackageDto { Id = 6000, Type = SuitePackageTypeEnum.FoodEnhancement }, 1)));
        Assert.Equal(200, store.Basket.Count);

        // Food closes at the go-live date, except at competition locations, where it closes with drinks.
        var ev = OpenEvent();
        // Go-live one hour ago.
        ev.GoLiveDate = DateTime.Now.AddHours(-1);
        Assert.True((await Store(StashTypeEnum.Suite, ev)).FoodOrderExpired);
        // At a competition location food stays open, because drinks are still open.
        var competition = await Store(StashTypeEnum.Competition, ev);
        Assert.False(competition.FoodOrderExpired);
        Assert.False(competition.DrinkOrderExpired);
    }
}
