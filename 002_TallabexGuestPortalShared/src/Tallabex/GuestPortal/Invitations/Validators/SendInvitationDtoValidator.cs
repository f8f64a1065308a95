/*
 * Before an invitation is sent, checks that a full name within the username length cap and a valid
 * e-mail within the e-mail length cap are present.
 */
using FluentValidation;
using Tallabex.GuestPortal.Invitations.Dtos;
using Tallabex.Ordering.Shared;

namespace Tallabex.GuestPortal.Invitations.Validators;

public class SendInvitationDtoValidator : AbstractValidator<SendInvitationDto>
{
    public SendInvitationDtoValidator()
    {
        RuleFor(c => c.FullName)
            .NotEmpty()
            .WithMessage("Full name is required.")
            .MaximumLength(OrderingDomainSharedConstants.MaxApplicationUsernameLength)
            .WithMessage($"Full name must be less than {OrderingDomainSharedConstants.MaxApplicationUsernameLength} characters.");

        // Id, Guid, event, location and status are not checked.
        RuleFor(c => c.Email)
            .NotEmpty()
            .WithMessage("E-mail address is required.")
            .EmailAddress()
            .WithMessage("Please enter a valid e-mail address.")
            .MaximumLength(OrderingDomainSharedConstants.MaxEmailAddressLength);
    }
}
