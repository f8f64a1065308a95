// Stand-in for the portal's back end: the contact page's CMS content and the contact form's
// enquiries, validated and kept.
using Tallabex.Cms.Pages;
using Tallabex.GuestPortal.Contacts.Dtos;
using Tallabex.GuestPortal.Contacts.Validators;

namespace Tallabex.GuestPortal.Server.Endpoints;

public class ContactSeed
{
    /// <summary>The contact page the CMS answers for "contacts": form texts, enquiry types, team.</summary>
    public ContactsPageDto Page { get; set; } = new();
    /// <summary>The enquiries sent through the contact form.</summary>
    public List<ContactUsDto> Enquiries { get; set; } = new();
}

public static class ContactEndpoints
{
    public static void MapContactEndpoints(this WebApplication app)
    {
        app.MapPost("/api/contacts/contact-us", (ContactUsDto enquiry, PortalStore store) =>
        {
            if (AuthEndpoints.Invalid(new ContactUsDtoValidator(), enquiry) is { } invalid)
            {
                return invalid;
            }
            lock (store.Gate)
            {
                store.Seed.Contact.Enquiries.Add(enquiry);
            }
            return Results.Ok(new OperationResult<bool> { Data = true });
        });
    }
}
