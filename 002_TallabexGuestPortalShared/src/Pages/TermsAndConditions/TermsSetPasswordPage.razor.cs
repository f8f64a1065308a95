/*
 * Serves an anonymous set-password page for a user who arrives with an access token, and posts the
 * new password to the terms API. OnInitialized records the page info and seeds SetPasswordDto with
 * the token read from HostAuthenticationStateProvider. When that token is blank, the render shows
 * an error panel in place of the form. A valid form submit runs ResetPasswrodCommand, whose
 * subscription calls OnSubmit: a true result shows a success box and sends the user home, and both
 * password fields are blanked after every attempt.
 */
#nullable enable
using Tallabex.GuestPortal.Shared.Extensions;
using Tallabex.GuestPortal.Shared.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Logging;
using OneOf;
using Reactive.Bindings;
using System;
using System.Linq.Expressions;
using System.ReactiveExtensions;
using System.Threading.Tasks;
using Tallabex.ExceptionHandling;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.GuestPortal.Shared.Auth;
using Tallabex.GuestPortal.Shared.Errors;
using Tallabex.GuestPortal.TermsAndConditions;
using Tallabex.GuestPortal.TermsAndConditions.Dtos;
using Tallabex.AspNetCore.Components.Alerts;

namespace Tallabex.GuestPortal.Shared.Pages.TermsAndConditions;

[AllowAnonymous]
[Route("/set-password")]
public class TermsSetPasswordPage : BasePage
{
    /// <summary>
    /// Supplies the access token both for the DTO and for the render-time check that decides
    /// whether the form is shown.
    /// </summary>
    [Inject]
    protected IHostAuthenticationStateProvider HostAuthenticationStateProvider { get; set; } = default!;

    /// <summary>
    /// Wraps OnSubmit so that submissions go through an AsyncReactiveCommand; its disabled state
    /// drives the submit button's IsBusy flag.
    /// </summary>
    protected readonly AsyncReactiveCommand ResetPasswrodCommand;

    /// <summary>
    /// Form model bound to both inputs and checked by FluentValidationValidator; it is created in
    /// OnInitialized and holds null until then.
    /// </summary>
    protected SetPasswordDto SetPasswordInput { get; set; } = default!;


    public TermsSetPasswordPage()
    {
        // The command is built in the constructor because the field is readonly; DisposeWith(this)
        // ties the subscription's lifetime to the page.
        ResetPasswrodCommand = new AsyncReactiveCommand().WithSubscribe(OnSubmit).DisposeWith(this);
    }


    protected override void OnInitialized()
    {
        // The slug comes from the current path, so the page metadata follows the URL the user
        // opened.
        SetPage(new Cms.Models.PageInfoDto
        {
            Title = "Reset password",
            Slug = Navigation.CurrentUrl.Path,
        });

        // The token is read once here and passed into the DTO that is posted on submit.
        SetPasswordInput = new SetPasswordDto(HostAuthenticationStateProvider.AccessToken);
    }

