namespace Tallabex.GuestPortal.TermsAndConditions.Dtos;

public class TermsAndConditionsDto
{
    public string? TermsAndConditions { get; set; }
}

/// <summary>The first-login password, authorised by the access token of the sign-in.</summary>
public class SetPasswordDto
{
    public SetPasswordDto()
    {
    }

    public SetPasswordDto(string? token)
    {
        Token = token;
    }

    public string? Token { get; set; }

    public string Password { get; set; } = string.Empty;

    public string RePassword { get; set; } = string.Empty;
}
