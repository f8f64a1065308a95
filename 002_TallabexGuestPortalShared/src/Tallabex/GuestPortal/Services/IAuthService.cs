using Tallabex.GuestPortal.Users.Dtos;

namespace Tallabex.GuestPortal.Services;

/// <summary>Signs the guest in and out against the portal's API.</summary>
public interface IAuthService
{
    Task<LoginStateResultDto> SignInAsync(LoginDto loginDto, string returnUrl, CancellationToken cancellationToken = default);

    Task<bool> SignOutAsync();
}
