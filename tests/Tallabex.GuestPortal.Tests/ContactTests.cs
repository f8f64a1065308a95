/*
 * Submits the contact page three times in one test: empty, then filled in with the terms unticked,
 * then complete. After each submit it checks the enquiries that Server.Store records. Nothing may
 * be stored until the last submit. After that, the form is cleared, and the one stored enquiry
 * carries the typed values, the country's ISO code in place of its name, and an enquiry type the
 * test never chose.
 */
using Tallabex.GuestPortal.Shared.Pages;

namespace Tallabex.GuestPortal.Tests;

/// <summary>The contact form, against the stand-in server.</summary>
public class ContactTests() : PortalContext()
{
    [Fact]
    public async Task The_form_refuses_empty_fields_and_unticked_terms_and_sends_a_valid_enquiry_to_the_server()
    {
        await StartAsync();
        var page = Render<ContactsPage>();
        page.WaitForAssertion(() => Assert.Contains("Jordan Ellis", page.Markup), TimeSpan.FromSeconds(10));

        await page.InvokeAsync(() => page.Find("form").Submit());
        page.WaitForAssertion(() => Assert.Contains("First name is required.", page.Markup));
        Assert.Contains("Date of birth is required.", page.Markup);
        // An invalid submit calls gotoErrorInput in JS.
        JSInterop.VerifyInvoke("gotoErrorInput");

        await page.InvokeAsync(() => page.Find("#FirstName").Change("Robin"));
        await page.InvokeAsync(() => page.Find("#Surname").Change("Hughes"));
        await page.InvokeAsync(() => page.Find("#Email").Change("robin@example.com"));
        // A date thirty years back, in the yyyy-MM-dd form the date input takes, is accepted for
        // the date of birth.
        await page.InvokeAsync(() => page.Find("#DateOfBirth").Change(DateTime.Today.AddYears(-30).ToString("yyyy-MM-dd")));
        await page.InvokeAsync(() => page.Find("#Country").Click());
        // The country is chosen from the opened list by its shown name, and the enquiry stores it
        // as IE.
        await page.InvokeAsync(() => page.FindAll("li[role=option]").Single(li => li.TextContent == "Ireland").Click());
        await page.InvokeAsync(() => page.Find("#AdditionalInformation").Input("A box for ten on the opening day."));
        await page.InvokeAsync(() => page.Find("form").Submit());
        page.WaitForAssertion(() => Assert.Contains("You need to agree to the terms and conditions to proceed.", page.Markup));
        // The unticked terms box alone stops the send, so the server has no enquiry yet.
        Assert.Empty(Server.Store.Seed.Contact.Enquiries);

        await page.InvokeAsync(() => page.Find("#AcceptTerms").Change(true));
        await page.InvokeAsync(() => page.Find("form").Submit());

        page.WaitForAssertion(() =>
        {
            Assert.Contains("Contact us form was sent successfully.", page.Markup);
            Assert.Equal(string.Empty, page.Find("#FirstName").GetAttribute("value") ?? string.Empty);
        }, TimeSpan.FromSeconds(10));
        var enquiry = Assert.Single(Server.Store.Seed.Contact.Enquiries);
        Assert.Equal(("Robin", "IE", "Matchday hospitality", true), (enquiry.FirstName, enquiry.Country, enquiry.TypeOfEnquiry, enquiry.AcceptTerms));
        Assert.Equal("A box for ten on the opening day.", enquiry.AdditionalInformation);
    }
}
