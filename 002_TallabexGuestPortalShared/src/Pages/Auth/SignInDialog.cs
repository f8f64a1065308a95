/*
 * Renders a sign-in dialog that switches between a login form and a forgotten-password view using
 * the private Tab value, and signs the guest in through IAuthService. A valid form submit runs
 * LoginCommand, whose subscriber OnSubmit calls SignInAsync with the form's LoginInput. After that
 * it navigates to accept-terms or set-password, or closes the dialog. OnInitialized seeds Tab from
 * DefaultTab, widens the dialog options and, outside hospitality mode, turns off e-mail validation
 * for the user name. The markup is built by hand with RenderTreeBuilder, with the outer Dialog
 * component wrapping BuildDialogContent as its child content.
 */
using System;
using System.Linq.Expressions;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.ExceptionHandling;
using Tallabex.GuestPortal.Shared.Extensions;
using Reactive.Bindings;
using Tallabex.GuestPortal.Services;
using Tallabex.GuestPortal.Shared.Helpers;
using Tallabex.GuestPortal.Shared.Icons;
using Tallabex.GuestPortal.Users.Dtos;

namespace Tallabex.GuestPortal.Shared.Pages.Auth
{
    public sealed class SignInDialog : BaseDialogView
    {
        /// <summary>
        /// Runs OnSubmit on each execution. It is created in the constructor, so it exists before
        /// the first render reads IsDisabled() for the Login button's busy state.
        /// </summary>
        private readonly AsyncReactiveCommand LoginCommand;

        /// <summary>
        /// Read only once, in OnInitialized. 0 shows the login form, 1 shows the forgotten-password
        /// view, and any other value shows just the header.
        /// </summary>
        [Parameter] public int DefaultTab { get; set; }

        [Inject] private UrlHelper UrlHelper { get; set; }

        [Inject] private IAuthService AuthService { get; set; }

        /// <summary>
        /// Switched between 0 and 1 by the "Forgotten password?" and back-to-Login buttons. Each
        /// change re-renders because the click callbacks are created with this component as
        /// receiver.
        /// </summary>
        private int Tab { get; set; }

        /// <summary>
        /// One instance stays bound to the form for the dialog's lifetime. Its user name survives
        /// failed attempts, while OnSubmit clears its password after every attempt.
        /// </summary>
        private LoginDto LoginInput { get; } = new LoginDto(string.Empty, string.Empty, false, true);

        private string Title { get; set; } = "Welcome home!";

        public SignInDialog()
        {
            // DisposeWith adds the subscription to the CompositeDisposable obtained by casting
            // this, so it is released together with the component's other disposables.
            LoginCommand = new AsyncReactiveCommand()
                .WithSubscribe(OnSubmit)
                .DisposeWith((CompositeDisposable)this);
        }

        protected override void OnInitialized()
        {
            Tab = DefaultTab;

            // The with expression copies the current options and overrides only these three. Any
            // other option the caller set, such as the closing callbacks read in OnSubmit, is
            // kept.
            Dialog.SetOptions(Dialog.Options with
            {
                MaxWidth = "md",
                NoHeader = true,
                FullWidth = true
            });

            // Outside hospitality mode the field accepts a user name as well as an e-mail,
            // matching the labels built in BuildDialogContent, so the e-mail check on LoginInput
            // is switched off.
            if (!IsHospitality())
            {
                LoginInput.IgnoreEmailValidation = true;
            }

            base.OnInitialized();
        }

        private async Task OnSubmit()
        {
            try
            {
                IsProcessing.TurnOn();

                var result = await AuthService.SignInAsync(LoginInput, string.Empty, TokenSource.Token);

                // A null result and a result with a null or empty access token both count as a
                // failed login. The thrown exception is caught by this method's own catch block
                // and shown as a warning-level alert.
                if (string.IsNullOrEmpty(result?.AccessToken))
                {
                    throw new UserFriendlyException("Invalid Login!", null, null, null, LogLevel.Warning);
                }

                // The terms check runs before the first-login check, so a guest who needs both is
                // sent to accept-terms first. Either branch navigates away before cancelling the
                // dialog. CloseAsync runs only when neither branch applies.
                if (!result.HasAgreedToTermsAndConditions)
                {
                    Navigation.NavigateTo("accept-terms");
                    await Dialog.CancelAsync();
                }
                else if (!result.HasCompletedFirstLogin)
                {
                    Navigation.NavigateTo("set-password");
                    await Dialog.CancelAsync();
                }
                else
                {
                    await Dialog.CloseAsync();
                }

                // After a successful sign-in the busy flag is cleared only when no closing
                // callback is set. With OnSuccessClosing or OnClosing present it stays on, so the
                // Login button keeps showing as busy.
                if (Dialog.Options.OnSuccessClosing == null && Dialog.Options.OnClosing == null)
                {
                    IsProcessing.TurnOff();
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the invalid-login exception above, clears the busy flag
                // before the alert, so the button becomes usable again.
                IsProcessing.TurnOff();
                await this.AlertErrorAsync(ex, null);
            }
            finally
            {
                // Runs on success and failure alike, so the password never stays in the bound
                // model after an attempt. For example, a wrong password leaves the user name
                // filled and the password field empty.
                LoginInput.Password = string.Empty;
            }
        }

        /// <summary>
        /// Sequence numbers are literal constants so the renderer can match frames between renders.
        /// The two Tab branches use separate ranges.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Tallabex.AspNetCore.WebAssembly.Theming.Components.Dialog>(0);
            builder.AddAttribute(1, "DisableSidePadding", true);
            builder.AddAttribute(2, "Style", "max-height: fit-content");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildDialogContent);
            builder.CloseComponent();
        }

