/*
 * Lets a signed-in user change their password. On initialization the page sets its title and slug.
 * The form's command posts the bound input to the server, shows a success alert when the server
 * replies true, and turns any exception into an error alert. It then clears all three password
 * fields whatever the outcome.
 */
using Flurl.Http;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Authorization;
using Reactive.Bindings;
using Tallabex.Cms.Models;
using Tallabex.GuestPortal.Users.Dtos;

namespace Tallabex.GuestPortal.Shared.Pages.Profile;

[Authorize]
[Route("/profile/change-password")]
public partial class ChangePasswordPage : BasePage
{
    protected AsyncReactiveCommand ChangePasswordCommand { get; set; }
    protected ChangePasswordDto ChangePasswordInput { get; } = new ChangePasswordDto();

    public ChangePasswordPage()
    {
        // The ReactiveProperty AsyncReactiveCommand cannot execute while a subscribed handler is
        // still running, so repeated clicks during a pending request do not post twice.
        ChangePasswordCommand = new AsyncReactiveCommand()
                                    .WithSubscribe(OnSubmit)
                                    .DisposeWith(this);
    }

    protected override void OnInitialized()
    {
        SetPage(new PageInfoDto
        {
            Title = "Change Password",
            Slug = Navigation.CurrentUrl.Path
        });
    }

    protected async Task OnSubmit()
    {
        try
        {
            var result = await Http.Request("profile/change-password")
                               .PostJsonAsync(ChangePasswordInput)
                               .ReceiveJson<bool>();

            // A false reply shows no alert and raises no error; only the fields get cleared.
            if (result)
            {
                AlertManager.Alerts
                            .Success("Password successfully updated.",
                                     autoClose: true,
                                     displayDuration: TimeSpan.FromSeconds(5));
            }
        }
        catch (Exception e)
        {
            await this.AlertErrorAsync(e);
        }
        finally
        {
            // Runs after success, a false reply or an exception, so typed passwords do not remain
            // in the bound input after any submit.
            ChangePasswordInput.Password
                = ChangePasswordInput.RePassword
                      = ChangePasswordInput.CurrentPassword
                            = string.Empty;
        }
    }
}
