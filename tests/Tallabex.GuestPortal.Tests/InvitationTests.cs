using AngleSharp.Dom;
using Bunit.Rendering;
using Microsoft.AspNetCore.Components;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.GuestPortal.Shared.Pages;
using Tallabex.GuestPortal.Shared.Pages.Profile;
using Tallabex.GuestPortal.Server.Endpoints;
using Tallabex.Ordering.Guests;

namespace Tallabex.GuestPortal.Tests;

/// <summary>The guest invitations page, sending tickets, and the invited guest's answer by the public link.</summary>
public class InvitationTests() : PortalContext()
{
    /// <summary>
    /// This is the live list the server works on, so every change shows here without a request.
    /// </summary>
    private List<GuestInvitation> Invitations => Server.Store.Seed.Invitations.Invitations;

    private GuestInvitation Invitation(string email) => Invitations.Single(i => i.Email == email);

    /// <summary>The page as the router shows it, with the dialogs the application places beside it.</summary>
    private IRenderedComponent<ContainerFragment> RenderPage(string eventSlug, string packageSlug)
    {
        // Navigates first, so the URI matches the slugs passed to the page as parameters.
        Services.GetRequiredService<NavigationManager>().NavigateTo($"/guest-invitations/{eventSlug}/{packageSlug}");
        var page = Render(b =>
        {
            b.OpenComponent<InvitationPage>(0);
            b.AddComponentParameter(1, nameof(InvitationPage.EventSlug), eventSlug);
            b.AddComponentParameter(2, nameof(InvitationPage.PackageSlug), packageSlug);
            b.CloseComponent();
            b.OpenComponent<DialogProvider>(3);
            b.CloseComponent();
        });
        // The second wait makes callers start from a filled grid, not from its empty-state text.
        page.WaitForAssertion(() => Assert.Contains("Available invitation for send", page.Markup), Wait);
        page.WaitForAssertion(() => Assert.DoesNotContain("No invitations have been found", page.Markup), Wait);
        return page;
    }

    /// <summary>The public page as the e-mailed link opens it.</summary>
    private IRenderedComponent<InvitationConfirmation> RenderLink(string link)
    {
        // The confirmation page gets no parameters, so it takes id and type from the query, and
        // the navigation has to happen before the render.
        Services.GetRequiredService<NavigationManager>().NavigateTo(link);
        return Render<InvitationConfirmation>();
    }

    /// <summary>
    /// Single throws unless exactly one row holds the e-mail. Inside WaitForAssertion, that also
    /// makes it a wait for the row to appear.
    /// </summary>
    private static IElement Row(IRenderedComponent<ContainerFragment> page, string email)
        => page.FindAll("tr").Single(r => r.TextContent.Contains(email));

    /// <summary>Finds and clicks in one go: the grid renders again when its data arrives.</summary>
    private static Task Click(IRenderedComponent<ContainerFragment> page, Func<IElement> find) => page.InvokeAsync(() => find().Click());

    private static void Send(IRenderedComponent<ContainerFragment> page, string name, string email)
    {
        // Input fires the fields' input events. The form itself is submitted directly, so a
        // disabled submit button does not stop the request.
        page.Find("input[aria-label='Full name']").Input(name);
        page.Find("input[placeholder='Email']").Input(email);
        page.Find("form").Submit();
    }

    [Fact]
    public async Task A_guest_invites_a_guest_to_their_box()
    {
        SignIn("guest@example.com");
        await StartAsync();
        var page = RenderPage("tallabex-v-riverside", "executive-box");
        page.WaitForAssertion(() => Assert.Contains("jamie.lee@example.com", page.Markup), Wait);
        Assert.Contains("Executive Box 12", page.Markup);
        Assert.Contains("Tallabex FC v Riverside United", page.Markup);

        Send(page, "Sam Green", "sam.green@example.com");

        page.WaitForAssertion(() => Assert.Contains("Guest invitation has been sent.", page.Markup), Wait);
        var sent = Invitation("sam.green@example.com");
        // The event 101 and stash 201 are the ones behind the riverside executive box, and a new
        // invitation starts as Pending.
        Assert.Equal(("Sam Green", 101, 201, GuestInvitationStatusTypeEnum.Pending), (sent.Name, sent.EventId, sent.StashId, sent.Status));
        page.WaitForAssertion(() => Row(page, "sam.green@example.com"), Wait);
    }