        private void BuildDialogContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "space-y-6");

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "login-header rounded-t-default p-9 lg:p-11 bg-surface-primary text-surface-primary-text relative");

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "w-16 h-auto mx-auto flex items-center justify-center logo");
            builder.OpenComponent<Image>(10);
            builder.AddAttribute(11, "class", "max-h-20");
            // Each ?. step yields null when a link in the chain is missing, and that null is
            // passed on to ToImageUrl.
            builder.AddAttribute(12, "Src", UrlHelper.ToImageUrl(ContentStore.Site.Value?.Content?.Settings?.LoginLogo?.Media?.PublicUrl));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(14, "h2");
            builder.AddAttribute(15, "class", "my-4 font-bold text-center uppercase");
            builder.AddContent(16, Title);
            builder.CloseElement();

            builder.OpenElement(18, "button");
            builder.AddAttribute(19, "type", "button");
            builder.AddAttribute(20, "class", "absolute right-4 top-4");
            builder.AddAttribute(21, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
            builder.AddMarkupContent(22, "<i class=\"fas fa-times cursor-pointer text-xl hover:opacity-50 transition\"></i>");
            builder.CloseElement();

            builder.CloseElement();

            // Only the values 0 and 1 render a body; the header above is shown for every Tab.
            if (Tab == 0)
            {
                builder.OpenComponent<EditForm>(23);
                builder.AddAttribute(24, "Model", LoginInput);
                builder.AddAttribute(25, "class", "space-y-8 px-5 lg:px-14 pb-8");
                // OnValidSubmit fires only after validation passes. It goes through LoginCommand
                // rather than calling OnSubmit directly, so a submit uses the same command whose
                // state IsDisabled() reports for the button.
                builder.AddAttribute(26, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, () => LoginCommand.ExecuteAsync()));
                builder.AddAttribute(27, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
                {
                    // Placed inside the EditForm so it picks up the cascading EditContext for
                    // LoginInput. The ValidationMessage components below show its results per
                    // field.
                    formBuilder.OpenComponent<FluentValidationValidator>(28);
                    formBuilder.CloseComponent();

                    formBuilder.OpenComponent<PageAlert>(30);
                    formBuilder.CloseComponent();

                    formBuilder.AddMarkupContent(32, "<h4>Login</h4>");

                    formBuilder.OpenElement(33, "div");
                    formBuilder.OpenElement(34, "label");
                    formBuilder.AddAttribute(35, "for", "username");
                    formBuilder.AddAttribute(36, "class", "form-label");
                    // The label, placeholder and aria-label all switch on IsHospitality(),
                    // matching the validation choice made in OnInitialized.
                    formBuilder.AddContent(37, IsHospitality() ? "E-mail" : "Username or E-Mail");
                    formBuilder.CloseElement();

                    formBuilder.OpenElement(39, "div");
                    formBuilder.AddAttribute(40, "class", "input-validation");
                    formBuilder.OpenComponent<InputText>(41);
                    formBuilder.AddAttribute(42, "id", "username");
                    formBuilder.AddAttribute(43, "name", "username");
                    formBuilder.AddAttribute(44, "type", "text");
                    formBuilder.AddAttribute(45, "class", "form-input");
                    formBuilder.AddAttribute(46, "placeholder", IsHospitality() ? "E-mail*" : "Username or E-Mail*");
                    formBuilder.AddAttribute(47, "aria-label", IsHospitality() ? "E-mail" : "Username or E-Mail");
                    formBuilder.AddAttribute(48, "Value", LoginInput.UserName);
                    formBuilder.AddAttribute(49, "ValueChanged", EventCallback.Factory.Create<string>(this, value => LoginInput.UserName = value));
                    // InputText needs ValueExpression to identify the bound field for validation.
                    // ValueChanged writes the typed text back into LoginInput.
                    formBuilder.AddAttribute(50, "ValueExpression", (Expression<Func<string>>)(() => LoginInput.UserName));
                    formBuilder.CloseComponent();
                    formBuilder.OpenComponent<ValidationMessage<string>>(52);
                    formBuilder.AddAttribute(53, "For", (Expression<Func<string>>)(() => LoginInput.UserName));
                    formBuilder.CloseComponent();
                    formBuilder.CloseElement();
                    formBuilder.CloseElement();

                    formBuilder.OpenElement(55, "div");
                    formBuilder.AddMarkupContent(56, "<label for=\"password\" class=\"form-label\">Password</label>");
                    formBuilder.OpenElement(57, "div");
                    formBuilder.AddAttribute(58, "class", "relative");
                    formBuilder.OpenComponent<InputText>(59);
                    formBuilder.AddAttribute(60, "id", "password");
                    formBuilder.AddAttribute(61, "name", "password");
                    formBuilder.AddAttribute(62, "type", "password");
                    formBuilder.AddAttribute(63, "class", "form-input");
                    formBuilder.AddAttribute(64, "placeholder", "Password*");
                    formBuilder.AddAttribute(65, "aria-label", "Password");
                    formBuilder.AddAttribute(66, "Value", LoginInput.Password);
                    formBuilder.AddAttribute(67, "ValueChanged", EventCallback.Factory.Create<string>(this, value => LoginInput.Password = value));
                    formBuilder.AddAttribute(68, "ValueExpression", (Expression<Func<string>>)(() => LoginInput.Password));
                    formBuilder.CloseComponent();
                    formBuilder.OpenComponent<ValidationMessage<string>>(70);
                    formBuilder.AddAttribute(71, "For", (Expression<Func<string>>)(() => LoginInput.Password));
                    formBuilder.CloseComponent();
                    formBuilder.CloseElement();
                    formBuilder.CloseElement();

                    formBuilder.OpenElement(73, "div");
                    formBuilder.AddAttribute(74, "class", "flex items-center");
                    formBuilder.OpenComponent<Button>(75);
                    // Changes only the tab; LoginInput keeps its user name while the
                    // forgotten-password view is shown.
                    formBuilder.AddAttribute(76, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Tab = 1));
                    formBuilder.AddAttribute(77, "Class", "text-sm underline ml-auto");
                    formBuilder.AddAttribute(78, "ChildContent", (RenderFragment)(contentBuilder =>
                        contentBuilder.AddMarkupContent(79, "Forgotten password?")));
                    formBuilder.CloseComponent();
                    formBuilder.CloseElement();

                    formBuilder.OpenElement(81, "div");
                    formBuilder.AddAttribute(82, "class", "grid mt-auto");
                    formBuilder.OpenComponent<Button>(83);
                    // Shows the button as busy while the command reports disabled or while
                    // IsProcessing is on. After a success with closing callbacks set, IsProcessing
                    // stays on.
                    formBuilder.AddAttribute(84, "IsBusy", LoginCommand.IsDisabled() || IsProcessing.Value);
                    formBuilder.AddAttribute(85, "Class", "btn btn-md btn-secondary w-full");
                    // Submit type sends the click through EditForm validation and then to
                    // OnValidSubmit.
                    formBuilder.AddAttribute(86, "ButtonType", ButtonType.Submit);
                    formBuilder.AddAttribute(87, "ChildContent", (RenderFragment)(contentBuilder =>
                        contentBuilder.AddMarkupContent(88, "Login")));
                    formBuilder.CloseComponent();
                    formBuilder.CloseElement();
                }));
                builder.CloseComponent();
            }
            else if (Tab == 1)
            {
                builder.OpenElement(89, "div");
                builder.AddAttribute(90, "class", "px-5 lg:px-14");
                builder.OpenComponent<Button>(91);
                // Returns to the login form, which is rebuilt from LoginInput, so a typed user
                // name reappears.
                builder.AddAttribute(92, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Tab = 0));
                builder.AddAttribute(93, "Class", "pb-0.5 border-b-2 flex items-center gap-2 font-button text-button uppercase h-6 border-surface-primary-text w-fit");
                builder.AddAttribute(94, "ChildContent", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenElement(95, "svg");
                    contentBuilder.AddAttribute(96, "class", "w-3 h-3 rotate-90");
                    contentBuilder.OpenElement(97, "use");
                    contentBuilder.AddAttribute(98, "href", CustomIcons.ChevronDownTiny);
                    contentBuilder.CloseElement();
                    contentBuilder.CloseElement();
                    contentBuilder.AddMarkupContent(99, "Login");
                }));
                builder.CloseComponent();
                builder.CloseElement();

                // Receives no parameters from this dialog.
                builder.OpenComponent<ForgotPasswordView>(100);
                builder.CloseComponent();
            }

            builder.CloseElement();
        }
    }
}
