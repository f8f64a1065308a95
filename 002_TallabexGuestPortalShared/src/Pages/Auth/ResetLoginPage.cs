/*
 * Lets an anonymous visitor set a new password with a reset token read from the query string. On
 * load the page records its title and slug, builds the reset DTO from the token, and signs out any
 * current user. The render tree shows an error in place of the form while the DTO reports itself
 * invalid. Otherwise it shows an EditForm, validated through FluentValidation, that binds both
 * password fields. A valid submit runs the reactive command, which posts the DTO, shows a success
 * box and navigates home, sending any failure to the page's error alert.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Logging;
using Tallabex.ExceptionHandling;
using Flurl.Http;
using Reactive.Bindings;
using Tallabex.AspNetCore.Components.Web;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.Cms.Models;
using Tallabex.GuestPortal.Services;
using Tallabex.GuestPortal.Shared.Components;
using Tallabex.GuestPortal.Shared.Errors;
using Tallabex.GuestPortal.Shared.Extensions;
using Tallabex.GuestPortal.Users.Dtos;

namespace Tallabex.GuestPortal.Shared.Pages.Auth;

[AllowAnonymous]
[Route("/reset/login")]
public class ResetLoginPage : BasePage
{
    [Inject] private IAuthService AuthService { get; set; } = default!;

    /// <summary>
    /// Matched to the query-string key of the same name and read in OnInitializedAsync to build
    /// ResetPasswordInput.
    /// </summary>
    [Parameter, SupplyParameterFromQuery]
    public string ResetToken { get; set; } = default!;
    /// <summary>
    /// The render tree and OnSubmit both read this one instance, and the input callbacks write
    /// Password and RePassword straight into it.
    /// </summary>
    protected ResetPasswordDto ResetPasswordInput { get; set; } = default!;

    protected readonly AsyncReactiveCommand ResetPasswrodCommand;

    public ResetLoginPage()
    {
        // OnSubmit is the command's handler, and DisposeWith(this) ties the subscription to the
        // page's lifetime. AsyncReactiveCommand cannot execute again while OnSubmit's task is
        // still running.
        ResetPasswrodCommand = new AsyncReactiveCommand().WithSubscribe(OnSubmit).DisposeWith(this);
    }

    protected override void OnInitialized()
    {
        ContentStore.SetPage(new PageInfoDto
        {
            Title = "Reset password",
            Slug = Navigation.CurrentUrl.Path
        });

        base.OnInitialized();
    }

    protected override async Task OnInitializedAsync()
    {
        // The first constructor argument is null and the second is the token. Whether the result
        // is usable is decided by the DTO's IsValid, which the render tree checks.
        ResetPasswordInput = new(null, ResetToken);

        // Any signed-in session is ended before the form is used.
        if (CurrentUser.IsAuthenticated)
        {
            await AuthService.SignOutAsync();
        }

        await base.OnInitializedAsync();
    }

    protected virtual async Task OnSubmit()
    {
        try
        {
            // Success means the call completed without throwing. Flurl throws on non-success
            // status codes by default, and a failed JSON read also throws, so both land in the
            // catch.
            await Http.Request("api/auth/reset-password-login")
                .PostJsonAsync(ResetPasswordInput)
                .ReceiveJson<OperationResult<bool>>();

            await ModalService.ShowSuccessBox(
                   title: "Password reset",
                   message: "Your password has been successfully reset."
                   );

            // Runs only after the awaited success box call completes.
            Navigation.NavigateToHome();
        }
        catch (Exception ex)
        {
            // Any exception, including one from the modal or navigation, is reported through the
            // page's alert instead of escaping the command.
            await this.AlertErrorAsync(ex);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals because Blazor's diffing expects each source
        // position to keep the same number on every render. Keep them unique and constant when
        // adding markup.
        builder.OpenComponent<PageAlert>(0);
        builder.CloseComponent();

        builder.OpenComponent<Template>(1);
        // This predicate is true when the DTO is not valid. Then renders Unhandled with a
        // warning-level UserFriendlyException, and Else renders the form.
        builder.AddAttribute(2, "If", new Func<bool>(() => !ResetPasswordInput.IsValid));
        builder.AddAttribute(3, "Then", (RenderFragment)(then =>
        {
            then.OpenComponent<Unhandled>(4);
            then.AddAttribute(5, "Exception",
                (Exception)new UserFriendlyException("Your token is missing or expired!", null, null, null, LogLevel.Warning));
            then.CloseComponent();
        }));
        builder.AddAttribute(6, "Else", (RenderFragment)(form =>
        {
            form.OpenElement(7, "div");
            form.AddAttribute(8, "class", "mx-auto w-full max-w-sm mt-9 pb-20");
            form.OpenElement(9, "div");
            form.AddAttribute(10, "class", "space-y-8 p-8 shadow bg-surface text-surface-text");
            form.AddMarkupContent(11, "<div><h4 class=\"mb-2 text-xl uppercase\">Reset password</h4>\r\n\r\n<p class=\"mb-8 block text-sm\">Please enter your new password.</p></div>");

            form.OpenComponent<EditForm>(12);
            form.AddAttribute(13, "Model", (object)ResetPasswordInput);
            form.AddAttribute(14, "class", "space-y-6");
            // OnValidSubmit fires only after EditContext validation passes. It runs the command
            // rather than OnSubmit directly, so submission goes through the command's busy state.
            form.AddAttribute(15, "OnValidSubmit",
                EventCallback.Factory.Create<EditContext>(this, async () => await ResetPasswrodCommand.ExecuteAsync()));
            form.AddAttribute(16, "ChildContent", (RenderFragment<EditContext>)(context => fields =>
            {
                // Attaches the model's FluentValidation rules to this EditForm's EditContext,
                // which decides OnValidSubmit and feeds the ValidationMessage components.
                fields.OpenComponent<FluentValidationValidator>(17);
                fields.CloseComponent();

                fields.OpenElement(18, "div");
                fields.AddMarkupContent(19, "<label for=\"Password\" class=\"form-label\">New Password</label>");
                fields.OpenElement(20, "div");
                fields.AddAttribute(21, "class", "relative");
                fields.OpenComponent<InputText>(22);
                fields.AddAttribute(23, "id", "Password");
                fields.AddAttribute(24, "type", "password");
                fields.AddAttribute(25, "tabindex", "2");
                fields.AddAttribute(26, "class", "form-input");
                fields.AddAttribute(27, "placeholder", "New Password");
                fields.AddAttribute(28, "aria-label", "New Password");
                fields.AddAttribute(29, "Value", ResetPasswordInput.Password);
                fields.AddAttribute(30, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, value => ResetPasswordInput.Password = value));
                // ValueExpression tells the EditContext which field this input edits, so
                // validation messages for Password attach to it.
                fields.AddAttribute(31, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => ResetPasswordInput.Password));
                fields.CloseComponent();
                fields.OpenComponent<ValidationMessage<string>>(32);
                fields.AddAttribute(33, "For", (System.Linq.Expressions.Expression<Func<string>>)(() => ResetPasswordInput.Password));
                fields.CloseComponent();
                fields.CloseElement();
                fields.CloseElement();

                fields.OpenElement(34, "div");
                fields.AddMarkupContent(35, "<label for=\"ConfirmPassword\" class=\"form-label\">Confirm Password</label>");
                fields.OpenElement(36, "div");
                fields.AddAttribute(37, "class", "relative");
                fields.OpenComponent<InputText>(38);
                fields.AddAttribute(39, "id", "ConfirmPassword");
                fields.AddAttribute(40, "type", "password");
                fields.AddAttribute(41, "tabindex", "2");
                fields.AddAttribute(42, "class", "form-input");
                fields.AddAttribute(43, "placeholder", "Confirm Password");
                fields.AddAttribute(44, "aria-label", "Confirm Password");
                fields.AddAttribute(45, "Value", ResetPasswordInput.RePassword);
                fields.AddAttribute(46, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, value => ResetPasswordInput.RePassword = value));
                fields.AddAttribute(47, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => ResetPasswordInput.RePassword));
                fields.CloseComponent();
                fields.OpenComponent<ValidationMessage<string>>(48);
                fields.AddAttribute(49, "For", (System.Linq.Expressions.Expression<Func<string>>)(() => ResetPasswordInput.RePassword));
                fields.CloseComponent();
                fields.CloseElement();
                fields.CloseElement();

                fields.OpenComponent<Btn>(50);
                fields.AddAttribute(51, "Disabled", !ResetPasswordInput.IsValid);
                // Loading follows the command's disabled state, which stays set while OnSubmit
                // runs.
                fields.AddAttribute(52, "Loading", ResetPasswrodCommand.IsDisabled());
                fields.AddAttribute(53, "class", "btn btn-secondary w-full");
                fields.AddAttribute(54, "type", "submit");
                fields.AddAttribute(55, "ChildContent", (RenderFragment)(label => label.AddMarkupContent(56, "Reset")));
                fields.CloseComponent();
            }));
            form.CloseComponent();

            form.CloseElement();
            form.CloseElement();
        }));
        builder.CloseComponent();
    }
}
