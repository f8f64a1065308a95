/*
 * Validates the first-login password form. Password must pass the shared NewPassword strength
 * rules, and RePassword must be filled in and equal Password.
 */
using FluentValidation;
using Tallabex.GuestPortal.TermsAndConditions.Dtos;
using Tallabex.GuestPortal.Users.Validators;

namespace Tallabex.GuestPortal.TermsAndConditions;

public class SetPasswordDtoValidator : AbstractValidator<SetPasswordDto>
{
    public SetPasswordDtoValidator()
    {
        RuleFor(x => x.Password).NewPassword();

        RuleFor(x => x.RePassword)
            .NotEmpty()
            .WithMessage("Please confirm the password.")
            .Equal(x => x.Password)
            .WithMessage("The passwords do not match.");
    }
}