    [Fact]
    public async Task Sending_is_refused_when_already_invited_when_none_are_left_or_when_the_event_started()
    {
        SignIn("guest@example.com");
        await StartAsync();
        var count = Invitations.Count;

        var box = RenderPage("tallabex-v-riverside", "executive-box");
        // Four refusals follow in turn: a repeated e-mail caught on the page, the same e-mail in
        // other letter case caught by the server, a package with no invitations left, and an event
        // that has already begun.
        Send(box, "Jamie Lee", "jamie.lee@example.com");
        box.WaitForAssertion(() => Assert.Contains("An invitation has already been sent to this e-mail address.", box.Markup), Wait);
        // The page compares e-mails exactly; the server finds the same address written otherwise.
        Send(box, "Jamie Lee", "Jamie.Lee@Example.com");
        box.WaitForAssertion(() => Assert.Contains("This e-mail address has already been invited.", box.Markup), Wait);

        var lounge = RenderPage("tallabex-v-riverside", "lounge-pass");
        lounge.WaitForAssertion(() => Assert.Contains("Available invitation for send: 0", lounge.Markup), Wait);
        Assert.True(lounge.Find("button[type=submit]").HasAttribute("disabled"));
        // The form is submitted even though the button is disabled, so the limit message still
        // comes back.
        Send(lounge, "Sam Green", "sam.green@example.com");
        lounge.WaitForAssertion(() => Assert.Contains("You have reached the limit of allowed email invitations!", lounge.Markup), Wait);

        var started = RenderPage("tallabex-v-northbridge", "executive-box");
        Assert.True(started.Find("input[aria-label='Full name']").HasAttribute("disabled"));
        Send(started, "Sam Green", "sam.green@example.com");
        started.WaitForAssertion(() => Assert.Contains("The event has already started and you cannot send an invitation!", started.Markup), Wait);

        // No refused send may add an invitation.
        Assert.Equal(count, Invitations.Count);
    }

    [Fact]
    public async Task The_host_resends_an_invitation_and_changes_its_status()
    {
        SignIn("guest@example.com");
        await StartAsync();
        var sentOn = Invitation("pat.quinn@example.com").SentOn;
        var page = RenderPage("tallabex-v-riverside", "executive-box");
        page.WaitForAssertion(() => Row(page, "pat.quinn@example.com"), Wait);

        // The row's second button resends the invitation. The CONFIRM in the dialog must be
        // clicked before SentOn moves past its earlier value.
        await Click(page, () => Row(page, "pat.quinn@example.com").QuerySelectorAll("button")[1]);
        page.WaitForAssertion(() => page.FindAll("button").Single(b => b.TextContent.Trim() == "CONFIRM").Click(), Wait);
        await EventuallyAsync(() => Assert.True(Invitation("pat.quinn@example.com").SentOn > sentOn));

        // The last button puts the row into edit mode, the select picks the new status, and the
        // first icon link saves it.
        await Click(page, () => Row(page, "chris.park@example.com").QuerySelectorAll("button").Last());
        page.WaitForAssertion(() => Row(page, "chris.park@example.com").QuerySelector("select")!.Change("Confirmed"), Wait);
        await Click(page, () => Row(page, "chris.park@example.com").QuerySelectorAll("a.btn-icon").First());

        page.WaitForAssertion(() => Assert.Contains("Invitation status was changed!", page.Markup), Wait);
        Assert.Equal(GuestInvitationStatusTypeEnum.Confirmed, Invitation("chris.park@example.com").Status);

        // Saving a row unchanged keeps its own status.
        var status = Invitation("pat.quinn@example.com").Status;
        await Click(page, () => Row(page, "pat.quinn@example.com").QuerySelectorAll("button").Last());
        await Click(page, () => Row(page, "pat.quinn@example.com").QuerySelectorAll("a.btn-icon").First());
        // Splitting the markup on the message gives one more piece than there are occurrences. Two
        // occurrences means the unchanged save was answered like the first one.
        page.WaitForAssertion(() => Assert.Equal(2, page.Markup.Split("Invitation status was changed!").Length - 1), Wait);
        Assert.Equal(status, Invitation("pat.quinn@example.com").Status);
    }

