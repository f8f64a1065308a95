/*
 * FluentValidation rules for the sign-in, password-reset, password-change and profile forms. The
 * three forms that set a password all use the NewPassword extension of PasswordRules, so changing
 * that chain changes all of them at once. The profile validator passes the mobile number and the
 * chosen dial code to PhoneValidator, and checks the birthday with its own calendar test.
 */
using FluentValidation;
using Tallabex.GuestPortal.Users.Dtos;
using Tallabex.GuestPortal.Validators;
using Tallabex.Ordering.Shared;

namespace Tallabex.GuestPortal.Users.Validators;

public class LoginDtoValidator : AbstractValidator<LoginDto>
{
    public LoginDtoValidator()
    {
        // The message depends on whether a plain user name is allowed.
        RuleFor(x => x.UserName)
            .NotEmpty()
            .WithMessage(x => x.IgnoreEmailValidation ? "Username or e-mail is required." : "E-mail address is required.");

        // Runs only when the name must be an e-mail and is not empty, so an empty name gets just
        // the "required" message and not a format error as well.
        RuleFor(x => x.UserName)
            .EmailAddress()
            .WithMessage("Please enter a valid e-mail address.")
            .MaximumLength(OrderingDomainSharedConstants.MaxEmailAddressLength)
            .When(x => !x.IgnoreEmailValidation && !string.IsNullOrEmpty(x.UserName));

        RuleFor(x => x.Password)
            .NotEmpty()
            .WithMessage("Password is required.");
    }
}

public class SendPasswordResetCodeDtoValidator : AbstractValidator<SendPasswordResetCodeDto>
{
    public SendPasswordResetCodeDtoValidator()
    {
        RuleFor(x => x.Email)
            .NotEmpty()
            .WithMessage("E-mail address is required.")
            .EmailAddress()
            .WithMessage("Please enter a valid e-mail address.")
            .MaximumLength(OrderingDomainSharedConstants.MaxEmailAddressLength);
    }
}

public class ResetPasswordDtoValidator : AbstractValidator<ResetPasswordDto>
{
    public ResetPasswordDtoValidator()
    {
        RuleFor(x => x.Password).NewPassword();

        RuleFor(x => x.RePassword)
            .NotEmpty()
            .WithMessage("Please confirm the password.")
            .Equal(x => x.Password)
            .WithMessage("The passwords do not match.");
    }
}

public class ChangePasswordDtoValidator : AbstractValidator<ChangePasswordDto>
{
    public ChangePasswordDtoValidator()
    {
        RuleFor(x => x.CurrentPassword)
            .NotEmpty()
            .WithMessage("Current password is required.");

        // NotEqual is chained after the strength checks. A reused password such as "Abcdefg1"
        // passes them all and fails only here.
        RuleFor(x => x.Password)
            .NewPassword()
            .NotEqual(x => x.CurrentPassword)
            .WithMessage("The new password must differ from the current password.");

        RuleFor(x => x.RePassword)
            .NotEmpty()
            .WithMessage("Please confirm the new password.")
            .Equal(x => x.Password)
            .WithMessage("The passwords do not match.");
    }
}

