using FluentValidation;
using Tallabex.GuestPortal.TermsAndConditions.Dtos;

namespace Tallabex.GuestPortal.TermsAndConditions;

public class SetPasswordDtoValidator : AbstractValidator<SetPasswordDto>
{
    public const int MinLength = 8;

    public SetPasswordDtoValidator()
    {
        RuleFor(x => x.Password)
            .NotEmpty()
            .WithMessage("Password is required.")
            .MinimumLength(MinLength)
            .WithMessage($"Password must be at least {MinLength} characters long.")
            .Matches("[A-Z]")
            .WithMessage("Password must contain an upper-case letter.")
            .Matches("[a-z]")
            .WithMessage("Password must contain a lower-case letter.")
            .Matches("[0-9]")
            .WithMessage("Password must contain a digit.");

        RuleFor(x => x.RePassword)
            .NotEmpty()
            .WithMessage("Please confirm the password.")
            .Equal(x => x.Password)
            .WithMessage("The passwords do not match.");
    }
}
