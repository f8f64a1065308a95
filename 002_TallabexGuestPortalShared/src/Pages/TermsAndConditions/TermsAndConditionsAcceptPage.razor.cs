/*
 * Shows the terms and conditions to a signed-in guest and records their acceptance. On init it
 * takes the text from the site content store and fetches it from the API only when the store has
 * none. Accepting posts to the API, then sends the guest either to password setup or home.
 */
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using Flurl.Http;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Reactive.Bindings;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.Cms.Models;
using Tallabex.ExceptionHandling;
using Tallabex.GuestPortal.Shared.Auth;
using Tallabex.GuestPortal.Shared.Errors;
using Tallabex.GuestPortal.Shared.Stores;
using Tallabex.GuestPortal.TermsAndConditions.Dtos;

namespace Tallabex.GuestPortal.Shared.Pages.TermsAndConditions;

public partial class TermsAndConditionsAcceptPage : BasePage
{
    private readonly AsyncReactiveCommand AcceptCommand;

    [Inject]
    private IHostAuthenticationStateProvider HostAuthenticationStateProvider { get; set; } = default!;

    [Inject]
    private IContentStore HospitalityAppStore { get; set; } = default!;

    protected string? TermsAndConditions { get; set; }
    public string TermsAndConditionsTitle { get; set; } = default!;


    private AcceptTermsInput Input { get; } = new AcceptTermsInput();

    public TermsAndConditionsAcceptPage()
    {
        // Built in the constructor so the command exists before the first render. Each execution
        // runs OnSubmit, and DisposeWith ties the command's lifetime to the page.
        AcceptCommand = new AsyncReactiveCommand()
            .WithSubscribe(OnSubmit)
            .DisposeWith(this);
    }


    protected async override Task OnInitAsync()
    {
        // Without an access token nothing is loaded and no page info is set.
        if (string.IsNullOrEmpty(HostAuthenticationStateProvider.AccessToken)) return;

        TermsAndConditions = HospitalityAppStore.Site?.Value?.Content?.TermsAndConditions?.Content?.Value;
        // A fixed title is used when the site content has none, so the page title is never null.
        TermsAndConditionsTitle = HospitalityAppStore.Site?.Value?.Content?.TermsAndConditions?.Title?.Value ?? "Terms And Conditions";

        SetPage(new PageInfoDto
        {
            Title = TermsAndConditionsTitle,
            Slug = Navigation.CurrentUrl.Path,
        });

        // The API is called only when the store gave null or empty text.
        if (!string.IsNullOrEmpty(TermsAndConditions)) return;

        var response = await Http.Request("terms", "Api")
            .PostJsonAsync(HostAuthenticationStateProvider.AccessToken, cancellationToken: TokenSource.Token)
            .ReceiveJson<TermsAndConditionsDto>();

        TermsAndConditions = response.TermsAndConditions;
    }

    private async Task OnSubmit()
    {
        try
        {
            var response = await Http.Request("terms/accept", "Api")
                .PostJsonAsync(HostAuthenticationStateProvider.AccessToken)
                .ReceiveJson<OperationResult<bool>>();

            // A null response counts as false, so the guest goes home rather than to password
            // setup.
            var requirePasswordSetting = response?.Data ?? false;

            if (requirePasswordSetting)
            {
                Navigation.NavigateTo("set-password");
            }
            else
            {
                await HostAuthenticationStateProvider.SetTokenAsync(HostAuthenticationStateProvider.AccessToken!);
                Navigation.NavigateToHome();
            }
        }
        catch (Exception e)
        {
            // Any failure in the post or the token update is shown as an alert, and the guest
            // stays on this page.
            await this.AlertErrorAsync(e);
        }
    }


    private class AcceptTermsInput
    {
        /// <summary>
        /// A range from true to true passes validation only when the box is checked.
        /// </summary>
        [Range(typeof(bool), "true", "true", ErrorMessage = "You need to agree to the terms and conditions to proceed.")]
        public bool Accepted { get; set; }
    }
}
