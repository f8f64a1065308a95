/*
 * Shows a password-reset page that first asks the server whether the user id and reset token from
 * the query string are valid. It then renders either a new-password form or an invalid-token
 * notice. The same ResetPasswordDto, built from those query values, is sent to the token check,
 * bound to the form and posted to the reset endpoint. Submitting the form runs an
 * AsyncReactiveCommand that calls OnSubmit. On success it shows a success box and navigates home;
 * on failure it shows an alert and clears both password fields.
 */
using System.Linq.Expressions;
using Flurl.Http;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using Reactive.Bindings;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.Cms.Models;
using Tallabex.GuestPortal.Shared.Extensions;
using Tallabex.GuestPortal.Users.Dtos;

namespace Tallabex.GuestPortal.Shared.Pages.Auth;

[AllowAnonymous]
[Route("/reset-password")]
public class ResetPasswordPage : BasePage
{
    [Parameter]
    [SupplyParameterFromQuery]
    public int UserId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery]
    public string ResetToken { get; set; }

    protected readonly AsyncReactiveCommand ResetPasswordCommand;

    protected ResetPasswordDto ResetPasswordInput { get; set; }
    /// <summary>
    /// Three states: null while the token check is pending, true when the server accepts the token,
    /// false when it rejects it or the check throws.
    /// </summary>
    private bool? TokenIsValid { get; set; }

    public ResetPasswordPage()
    {
        // The command runs OnSubmit when executed and is disposed along with the page.
        ResetPasswordCommand = new AsyncReactiveCommand()
           .WithSubscribe(OnSubmit)
           .DisposeWith(this);
    }

    protected override void OnInitialized()
    {
        ContentStore.SetPage(new PageInfoDto { Title = "Reset password", Slug = Navigation.CurrentUrl.Path });

        base.OnInitialized();
    }

    protected override async Task OnInitAsync()
    {
        // If the query string has no values, UserId is 0 and ResetToken is null; the DTO is still
        // built and sent for checking.
        ResetPasswordInput = new(UserId, ResetToken);

        try
        {
            // The check goes through StateService.GetOrAddValue under the key "ResetToken". The
            // POST that returns a bool is passed as the value factory.
            TokenIsValid = await StateService.GetOrAddValue("ResetToken",
                () => Http.Request("api/auth/check-verification-token").PostJsonAsync(ResetPasswordInput).ReceiveJson<bool>());
        }
        catch (Exception ex)
        {
            Logger.LogingException(ex);
            // Any exception from the check, including an HTTP error status that Flurl throws for,
            // counts as invalid. TokenIsValid therefore never stays null after a failure, and the
            // page leaves its loading state.
            TokenIsValid = false;
        }

        await base.OnInitAsync();
    }

    private async Task OpenSignInModal()
    {
        // Opens SignInDialog on its sign-in tab. The page navigates home only if the dialog closes
        // without being cancelled.
        var resultOptions = await ModalService.ShowAsync<SignInDialog>(
            "Login",
            new DialogParameters
            {
                [nameof(SignInDialog.DefaultTab)] = TabView.SignIn
            });

        var result = await resultOptions.Result;
        if (!result.Cancelled)
        {
            Navigation.NavigateToHome();
        }
    }

    protected virtual async Task OnSubmit()
    {
        try
        {
            // Clears earlier alerts first, so a failed retry shows only its own error.
            AlertManager.Alerts.Clear();

            // The OperationResult is not inspected. Only an exception from the request leads to
            // the error branch.
            await Http.Request("api/auth/reset-password").PostJsonAsync(ResetPasswordInput).ReceiveJson<OperationResult<bool>>();

            await ModalService.ShowSuccessBox(new()
            {
                Title = "Reset password",
                Message = "Password successfully updated!"
            });

            await Task.Delay(1000);

            Navigation.NavigateToHome();
        }
        catch (Exception ex)
        {
            // Both fields are emptied together, so after a failure the user must retype and
            // confirm the password.
            ResetPasswordInput.Password=ResetPasswordInput.RePassword = string.Empty;
            await this.AlertErrorAsync(ex);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The sequence numbers are fixed literals that Blazor's diffing depends on. Each must stay
        // unique and stable across renders, so new nodes need new numbers rather than renumbering.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "form-box mx-auto w-full max-w-md mt-9 pb-20");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "space-y-8 p-8 shadow bg-surface text-surface-text");

        builder.OpenComponent<PageAlert>(4);
        builder.CloseComponent();

        builder.OpenComponent<LoadingIndicator>(6);
        // Initializing is true only while TokenIsValid is null. For example, once the check
        // returns false, the value becomes false and the child content takes over.
        builder.AddAttribute(7, "Initializing", !TokenIsValid.HasValue);
        builder.AddAttribute(8, "ChildContent", (RenderFragment)BuildTokenContent);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildTokenContent(RenderTreeBuilder builder)
    {
        if (TokenIsValid == true)
        {
            builder.AddMarkupContent(9, "<div><h4 class=\"mb-2 text-xl uppercase\">Reset password</h4>\r\n\r\n<p class=\"mb-8 block text-sm\">Please enter your new password.</p></div>");

            builder.OpenComponent<EditForm>(10);
            builder.AddAttribute(11, "Model", ResetPasswordInput);
            builder.AddAttribute(12, "class", "space-y-6");
            // OnValidSubmit fires only after the EditContext validation passes. It executes the
            // command, which calls OnSubmit through its subscription.
            builder.AddAttribute(13, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => ResetPasswordCommand.ExecuteAsync()));
            // The EditContext argument is ignored; the form's child content is always BuildForm.
            builder.AddAttribute(14, "ChildContent", (RenderFragment<EditContext>)(_ => BuildForm));
            builder.CloseComponent();
            return;
        }

        // Reached whenever TokenIsValid is not true.
        builder.OpenElement(60, "div");
        builder.AddAttribute(61, "class", "bg-background p-10 xl:py-18");
        builder.OpenElement(62, "div");
        builder.AddAttribute(63, "class", "flex flex-col items-center justify-center gap-3 text-center");
        builder.AddMarkupContent(64, "<i class=\"fa-solid fa-triangle-exclamation text-3xl\"></i>\r\n");
        builder.AddMarkupContent(65, "<h3 class=\"uppercase text-xl\">Token is invalid or expired </h3>\r\n\r\n");
        builder.OpenElement(66, "a");
        // The link's click opens the sign-in dialog through OpenSignInModal.
        builder.AddAttribute(67, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenSignInModal));
        builder.AddAttribute(68, "class", "text-sm underline");
        builder.AddMarkupContent(69, "\r\n    Reset password?\r\n");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildForm(RenderTreeBuilder builder)
    {
        // Adds FluentValidation to the surrounding EditForm's EditContext. This is the validation
        // that OnValidSubmit and the ValidationMessage components below read.
        builder.OpenComponent<FluentValidationValidator>(15);
        builder.CloseComponent();

        builder.OpenElement(17, "div");
        builder.AddMarkupContent(18, "<label for=\"Password\" class=\"form-label\">New Password</label>\r\n\r\n");
        builder.OpenElement(19, "div");
        builder.AddAttribute(20, "class", "relative");
        builder.OpenComponent<InputText>(21);
        builder.AddAttribute(22, "id", "Password");
        builder.AddAttribute(23, "type", "password");
        builder.AddAttribute(24, "tabindex", "2");
        builder.AddAttribute(25, "class", "form-input");
        builder.AddAttribute(26, "placeholder", "New Password");
        builder.AddAttribute(27, "aria-label", "New Password");
        builder.AddAttribute(28, "Value", ResetPasswordInput.Password);
        // ValueChanged writes typed input back into the DTO. ValueExpression tells InputText which
        // field's validation state to show.
        builder.AddAttribute(29, "ValueChanged", EventCallback.Factory.Create<string>(this, new Action<string>(value => ResetPasswordInput.Password = value)));
        builder.AddAttribute(30, "ValueExpression", (Expression<Func<string>>)(() => ResetPasswordInput.Password));
        builder.CloseComponent();
        builder.OpenComponent<ValidationMessage<string>>(32);
        builder.AddAttribute(33, "For", (Expression<Func<string>>)(() => ResetPasswordInput.Password));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(35, "div");
        builder.AddMarkupContent(36, "<label for=\"ConfirmPassword\" class=\"form-label\">Confirm Password</label>\r\n\r\n");
        builder.OpenElement(37, "div");
        builder.AddAttribute(38, "class", "relative");
        builder.OpenComponent<InputText>(39);
        builder.AddAttribute(40, "id", "ConfirmPassword");
        builder.AddAttribute(41, "type", "password");
        builder.AddAttribute(42, "tabindex", "2");
        builder.AddAttribute(43, "class", "form-input");
        builder.AddAttribute(44, "placeholder", "Confirm Password");
        builder.AddAttribute(45, "aria-label", "Confirm Password");
        builder.AddAttribute(46, "Value", ResetPasswordInput.RePassword);
        builder.AddAttribute(47, "ValueChanged", EventCallback.Factory.Create<string>(this, new Action<string>(value => ResetPasswordInput.RePassword = value)));
        builder.AddAttribute(48, "ValueExpression", (Expression<Func<string>>)(() => ResetPasswordInput.RePassword));
        builder.CloseComponent();
        builder.OpenComponent<ValidationMessage<string>>(50);
        builder.AddAttribute(51, "For", (Expression<Func<string>>)(() => ResetPasswordInput.RePassword));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<Button>(53);
        // The button stays disabled until the DTO's own IsValid reports true, in addition to form
        // validation.
        builder.AddAttribute(54, "IsEnabled", ResetPasswordInput.IsValid);
        // Shows busy while the command is disabled, which AsyncReactiveCommand keeps in effect
        // during a running execution. This prevents overlapping submits.
        builder.AddAttribute(55, "IsBusy", ResetPasswordCommand.IsDisabled());
        builder.AddAttribute(56, "Class", "btn btn-md btn-secondary w-full");
        builder.AddAttribute(57, "ButtonType", ButtonType.Submit);
        builder.AddAttribute(58, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(59, "\r\n    Reset\r\n")));
        builder.CloseComponent();
    }
}