public class ProfileUpdateDtoValidator : AbstractValidator<ProfileUpdateDto>
{
    public ProfileUpdateDtoValidator()
    {
        RuleFor(x => x.Name)
            .NotEmpty()
            .WithMessage("First name is required.")
            .MaximumLength(OrderingDomainSharedConstants.MaxApplicationUsernameLength);

        RuleFor(x => x.Surname)
            .NotEmpty()
            .WithMessage("Last name is required.")
            .MaximumLength(OrderingDomainSharedConstants.MaxApplicationUsernameLength);

        // The contact e-mail is optional; a null value passes both checks.
        RuleFor(x => x.ContactEmail)
            .EmailAddress()
            .WithMessage("Please enter a valid e-mail address.")
            .MaximumLength(OrderingDomainSharedConstants.MaxEmailAddressLength);

        // A dial code is needed only once a mobile number has been entered.
        RuleFor(x => x.PhoneCode)
            .NotEmpty()
            .WithMessage("Dial code is required.")
            .When(x => !string.IsNullOrWhiteSpace(x.MobileNumber));

        // The profile's dial code picks the mask. With +44, "7700 900123" has 10 digits and 11
        // characters, which is exactly the 10 digits of "0000 000000", so it passes. With an
        // unlisted code, any count from 6 to 12 digits passes.
        RuleFor(x => x.MobileNumber)
            .Must((profile, number) => PhoneValidator.IsValid(number, profile.PhoneCode))
            .WithMessage(PhoneValidator.InvalidMessage)
            .When(x => !string.IsNullOrWhiteSpace(x.MobileNumber));

        RuleFor(x => x.Titles)
            .MaximumLength(MaxTitleLength)
            .WithMessage($"Please use at most {MaxTitleLength} characters for the title.");

        RuleFor(x => x.JobTitle)
            .MaximumLength(MaxTextLength)
            .WithMessage(TextTooLong);

        RuleFor(x => x.CompanyName)
            .MaximumLength(MaxTextLength)
            .WithMessage(TextTooLong);

        RuleFor(x => x.LandlineNumber)
            .MaximumLength(MaxPhoneLength)
            .WithMessage($"Please use at most {MaxPhoneLength} characters.");

        RuleFor(x => x.CompanyAddress)
            .MaximumLength(MaxTextLength)
            .WithMessage(TextTooLong);

        RuleFor(x => x.BillingAddress)
            .MaximumLength(MaxTextLength)
            .WithMessage(TextTooLong);

        RuleFor(x => x.AddressLine3)
            .MaximumLength(MaxTextLength)
            .WithMessage(TextTooLong);

        RuleFor(x => x.CityName)
            .MaximumLength(MaxTextLength)
            .WithMessage(TextTooLong);

        RuleFor(x => x.PostalCode)
            .MaximumLength(MaxPostalCodeLength)
            .WithMessage($"Please use at most {MaxPostalCodeLength} characters.");

        // The form marks the day, month and year as required (DD*, MM*, YYYY*).
        RuleFor(x => x.BirthDay)
            .Must(IsDate)
            .WithMessage("Please enter a valid date of birth.");

        // Country holds an ISO code chosen from the list and must not be empty.
        RuleFor(x => x.Country)
            .NotEmpty()
            .WithMessage("Please select a country.");
    }

    public const int MaxTitleLength = 50;

    public const int MaxTextLength = 256;

    public const int MaxPhoneLength = 32;

    public const int MaxPostalCodeLength = 16;

    /// <summary>
    /// The 256 is written out in the text, so it has to be changed together with MaxTextLength.
    /// </summary>
    private const string TextTooLong = "Please use at most 256 characters.";

    /// <summary>
    /// The range checks come first because DateTime.DaysInMonth throws for a year outside 1–9999 or
    /// a month outside 1–12, and &amp;&amp; stops before the call. A new BirthDayDto is all zeros
    /// and fails, so in practice a birthday is required. 29/2/2023 fails because DaysInMonth gives
    /// 28; 29/2/2024 passes.
    /// </summary>
    private static bool IsDate(BirthDayDto birthDay) =>
        birthDay.Year is >= 1 and <= 9999
        && birthDay.Month is >= 1 and <= 12
        && birthDay.Day >= 1
        && birthDay.Day <= DateTime.DaysInMonth(birthDay.Year, birthDay.Month);
}

internal static class PasswordRules
{
    public const int MinLength = 8;

    /// <summary>
    /// Each check carries its own message. "abcdefgh" meets the length and lower-case checks but
    /// fails the upper-case and digit ones. The classes are ASCII only, so an accented capital such
    /// as "É" does not count as upper case.
    /// </summary>
    public static IRuleBuilderOptions<T, string> NewPassword<T>(this IRuleBuilder<T, string> rule) => rule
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
}
