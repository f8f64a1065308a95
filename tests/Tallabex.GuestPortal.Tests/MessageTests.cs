/*
 * Drives the guest portal's messaging and My Events screens through bUnit against the test server,
 * whose seeded store the tests read directly. Each inbox test signs in, starts the context,
 * navigates, connects the hub, and renders the header envelope, the messages page and the dialog
 * host in one fragment, so a click in one part shows up in the others. UI steps go through the
 * rendered markup. Outcomes are checked on the server's message list through EventuallyAsync,
 * because the server's changes land asynchronously. Threads are found by the text of their
 * subject.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using AngleSharp.Dom;
using Bunit.Rendering;
using Microsoft.AspNetCore.Components;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.GuestPortal.Messages.Dtos;
using Tallabex.GuestPortal.Server.Endpoints;
using Tallabex.GuestPortal.Shared.Hubs;
using Tallabex.GuestPortal.Shared.Pages.Profile;
using Tallabex.GuestPortal.Shared.Pages.Profile.Messages;
using Tallabex.GuestPortal.Shared.Stores;

namespace Tallabex.GuestPortal.Tests;

/// <summary>The guest's messages with the header's unread count, and My Events narrowed through the event filter dialog and the app store.</summary>
public class MessageTests() : PortalContext()
{
    /// <summary>
    /// Read on each access, so assertions see the server store's messages as they stand at the
    /// moment of the check.
    /// </summary>
    private List<StoredMessage> Messages => Server.Store.Seed.Messages;

    /// <summary>The header's envelope, the messages page and the dialogs, with the hub connected as the layout connects it.</summary>
    private async Task<IRenderedComponent<ContainerFragment>> RenderInboxAsync()
    {
        SignIn("guest@example.com");
        await StartAsync();
        // The URI is set before rendering so that the messages page finds the route it is shown
        // under.
        Services.GetRequiredService<NavigationManager>().NavigateTo("/profile/messages");
        // Connecting must succeed, since without the hub the reloads that the tests wait for would
        // never arrive.
        Assert.True(await Services.GetRequiredService<MainHub>().ConnectWithRetryAsync(default));
        // The envelope, the page and DialogProvider share one render tree, so the badge, the
        // threads and the confirmation and new-message dialogs are all searchable through the same
        // fragment.
        var page = Render(b =>
        {
            b.OpenComponent<MessageIcon>(0);
            b.CloseComponent();
            b.OpenComponent<MessagesPage>(1);
            b.CloseComponent();
            b.OpenComponent<DialogProvider>(2);
            b.CloseComponent();
        });
        // Waiting for a seeded subject means the inbox has loaded before any test reads it or
        // clicks it.
        page.WaitForAssertion(() => Assert.Contains("Welcome to Executive Box 12", page.Markup), Wait);
        return page;
    }

    /// <summary>
    /// Single throws when no thread or several threads match, so each subject used must be unique
    /// on the page.
    /// </summary>
    private static IElement Thread(IRenderedComponent<ContainerFragment> page, string subject)
        => page.FindAll(".accordion").Single(t => t.QuerySelector(".accordion-header")!.TextContent.Contains(subject));

    /// <summary>
    /// Opens a thread once it is closed: every change makes the server send InboxChanged, and the
    /// page closes its threads when it reloads them.
    /// </summary>
    private static Task OpenAsync(IRenderedComponent<ContainerFragment> page, string subject)
    {
        // Clicking a thread that is already open would close it, so the click waits for
        // aria-expanded to read false; InvokeAsync runs it on the renderer's dispatcher and awaits
        // the handler.
        page.WaitForAssertion(() => Assert.Equal("false", Thread(page, subject).QuerySelector(".accordion-header")!.GetAttribute("aria-expanded")), Wait);
        return page.InvokeAsync(() => Thread(page, subject).QuerySelector(".accordion-header")!.Click());
    }

    /// <summary>
    /// Null when no element carries the label, so a count comparison then fails instead of
    /// throwing.
    /// </summary>
    private static string? UnreadBadge(IRenderedComponent<ContainerFragment> page)
        => page.FindAll("[aria-label='Unread messages']").SingleOrDefault()?.TextContent;

    [Fact]
    public async Task Reading_a_thread_lowers_the_unread_count_in_the_header()
    {
        var page = await RenderInboxAsync();
        // The expected badge is the number of seeded messages flagged new, counted before anything
        // is read.
        var unread = Messages.Count(m => m.IsNew);
        page.WaitForAssertion(() => Assert.Equal(unread.ToString(), UnreadBadge(page)), Wait);

        // Expanding the welcome thread marks its new messages read; messages 1 and 6 both belong
        // to it, so the badge should drop by two, for example from 5 to 3.
        Thread(page, "Welcome to Executive Box 12").QuerySelector(".expander-header")!.Click();

        await EventuallyAsync(() => Assert.False(Messages.Single(m => m.Id == 1).IsNew));
        // Checked without waiting, because message 6 is expected to change together with message
        // 1.
        Assert.False(Messages.Single(m => m.Id == 6).IsNew);
        page.WaitForAssertion(() => Assert.Equal((unread - 2).ToString(), UnreadBadge(page)), Wait);
        // The thread's own count of new messages is gone.
        page.WaitForAssertion(() => Assert.Null(Thread(page, "Welcome to Executive Box 12").QuerySelector(".bg-error")), Wait);
    }

    [Fact]
    public async Task The_guest_replies_to_edits_and_deletes_a_thread_and_another_clients_change_reloads_the_page()
    {
        var page = await RenderInboxAsync();
        const string cake = "Birthday cake";
        // The thread is opened to reach its reply form.
        await OpenAsync(page, cake);

        // The form is queried again on each use, because a render can replace the element.
        IElement Reply() => Thread(page, cake).QuerySelector("form")!;
        Reply().QuerySelector("input[aria-label='Subject']")!.Change("Candles");
        Reply().QuerySelector("textarea")!.Input("Thirty candles, please.");
        Reply().Submit();
        // The reply is stored as a child of message 4 with the subject and body that were entered.
        await EventuallyAsync(() => Assert.Contains(Messages, m => m is { ParentMessageId: 4, Subject: "Candles", Body: "Thirty candles, please." }));

        // Sending reloads the page and closes the thread, so it is opened again before the edit.
        await OpenAsync(page, cake);
        Assert.Contains("Thirty candles, please.", Thread(page, cake).TextContent);
        // The secondary icon button puts the root message into editing; after the text changes,
        // the plain icon button saves it.
        await page.InvokeAsync(() => Thread(page, cake).QuerySelector(".btn-icon-surface-secondary")!.Click());
        Thread(page, cake).QuerySelector("textarea")!.Input("Could a birthday cake with sparklers be served at half time?");
        await page.InvokeAsync(() => Thread(page, cake).QuerySelector("button.btn-icon")!.Click());
        await EventuallyAsync(() => Assert.Equal("Could a birthday cake with sparklers be served at half time?", Messages.Single(m => m.Id == 4).Body));

        await OpenAsync(page, cake);
        // The error-styled button asks for confirmation, and Yes is clicked once the dialog has
        // rendered.
        await page.InvokeAsync(() => Thread(page, cake).QuerySelector(".btn-icon-error")!.Click());
        page.WaitForAssertion(() => page.FindAll("button").Single(b => b.TextContent.Trim() == "Yes").Click(), Wait);
        // Deleting the root removes message 4 together with every reply to it, and the subject
        // disappears from the page.
        await EventuallyAsync(() => Assert.DoesNotContain(Messages, m => m.Id == 4 || m.ParentMessageId == 4));
        page.WaitForAssertion(() => Assert.DoesNotContain(cake, page.Markup), Wait);

        // Another of the guest's clients sends a message: the hub's InboxChanged reloads the page.
        using var other = new HttpClient { BaseAddress = new Uri(Server.BaseAddress) };
        // The token is issued for guest 1, the same guest the new-message test expects as sender,
        // so this client acts as a second client of the signed-in account.
        other.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Server.Store.IssueToken(Server.Store.Seed.Guests.Single(g => g.Id == 1)));
        (await other.PostAsJsonAsync("api/message/send-message", new UpdateMessageDto { Subject = "Sent from my phone", Body = "See you on Saturday." })).EnsureSuccessStatusCode();
        // Nothing on the page is touched, so the message can only appear through the reload that
        // the hub triggers.
        page.WaitForAssertion(() => Assert.Contains("Sent from my phone", page.Markup), Wait);
    }

    [Fact]
    public async Task Deleting_is_refused_once_the_venue_replied()
    {
        var page = await RenderInboxAsync();
        await OpenAsync(page, "Parking for Northbridge");

        // The page only offers it for the guest's reply the venue answered afterwards; the server refuses it.
        Assert.True(Thread(page, "Parking for Northbridge").QuerySelector(".btn-icon-error")!.HasAttribute("disabled"));
        // Index 1 picks the second delete button in the thread, which is enabled unlike the first.
        Thread(page, "Parking for Northbridge").QuerySelectorAll(".btn-icon-error")[1].Click();
        page.WaitForAssertion(() => page.FindAll("button").Single(b => b.TextContent.Trim() == "Yes").Click(), Wait);

        // The server's refusal reaches the page as this text, and message 5 stays in the store.
        page.WaitForAssertion(() => Assert.Contains("The message cannot be deleted once the venue has replied.", page.Markup), Wait);
        Assert.Contains(Messages, m => m.Id == 5);
    }

    [Fact]
    public async Task A_new_message_is_sent_through_the_send_message_dialog()
    {
        var page = await RenderInboxAsync();
        // The empty form is submitted first to bring up the subject validation message.
        page.FindAll("button").Single(b => b.TextContent.Trim() == "New Message").Click();
        page.WaitForAssertion(() => Assert.Contains("Enter message", page.Markup), Wait);
        var dialog = page.Find("[role=dialog] form");
        dialog.Submit();
        page.WaitForAssertion(() => Assert.Contains("Subject is required.", page.Markup), Wait);

        // Choosing event 101 loads that event's locations, so the lounge must appear before the
        // second select is set to 202.
        page.FindAll("[role=dialog] select")[0].Change("101");
        page.WaitForAssertion(() => Assert.Contains("Riverside Lounge", page.Find("[role=dialog]").InnerHtml), Wait);
        page.FindAll("[role=dialog] select")[1].Change("202");
        page.Find("[role=dialog] input[aria-label='Subject']").Change("Dress code");
        page.Find("[role=dialog] textarea").Change("Is there a dress code in the lounge?");
        page.Find("[role=dialog] form").Submit();

        // The new message is a root with no parent, tied to the chosen event and location and sent
        // by guest 1.
        await EventuallyAsync(() => Assert.Contains(Messages, m => m is { ParentMessageId: null, Subject: "Dress code", EventId: 101, StashId: 202, SenderId: 1 }));
        page.WaitForAssertion(() => Assert.Contains("Your message was sent successfully.", page.Markup), Wait);
        // The new thread's header joins the event and the location with a dash.
        page.WaitForAssertion(() => Assert.Contains("Tallabex FC v Riverside United - Riverside Lounge", page.Markup), Wait);
    }

    [Fact]
    public async Task My_events_show_the_events_that_match_the_filter_chosen_in_the_filter_dialog()
    {
        SignIn("guest@example.com");
        await StartAsync();
        var page = RenderInLayout(Page<MyEventsPage>());
        // The first cell of each table row, read fresh on every call.
        List<string> Events() => page.FindAll("tbody tr").Select(r => r.QuerySelector("td")!.TextContent).ToList();
        // StartsWith lets "Filter" still match once the label gains a count, such as "Filter (2)".
        IElement Button(string text) => page.FindAll("button").Single(b => b.TextContent.Trim().StartsWith(text));
        // Opens the dialog, presses the given choices in order, and applies them.
        void Filter(params string[] choices)
        {
            Button("Filter").Click();
            page.WaitForAssertion(() => Assert.Contains("Type of event", page.Find("[role=dialog]").TextContent), Wait);
            foreach (var choice in choices)
            {
                Button(choice).Click();
                // Chosen, the button is no longer an unchosen (quaternary) one.
                page.WaitForAssertion(() => Assert.DoesNotContain("btn-quaternary", Button(choice).ClassName), Wait);
            }
            Button("Apply").Click();
        }
        // Without a filter four events are listed, and the last one links to the summer concert's
        // executive box invitation.
        page.WaitForAssertion(() => Assert.Equal(4, Events().Count), Wait);
        Assert.Equal("profile/my-events/guest-invitations/summer-concert/executive-box/201", page.FindAll("tbody tr a")[^1].GetAttribute("href"));

        Filter("Matches", "League");
        page.WaitForAssertion(() => Assert.Equal(["Tallabex FC v Northbridge Athletic", "Tallabex FC v Riverside United"], Events()), Wait);
        // Two chosen filters put a count of 2 on the button.
        Assert.Equal("Filter (2)", Button("Filter").TextContent);

        // Opened again on the store's filters: a type of event without sport drops the competition.
        Filter("Concerts");
        page.WaitForAssertion(() => Assert.Equal(["Summer Concert"], Events()), Wait);
        // Clearing brings back all four events and brings the app store's filter count to zero.
        Filter("Clear all");
        page.WaitForAssertion(() => Assert.Equal(4, Events().Count), Wait);
        Assert.Equal(0, Services.GetRequiredService<IAppStore>().FilterCount());
    }
}