    protected async Task OnSubmit()
    {
        try
        {
            // Clears alerts from an earlier attempt so that only this submission's outcome is
            // shown.
            AlertManager.Alerts.Clear();

            // Posts the DTO as JSON and expects an OperationResult whose Data reports success;
            // failures raised as exceptions go to the catch below.
            var response = await Http.Request("terms/set-password", "Api").PostJsonAsync(SetPasswordInput).ReceiveJson<OperationResult<bool>>();

            // A false Data leaves the user on the form with no message and no navigation.
            if (response.Data)
            {
                await ModalService!.ShowSuccessBox(
                   "Reset Password",
                   BaseDomComponent.Html("Your password has been successfully changed."),
                   "Continue"
               );

                // Navigation to home happens only after the success box call has completed.
                Navigation.NavigateToHome();
            }
        }
        catch (Exception ex)
        {
            await this.AlertErrorAsync(ex);
        }
        finally
        {
            // Runs on success and failure alike: the chained assignment sets RePassword to empty
            // and then Password to that same value, so the user has to retype both.
            SetPasswordInput.Password = SetPasswordInput.RePassword = string.Empty;
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Template>(0);
        // The condition is a delegate over the provider's current token; a null, empty or
        // whitespace-only token takes the Then branch.
        builder.AddAttribute(1, "If", new Func<bool>(() => string.IsNullOrWhiteSpace(HostAuthenticationStateProvider.AccessToken)));
        builder.AddAttribute(2, "Then", (RenderFragment)(thenBuilder =>
        {
            thenBuilder.OpenComponent<Unhandled>(3);
            // A missing token is reported at Warning level through the Unhandled view rather than
            // as a form error.
            thenBuilder.AddAttribute(4, "Exception", new UserFriendlyException("Your token is missing or expired!", null, null, null, LogLevel.Warning));
            thenBuilder.CloseComponent();
        }));
        builder.AddAttribute(5, "Else", (RenderFragment)(elseBuilder =>
        {
            elseBuilder.OpenElement(6, "div");
            elseBuilder.AddAttribute(7, "class", "container w-full mx-auto max-w-md pt-8 pb-20");
            elseBuilder.OpenElement(8, "div");
            elseBuilder.AddAttribute(9, "class", "space-y-8 p-8 bg-surface text-surface-text");

            elseBuilder.OpenElement(10, "div");
            elseBuilder.OpenElement(11, "h4");
            elseBuilder.AddAttribute(12, "class", "mb-2 text-xl uppercase");
            elseBuilder.AddContent(13, Page?.Title);
            elseBuilder.CloseElement();
            elseBuilder.AddMarkupContent(14, "<p class=\"mb-8 block text-sm\">Please enter your new password.</p>");
            elseBuilder.CloseElement();

            elseBuilder.OpenComponent<PageAlert>(15);
            elseBuilder.CloseComponent();

            elseBuilder.OpenComponent<EditForm>(16);
            elseBuilder.AddAttribute(17, "Model", SetPasswordInput);
            elseBuilder.AddAttribute(18, "class", "space-y-6");
            // EditForm calls OnValidSubmit only after validation passes; the handler runs the
            // command rather than calling OnSubmit directly, so the command's busy state is set.
            elseBuilder.AddAttribute(19, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => ResetPasswrodCommand.ExecuteAsync()));
            elseBuilder.AddAttribute(20, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                // Connects the form model to its FluentValidation rules so that submits are
                // checked against them.
                formBuilder.OpenComponent<FluentValidationValidator>(21);
                formBuilder.CloseComponent();

                formBuilder.OpenElement(22, "div");
                formBuilder.AddMarkupContent(23, "<label class=\"form-label\">New Password</label>");
                formBuilder.OpenElement(24, "div");
                formBuilder.AddAttribute(25, "class", "relative");
                formBuilder.OpenComponent<InputText>(26);
                formBuilder.AddAttribute(27, "type", "password");
                formBuilder.AddAttribute(28, "tabindex", "2");
                formBuilder.AddAttribute(29, "class", "form-input");
                formBuilder.AddAttribute(30, "placeholder", "New Password");
                formBuilder.AddAttribute(31, "aria-label", "New Password");
                formBuilder.AddAttribute(32, "Value", SetPasswordInput.Password);
                formBuilder.AddAttribute(33, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SetPasswordInput.Password = value));
                // InputText needs ValueExpression to identify the field that the ValidationMessage
                // below reports on.
                formBuilder.AddAttribute(34, "ValueExpression", (Expression<Func<string>>)(() => SetPasswordInput.Password));
                formBuilder.CloseComponent();
                formBuilder.OpenComponent<ValidationMessage<string>>(35);
                formBuilder.AddAttribute(36, "For", (Expression<Func<string>>)(() => SetPasswordInput.Password));
                formBuilder.CloseComponent();
                formBuilder.CloseElement();
                formBuilder.CloseElement();

                formBuilder.OpenElement(37, "div");
                formBuilder.AddMarkupContent(38, "<label class=\"form-label\">Confirm Password</label>");
                formBuilder.OpenElement(39, "div");
                formBuilder.AddAttribute(40, "class", "relative");
                formBuilder.OpenComponent<InputText>(41);
                formBuilder.AddAttribute(42, "type", "password");
                formBuilder.AddAttribute(43, "tabindex", "2");
                formBuilder.AddAttribute(44, "class", "form-input");
                formBuilder.AddAttribute(45, "placeholder", "Confirm Password");
                formBuilder.AddAttribute(46, "aria-label", "Confirm Password");
                // The confirm field binds to RePassword the same way and has its own validation
                // message.
                formBuilder.AddAttribute(47, "Value", SetPasswordInput.RePassword);
                formBuilder.AddAttribute(48, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SetPasswordInput.RePassword = value));
                formBuilder.AddAttribute(49, "ValueExpression", (Expression<Func<string>>)(() => SetPasswordInput.RePassword));
                formBuilder.CloseComponent();
                formBuilder.OpenComponent<ValidationMessage<string>>(50);
                formBuilder.AddAttribute(51, "For", (Expression<Func<string>>)(() => SetPasswordInput.RePassword));
                formBuilder.CloseComponent();
                formBuilder.CloseElement();
                formBuilder.CloseElement();

                formBuilder.OpenComponent<Button>(52);
                // Shows the button as busy while the command cannot execute, such as during a
                // running submission.
                formBuilder.AddAttribute(53, "IsBusy", ResetPasswrodCommand.IsDisabled());
                formBuilder.AddAttribute(54, "Class", "btn btn-md btn-secondary w-full");
                formBuilder.AddAttribute(55, "ButtonType", ButtonType.Submit);
                formBuilder.AddAttribute(56, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(57, "Reset")));
                formBuilder.CloseComponent();
            }));
            elseBuilder.CloseComponent();

            elseBuilder.CloseElement();
            elseBuilder.CloseElement();
        }));
        builder.CloseComponent();
    }
}
