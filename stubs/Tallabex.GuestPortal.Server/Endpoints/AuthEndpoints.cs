// Stand-in for the portal's back end: sign-in and sign-out over the seeded guests, the forgotten and
// reset password links, and the terms and first password of a guest's first login.
using System.Security.Cryptography;
using FluentValidation;
using Microsoft.AspNetCore.Mvc;
using Tallabex.GuestPortal.TermsAndConditions;
using Tallabex.GuestPortal.TermsAndConditions.Dtos;
using Tallabex.GuestPortal.Users.Dtos;
using Tallabex.GuestPortal.Users.Validators;

namespace Tallabex.GuestPortal.Server.Endpoints;

public static class AuthEndpoints
{
    public static void MapAuthEndpoints(this WebApplication app)
    {
        // A wrong e-mail or password answers a result without a token.
        app.MapPost("/api/auth/login", (LoginDto login, string? returnUrl, PortalStore store) =>
        {
            var guest = store.Seed.Guests.FirstOrDefault(g =>
                string.Equals(g.Email, login.UserName, StringComparison.OrdinalIgnoreCase) && g.Password == login.Password);
            if (guest is null)
            {
                return new LoginStateResultDto { ReturnUrl = returnUrl };
            }
            return new LoginStateResultDto
            {
                AccessToken = store.IssueToken(guest),
                ReturnUrl = returnUrl,
                HasAgreedToTermsAndConditions = guest.HasAgreedToTermsAndConditions,
                HasCompletedFirstLogin = guest.HasCompletedFirstLogin,
            };
        });

        app.MapPost("/api/auth/logout", (HttpContext context, PortalStore store) =>
        {
            if (PortalStore.BearerToken(context) is { } token)
            {
                store.RevokeToken(token);
            }
            return true;
        });

        // The e-mail is not sent: the link it would carry is logged, and the token is kept on the guest.
        // An unknown address gets the same answer, so the form does not tell who has an account.
        app.MapPost("/api/auth/send-password-reset-link", (SendPasswordResetCodeDto input, PortalStore store, ILogger<PortalStore> logger) =>
        {
            if (Invalid(new SendPasswordResetCodeDtoValidator(), input) is { } invalid)
            {
                return invalid;
            }
            var guest = store.Seed.Guests.FirstOrDefault(g => string.Equals(g.Email, input.Email, StringComparison.OrdinalIgnoreCase));
            if (guest is not null)
            {
                var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
                lock (store.Gate)
                {
                    guest.PasswordResetToken = token;
                }
                logger.LogInformation("Password reset link for {Email}: /reset-password?UserId={UserId}&ResetToken={Token}", guest.Email, guest.Id, token);
            }
            return Results.Ok(new OperationResult<bool> { Data = true });
        });

        app.MapPost("/api/auth/check-verification-token", (ResetPasswordDto input, PortalStore store)
            => GuestOfResetToken(store, input, needsUserId: true) is not null);

        app.MapPost("/api/auth/reset-password", (ResetPasswordDto input, PortalStore store)
            => ResetPassword(store, input, needsUserId: true));

        app.MapPost("/api/auth/reset-password-login", (ResetPasswordDto input, PortalStore store)
            => ResetPassword(store, input, needsUserId: false));

        app.MapPost("/api/terms", ([FromBody] string? token, PortalStore store)
            => store.GuestOfToken(token) is null
                ? Results.Unauthorized()
                : Results.Ok(new TermsAndConditionsDto { TermsAndConditions = store.Seed.Site.Content?.TermsAndConditions?.Content?.Value }));

        // Data tells whether the guest still has to set a password.
        app.MapPost("/api/terms/accept", ([FromBody] string? token, PortalStore store) =>
        {
            if (store.GuestOfToken(token) is not { } guest)
            {
                return Results.Unauthorized();
            }
            lock (store.Gate)
            {
                guest.HasAgreedToTermsAndConditions = true;
            }
            return Results.Ok(new OperationResult<bool> { Data = !guest.HasCompletedFirstLogin });
        });

        app.MapPost("/api/terms/set-password", (SetPasswordDto input, PortalStore store) =>
        {
            if (store.GuestOfToken(input.Token) is not { } guest)
            {
                return Results.Unauthorized();
            }
            if (Invalid(new SetPasswordDtoValidator(), input) is { } invalid)
            {
                return invalid;
            }
            if (guest.HasCompletedFirstLogin)
            {
                return Error("The password has already been set.");
            }
            lock (store.Gate)
            {
                guest.Password = input.Password;
                guest.HasCompletedFirstLogin = true;
            }
            return Results.Ok(new OperationResult<bool> { Data = true });
        });
    }

    /// <summary>The guest the reset link was sent to; the link of the reset-password page also names the guest.</summary>
    private static Guest? GuestOfResetToken(PortalStore store, ResetPasswordDto input, bool needsUserId)
    {
        if (string.IsNullOrWhiteSpace(input.ResetToken))
        {
            return null;
        }
        lock (store.Gate)
        {
            return store.Seed.Guests.FirstOrDefault(g => g.PasswordResetToken == input.ResetToken && (!needsUserId || g.Id == input.UserId));
        }
    }

    /// <summary>Sets the new password and uses the token up.</summary>
    private static IResult ResetPassword(PortalStore store, ResetPasswordDto input, bool needsUserId)
    {
        if (GuestOfResetToken(store, input, needsUserId) is not { } guest)
        {
            return Error("Your token is missing or expired!");
        }
        if (Invalid(new ResetPasswordDtoValidator(), input) is { } invalid)
        {
            return invalid;
        }
        lock (store.Gate)
        {
            guest.Password = input.Password;
            guest.PasswordResetToken = null;
        }
        return Results.Ok(new OperationResult<bool> { Data = true });
    }

    /// <summary>A 400 answer with the first failed rule's message, or null when the input is valid.</summary>
    internal static IResult? Invalid<T>(IValidator<T> validator, T input)
    {
        var result = validator.Validate(input);
        return result.IsValid ? null : Error(result.Errors[0].ErrorMessage);
    }

    internal static IResult Error(string message) => Results.BadRequest(new { error = new { message } });
}
