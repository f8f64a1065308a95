/*
 * Blazor page where an anonymous user asks for a password reset link. The submit command posts the
 * entered email to the auth API, then shows a success alert or an error alert, and clears the
 * email field in either case. The command is created in the constructor and tied to the view
 * through DisposeWith.
 */
using Flurl.Http;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Reactive.Bindings;
using Tallabex.GuestPortal.Users.Dtos;

namespace Tallabex.GuestPortal.Shared.Pages.Auth;

[AllowAnonymous]
public partial class ForgotPasswordView : BaseView
{
    protected readonly AsyncReactiveCommand ResetPasswordCommand;
    string Description;

    [Inject]
    protected IConfiguration Configuration { get; set; }
    protected SendPasswordResetCodeDto ForgotPasswordInput { get; } = new(string.Empty);

    public ForgotPasswordView()
    {
        ResetPasswordCommand = new AsyncReactiveCommand()
            .WithSubscribe(OnSubmit)
            .DisposeWith(this);
    }

    protected override void OnInitialized()
    {
        Description = "Please enter your registered email address. An email notification with a password reset link will then be sent to you.";
        base.OnInitialized();
    }

    protected virtual async Task OnSubmit()
    {
        try
        {
            // The reply is read as OperationResult<bool> but its value is never checked, so only a
            // thrown exception leads to the error alert.
            await Http.Request("api/auth/send-password-reset-link")
                    .PostJsonAsync(ForgotPasswordInput)
                    .ReceiveJson<OperationResult<bool>>();

            // The configured translation is shown when present. The built-in English text is used
            // only when that key is missing.
            AlertManager.Alerts.Success(Configuration.GetValue<string>("Translations:ForgotPasswordDescription") ?? "Password reset link was sent successfully. Please check your email to reset your password", "Password Reset");
        }
        catch (Exception ex)
        {
            await this.AlertErrorAsync(ex);
        }
        finally
        {
            // This runs after both success and failure, so a failed request also empties the email
            // field.
            ForgotPasswordInput.Email = string.Empty;
        }
    }
}
