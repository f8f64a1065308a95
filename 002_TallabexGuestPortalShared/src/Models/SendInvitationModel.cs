/*
 * Carries a guest invitation's name, email and status, with a FluentValidation validator requiring
 * a name and a well-formed email within the ordering domain's length limits.
 */
using FluentValidation;
using Tallabex.Ordering.Guests;
using Tallabex.Validators;

namespace Tallabex.GuestPortal.Shared.Models;

public class SendInvitationModel
{
    public int? Id { get; set; }
    public Guid? Guid { get; set; }

    public string FullName { get; set; }
    public string Email { get; set; }

    public GuestInvitationStatusTypeEnum Status { get; set; }
}

public class SendInvitationModelValidator : BaseValidator<SendInvitationModel>
{
    public SendInvitationModelValidator()
    {
        // NotEmpty already rejects null, empty and whitespace names, so this rule's Length check
        // limits the name through its maximum.
        RuleFor(c => c.FullName)
            .NotEmpty()
            .WithMessage("Full name is required.")
            .Length(minimumLength: 1, maximumLength: Tallabex.Ordering.Shared.OrderingDomainSharedConstants.MaxApplicationUsernameLength)
            .WithMessage($"Full name must be less than {Tallabex.Ordering.Shared.OrderingDomainSharedConstants.MaxApplicationUsernameLength} characters.");

        // The length limit has no custom message, so FluentValidation's default text is shown for
        // it.
        RuleFor(c => c.Email)
            .NotEmpty()
            .WithMessage("E-mail address is required.")
            .EmailAddress()
            .WithMessage("Please enter a valid e-mail address.")
            .MaximumLength(Tallabex.Ordering.Shared.OrderingDomainSharedConstants.MaxEmailAddressLength);
    }
}
