/*
 * Handles sign-in: submitting runs OnSubmit through a reactive command, which sends the login
 * input and any returnUrl query value to the auth service. The result then routes the user to
 * terms acceptance, password setup, the returned URL or home. SetParametersAsync sends signed-in
 * users home and relaxes email validation outside hospitality.
 */
using System.Extensions;
using FluentValidation;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Reactive.Bindings;
using Tallabex.ExceptionHandling;
using Tallabex.GuestPortal.Services;
using Tallabex.GuestPortal.Shared.Helpers;
using Tallabex.GuestPortal.Users.Dtos;

namespace Tallabex.GuestPortal.Shared.Pages.Auth;

[AllowAnonymous]
[Route("/auth/login")]
public sealed partial class SignInPage : BasePage
{
    [Inject]
    private UrlHelper UrlHelper { get; set; } = null!;

    [Inject]
    private IAuthService AuthService { get; set; } = null!;

    private readonly AsyncReactiveCommand LoginCommand;

    private int Tab { get; set; } = 0;

    private LoginDto LoginInput { get; } = new(string.Empty, string.Empty, false, true);

    private string Title { get; set; } = "Welcome home!";
    
    public SignInPage()
    {
        // The command is disposed together with the page through DisposeWith.
        LoginCommand = new AsyncReactiveCommand().WithSubscribe(OnSubmit).DisposeWith(this);
    }

    public override async Task SetParametersAsync(ParameterView parameters)
    {
        // There is no return after this redirect, so base.SetParametersAsync still runs.
        if (CurrentUser.IsAuthenticated)
        {
            Navigation.NavigateToHome();
        }

        if (!IsHospitality())
        {
            LoginInput.IgnoreEmailValidation = true;
        }
        
        await base.SetParametersAsync(parameters);
    }

    private async Task OnSubmit()
    {
        try
        {
            IsProcessing.TurnOn();
            // A missing returnUrl parameter leaves the object null, so a null returnUrl is passed
            // on.
            Navigation.CurrentUrl.QueryParams.TryGetFirst("returnUrl", out object returnUrlObject);
            string returnUrl = returnUrlObject != null ? returnUrlObject.ToString() : null;

            LoginStateResultDto auth = await AuthService.SignInAsync(LoginInput, returnUrl, TokenSource.Token);

            // A null result and an empty token are both treated as a failed login.
            if (string.IsNullOrEmpty(auth?.AccessToken))
            {
                throw new UserFriendlyException($"Invalid Login!");
            }

            // Accepting the terms is checked before setting a first password.
            if (!auth.HasAgreedToTermsAndConditions)
            {
                Navigation.NavigateTo("accept-terms");
            }
            else if (!auth.HasCompletedFirstLogin)
            {
                Navigation.NavigateTo("set-password");
            }
            else
            {
                if (!auth.ReturnUrl.IIsNullOrWhiteSpace())
                {
                    // The ReturnUrl from the auth result is used here, not the query value.
                    Navigation.NavigateTo(UrlHelper.Url(auth.ReturnUrl));
                }
                else
                {
                    Navigation.NavigateToHome();
                }
            }
        }
        catch (Exception error)
        {
            // IsProcessing is turned off only on failure.
            IsProcessing.TurnOff();

            await AlertErrorAsync(error);
        }
        finally
        {
            // Clears the password after success and after failure alike.
            LoginInput.Password = string.Empty;
        }
    }
}
