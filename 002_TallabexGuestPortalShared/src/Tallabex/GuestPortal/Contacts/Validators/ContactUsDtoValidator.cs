/*
 * Validates the contact form. Names, e-mail, date of birth, country and type of enquiry are
 * required, and lengths are capped. The age must lie between the two bounds, both inclusive.
 * Acceptance of the terms sits in the Terms rule set, which FluentValidation runs only when that
 * rule set is requested. Validation with the default rules alone therefore accepts unticked terms.
 */
using FluentValidation;
using Tallabex.GuestPortal.Contacts.Dtos;
using Tallabex.GuestPortal.Extensions;
using Tallabex.Ordering.Shared;

namespace Tallabex.GuestPortal.Contacts.Validators;

public class ContactUsDtoValidator : AbstractValidator<ContactUsDto>
{
    public const int MinAge = 18;

    public const int MaxAge = 100;

    /// <summary>
    /// Applies to AdditionalInformation only. An empty or null value passes, because no NotEmpty
    /// rule is set on it.
    /// </summary>
    public const int MaxAdditionalInformationLength = 1000;

    /// <summary>The rule set run on submit when the page shows a terms checkbox.</summary>
    public const string TermsRuleSet = "Terms";

    public ContactUsDtoValidator()
    {
        RuleFor(x => x.FirstName)
            .NotEmpty()
            .WithMessage("First name is required.")
            .MaximumLength(OrderingDomainSharedConstants.MaxApplicationUsernameLength);

        RuleFor(x => x.Surname)
            .NotEmpty()
            .WithMessage("Last name is required.")
            .MaximumLength(OrderingDomainSharedConstants.MaxApplicationUsernameLength);

        RuleFor(x => x.Email)
            .NotEmpty()
            .WithMessage("E-mail address is required.")
            .EmailAddress()
            .WithMessage("Please enter a valid e-mail address.")
            .MaximumLength(OrderingDomainSharedConstants.MaxEmailAddressLength);

        // Presence and age are separate rules, so a missing date reports only the required
        // message.
        RuleFor(x => x.DateOfBirth)
            .NotNull()
            .WithMessage("Date of birth is required.");

        // The When guard keeps d!.Value from running on a null date. Age comes from AgeOn in whole
        // years. Someone whose 18th birthday is tomorrow is 17 and fails, and passes on the
        // birthday itself. A person aged 100 passes; one aged 101 fails.
        RuleFor(x => x.DateOfBirth)
            .Must(d => d!.Value.AgeOn(DateTime.Today) is >= MinAge and <= MaxAge)
            .When(x => x.DateOfBirth.HasValue)
            .WithMessage($"You must be between {MinAge} and {MaxAge} years old.");

        RuleFor(x => x.Country)
            .NotEmpty()
            .WithMessage("Country is required.");

        RuleFor(x => x.TypeOfEnquiry)
            .NotEmpty()
            .WithMessage("Type of enquiry is required.");

        RuleFor(x => x.AdditionalInformation)
            .MaximumLength(MaxAdditionalInformationLength)
            .WithMessage($"Please use at most {MaxAdditionalInformationLength} characters.");

        // Runs only when the caller asks for the Terms rule set.
        RuleSet(TermsRuleSet, () =>
        {
            RuleFor(x => x.AcceptTerms)
                .Equal(true)
                .WithMessage("You need to agree to the terms and conditions to proceed.");
        });
    }
}
