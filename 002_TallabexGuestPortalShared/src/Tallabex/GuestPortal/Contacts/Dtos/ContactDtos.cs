using Tallabex.Ordering;

namespace Tallabex.GuestPortal.Contacts.Dtos;

public class ContactUsDto
{
    public string? FirstName { get; set; }

    public string? Surname { get; set; }

    public string? Email { get; set; }

    public DateTime? DateOfBirth { get; set; }

    /// <summary>ISO code of the chosen country.</summary>
    public string? Country { get; set; }

    public string? TypeOfEnquiry { get; set; }

    public string? AdditionalInformation { get; set; }

    public bool AcceptOffers { get; set; }

    public bool AcceptTerms { get; set; }
}

/// <summary>The countries offered by the contact form, bound from the "Countries" configuration section.</summary>
public class CountriesDto
{
    public List<CountryDto> Countries { get; set; } = new();
}