    [Fact]
    public async Task Tickets_are_sent_to_a_confirmed_guest_and_the_guest_list_downloads()
    {
        SignIn("guest@example.com");
        await StartAsync();
        var page = RenderPage("tallabex-v-riverside", "executive-box");
        page.WaitForAssertion(() => Row(page, "jamie.lee@example.com"), Wait);
        // Tickets wait for the guest's confirmation.
        Assert.True(Row(page, "dana.fox@example.com").QuerySelector("button")!.HasAttribute("disabled"));

        await Click(page, () => Row(page, "jamie.lee@example.com").QuerySelector("button")!);
        page.WaitForAssertion(() => Assert.Contains("Select which tickets you want to send to", page.Markup), Wait);
        // Six seat cards are shown for the box.
        page.WaitForAssertion(() => Assert.Equal(6, page.FindAll("[role=dialog] .card").Count), Wait);
        // The seat already sent is chosen; another one is added.
        await Click(page, () => page.FindAll("[role=dialog] .card").Single(c => c.TextContent.Contains("Seat2")));
        // After sending, the stored list holds both seat numbers, 1 and 2.
        await Click(page, () => page.FindAll("[role=dialog] button").Single(b => b.TextContent.Trim() == "Send"));

        page.WaitForAssertion(() => Assert.Contains("Tickets sent successfully!", page.Markup), Wait);
        Assert.Equal([1, 2], Invitation("jamie.lee@example.com").TicketsSent!);

        await Click(page, () => page.FindAll("button").Single(b => b.TextContent.Contains("Download guest list")));
        page.WaitForAssertion(() => JSInterop.VerifyInvoke("download"), Wait);
        // The download is a JS call with a relative report URL that carries the event and stash
        // ids.
        Assert.Equal("api/reports/download-invitations?eventId=101&stashId=201", JSInterop.VerifyInvoke("download").Arguments[0]);
    }

    [Fact]
    public async Task The_invited_guest_accepts_by_the_link_and_gives_dietary_options()
    {
        await StartAsync();
        var guid = Invitation("morgan.blake@example.com").Guid.ToString();
        // The type query is the enum's number, here Accepted. The answer is then stored as
        // Confirmed.
        var page = RenderLink($"/confirm-invitation?id={guid}&type={(int)GuestInvitationStatusTypeEnum.Accepted}");

        page.WaitForAssertion(() => Assert.Contains("Your acceptance to attend this event has been sent.", page.Markup), Wait);
        await EventuallyAsync(() => Assert.Equal(GuestInvitationStatusTypeEnum.Confirmed, Invitation("morgan.blake@example.com").Status));
        page.FindAll(".cursor-pointer").Single(r => r.TextContent.Trim() == "Vegan").Click();
        page.FindAll(".cursor-pointer").Single(r => r.TextContent.Trim() == "Peanuts").Click();
        page.Find("textarea").Input("Trace amounts too");
        page.FindAll("button").Single(b => b.TextContent.Trim() == "Submit").Click();

        page.WaitForAssertion(() => Assert.Contains("Your dietary options have been successfully saved", page.Markup), Wait);
        // The comment belongs to Peanuts, and Vegan has none. The list is expected with Peanuts
        // before Vegan, which is not the order they were clicked in.
        Assert.Equal([("Peanuts", "Trace amounts too"), ("Vegan", null)],
            Invitation("morgan.blake@example.com").DietaryOptions.Select(o => (o.Name, o.Comment)).ToArray());
    }

    [Fact]
    public async Task The_invited_guest_declines_by_the_link_and_a_broken_link_is_reported()
    {
        await StartAsync();
        var guid = Invitation("pat.quinn@example.com").Guid.ToString();
        var page = RenderLink($"/confirm-invitation?id={guid}&type={(int)GuestInvitationStatusTypeEnum.Declined}");

        page.WaitForAssertion(() => Assert.Contains("Invitation is declined", page.Markup), Wait);
        await EventuallyAsync(() => Assert.Equal(GuestInvitationStatusTypeEnum.Declined, Invitation("pat.quinn@example.com").Status));
        // A declined answer shows no allergens section.
        Assert.DoesNotContain("Allergens", page.Markup);

        // An id that is not a GUID is reported as missing page parameters.
        var broken = RenderLink("/confirm-invitation?id=not-a-guid&type=1");
        broken.WaitForAssertion(() => Assert.Contains("Some of the page parameters are missing", broken.Markup), Wait);
    }
}
