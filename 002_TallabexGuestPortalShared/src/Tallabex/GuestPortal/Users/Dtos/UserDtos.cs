using System.Text.Json.Serialization;
using Tallabex.Ordering;

namespace Tallabex.GuestPortal.Users.Dtos;

public class LoginDto
{
    public LoginDto()
    {
    }

    public LoginDto(string userName, string password, bool rememberMe, bool isGuest)
    {
        UserName = userName;
        Password = password;
        RememberMe = rememberMe;
        IsGuest = isGuest;
    }

    public string UserName { get; set; } = string.Empty;

    public string Password { get; set; } = string.Empty;

    public bool RememberMe { get; set; }

    /// <summary>Signs in as a guest of the portal rather than as a staff user.</summary>
    public bool IsGuest { get; set; }

    /// <summary>Set where the user name may be a plain user name instead of an e-mail address.</summary>
    public bool IgnoreEmailValidation { get; set; }
}

public class LoginStateResultDto
{
    public string? AccessToken { get; set; }

    public string? ReturnUrl { get; set; }

    public bool HasAgreedToTermsAndConditions { get; set; }

    public bool HasCompletedFirstLogin { get; set; }
}

public class SendPasswordResetCodeDto
{
    public SendPasswordResetCodeDto()
    {
    }

    public SendPasswordResetCodeDto(string email)
    {
        Email = email;
    }

    public string Email { get; set; } = string.Empty;
}

public class ResetPasswordDto
{
    public ResetPasswordDto()
    {
    }

    public ResetPasswordDto(int? userId, string? resetToken)
    {
        UserId = userId;
        ResetToken = resetToken;
    }

    public int? UserId { get; set; }

    public string? ResetToken { get; set; }

    public string Password { get; set; } = string.Empty;

    public string RePassword { get; set; } = string.Empty;

    /// <summary>A reset can only be attempted with the token from the e-mailed link.</summary>
    [JsonIgnore]
    public bool IsValid => !string.IsNullOrWhiteSpace(ResetToken);
}

public class ChangePasswordDto
{
    public string CurrentPassword { get; set; } = string.Empty;

    public string Password { get; set; } = string.Empty;

    public string RePassword { get; set; } = string.Empty;
}

public class BirthDayDto
{
    public int Day { get; set; }

    public int Month { get; set; }

    public int Year { get; set; }
}

/// <summary>The guest's profile as the API returns it.</summary>
public record ProfileDto
{
    public string? AccountName { get; set; }

    public string? AllocatedSuites { get; set; }

    public string? Titles { get; set; }

    public string? Name { get; set; }

    public string? Surname { get; set; }

    public string? JobTitle { get; set; }

    public string? CompanyName { get; set; }

    public string? ContactEmail { get; set; }

    public string? PhoneCode { get; set; }

    public string? MobileNumber { get; set; }

    public string? LandlineNumber { get; set; }

    public BirthDayDto BirthDay { get; set; } = new();

    public string? CompanyAddress { get; set; }

    public string? BillingAddress { get; set; }

    public string? AddressLine3 { get; set; }

    public string? CityName { get; set; }

    public string? PostalCode { get; set; }

    /// <summary>ISO code of the guest's country.</summary>
    public string? Country { get; set; }

    public string? PaymentType { get; set; }

    public bool ReceiveMarketingMaterials { get; set; }

    /// <summary>URL of the guest's avatar image.</summary>
    public string? Avatar { get; set; }

    public bool IsActive { get; set; }
}

/// <summary>The account details form: the profile plus the country list and the avatar removal flag.</summary>
public record ProfileUpdateDto : ProfileDto
{
    public List<CountryDto>? Countries { get; set; } = new();

    public bool RemoveAvatar { get; set; }
}
