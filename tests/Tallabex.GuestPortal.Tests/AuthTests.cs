using Bunit.TestDoubles;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Tallabex.GuestPortal.Shared.Layout;
using Tallabex.GuestPortal.Shared.Pages.Auth;
using Tallabex.GuestPortal.Shared.Pages.TermsAndConditions;

namespace Tallabex.GuestPortal.Tests;

/// <summary>Jobs 8-10: sign in and out, forgotten and reset passwords, terms and first password.</summary>
public class AuthTests : PortalContext
{
    public AuthTests(ServerFixture server) : base(server)
    {
        SetRendererInfo(new RendererInfo("WebAssembly", true));
        JSInterop.AddInvocationHandler(new LocalStorage(JSInterop));
    }

    private NavigationManager Navigation => Services.GetRequiredService<NavigationManager>();

    /// <summary>The page in the layout, as the router shows it.</summary>
    private IRenderedComponent<AnonymousLayout> RenderPage<TPage>() where TPage : IComponent
        => Render<AnonymousLayout>(p => p.Add(l => l.Body, b => { b.OpenComponent<TPage>(0); b.CloseComponent(); }));

    private IRenderedComponent<AnonymousLayout> SignInThroughThePage(string email, string password)
    {
        var page = RenderPage<SignInPage>();
        page.WaitForElement("#username", TimeSpan.FromSeconds(10));
        page.Find("#username").Change(email);
        page.Find("#password").Change(password);
        page.Find("form").Submit();
        return page;
    }

    [Fact]
    public async Task A_wrong_password_is_refused_and_a_seeded_guest_signs_in_as_that_user()
    {
        await StartAsync();
        Navigation.NavigateTo("/auth/login?returnUrl=%2Fprofile%2Finvoices");

        var page = SignInThroughThePage("guest@example.com", "Wrong1234");
        page.WaitForAssertion(() => Assert.Contains("Invalid Login!", page.Markup), TimeSpan.FromSeconds(10));

        page.Find("#password").Change("Password1!");
        page.Find("form").Submit();

        page.WaitForAssertion(() => Assert.EndsWith("/profile/invoices", Navigation.Uri), TimeSpan.FromSeconds(10));
        var state = await Services.GetRequiredService<AuthenticationStateProvider>().GetAuthenticationStateAsync();
        Assert.Equal("guest@example.com", state.User.Identity!.Name);
        Assert.True(state.User.IsInRole("Guest"));
    }

    [Fact]
    public async Task Signing_out_from_the_header_menu_signs_the_guest_out_here_and_on_the_server()
    {
        await StartAsync();
        var token = (await Services.GetRequiredService<Tallabex.GuestPortal.Services.IAuthService>()
            .SignInAsync(new("guest@example.com", "Password1!", false, true), string.Empty)).AccessToken;
        var layout = Render<AnonymousLayout>(p => p.Add(l => l.Body, b => b.AddContent(0, "page body")));
        layout.WaitForAssertion(() => Assert.Contains("Hello Alex Morgan", layout.Markup), TimeSpan.FromSeconds(10));

        layout.Find(".dropdown-trigger").Click();
        layout.FindAll("button").First(b => b.TextContent.Trim() == "Logout").Click();

        layout.WaitForAssertion(() => Assert.DoesNotContain("Hello Alex Morgan", layout.Markup), TimeSpan.FromSeconds(10));
        var state = await Services.GetRequiredService<AuthenticationStateProvider>().GetAuthenticationStateAsync();
        Assert.False(state.User.Identity!.IsAuthenticated);
        Assert.Null(Server.Store.GuestOfToken(token));
    }

    [Fact]
    public async Task A_first_login_accepts_the_terms_then_sets_the_password()
    {
        await StartAsync();
        var guest = Server.Store.Seed.Guests.Single(g => g.Email == "new@example.com");

        SignInThroughThePage("new@example.com", "Password1!")
            .WaitForAssertion(() => Assert.EndsWith("/accept-terms", Navigation.Uri), TimeSpan.FromSeconds(10));
        var terms = RenderPage<TermsAndConditionsAcceptPage>();
        terms.WaitForElement("#AcceptTerms", TimeSpan.FromSeconds(10));
        Assert.Contains("the venue's hospitality terms", terms.Markup);
        terms.Find("#AcceptTerms").Change(true);
        terms.Find("form").Submit();

        terms.WaitForAssertion(() => Assert.EndsWith("/set-password", Navigation.Uri), TimeSpan.FromSeconds(10));
        Assert.True(guest.HasAgreedToTermsAndConditions);
        var setPassword = RenderPage<TermsSetPasswordPage>();
        setPassword.WaitForElement("form", TimeSpan.FromSeconds(10));
        setPassword.Find("input[placeholder='New Password']").Change("Newpass123");
        setPassword.Find("input[placeholder='Confirm Password']").Change("Newpass12");
        setPassword.Find("form").Submit();
        Assert.Contains("The passwords do not match.", setPassword.Markup);
        setPassword.Find("input[placeholder='Confirm Password']").Change("Newpass123");
        setPassword.Find("form").Submit();

        setPassword.WaitForAssertion(() => Assert.True(guest.HasCompletedFirstLogin), TimeSpan.FromSeconds(10));
        Assert.Equal("Newpass123", guest.Password);
    }

    [Fact]
    public async Task A_forgotten_password_link_resets_the_password_once()
    {
        await StartAsync();
        var guest = Server.Store.Seed.Guests.Single(g => g.Email == "guest@example.com");
        var forgot = RenderPage<ForgotPasswordView>();
        forgot.WaitForElement("#Email", TimeSpan.FromSeconds(10));
        forgot.Find("#Email").Change("guest@example.com");
        forgot.Find("form").Submit();
        forgot.WaitForAssertion(() => Assert.Contains("Password reset link was sent successfully", forgot.Markup), TimeSpan.FromSeconds(10));
        var token = guest.PasswordResetToken!;

        Navigation.NavigateTo($"/reset-password?UserId={guest.Id}&ResetToken={token}");
        var reset = RenderPage<ResetPasswordPage>();
        reset.WaitForElement("#Password", TimeSpan.FromSeconds(10)).Change("Another123");
        reset.Find("#ConfirmPassword").Change("Another123");
        reset.Find("form").Submit();

        reset.WaitForAssertion(() => Assert.Equal("Another123", guest.Password), TimeSpan.FromSeconds(10));
        Assert.Null(guest.PasswordResetToken);
        guest.Password = "Password1!";
    }

    [Fact]
    public async Task An_unknown_or_used_reset_token_is_refused_by_both_reset_pages()
    {
        await StartAsync();
        var guest = Server.Store.Seed.Guests.Single(g => g.Email == "guest@example.com");

        Navigation.NavigateTo($"/reset-password?UserId={guest.Id}&ResetToken=not-a-token");
        var reset = RenderPage<ResetPasswordPage>();
        reset.WaitForAssertion(() => Assert.Contains("Token is invalid or expired", reset.Markup), TimeSpan.FromSeconds(10));

        Navigation.NavigateTo("/reset/login?ResetToken=not-a-token");
        var resetLogin = RenderPage<ResetLoginPage>();
        resetLogin.WaitForElement("#Password", TimeSpan.FromSeconds(10));
        resetLogin.Find("#Password").Change("Another123");
        resetLogin.Find("#ConfirmPassword").Change("Another123");
        resetLogin.Find("form").Submit();
        resetLogin.WaitForAssertion(() => Assert.Contains("alert-danger", resetLogin.Markup), TimeSpan.FromSeconds(10));
        Assert.Equal("Password1!", guest.Password);
    }

    /// <summary>The browser's local storage: what the portal stores with setItem or removes, getItem answers.</summary>
    private sealed class LocalStorage : JSRuntimeInvocationHandler
    {
        private readonly JSRuntimeInvocationHandler<string?> _getItem;

        public LocalStorage(BunitJSInterop js) : base(i => i.Identifier is "localStorage.setItem" or "localStorage.removeItem", false)
            => _getItem = js.Setup<string?>("localStorage.getItem", "access_token").SetResult(null);

        protected override Task<Microsoft.JSInterop.Infrastructure.IJSVoidResult> HandleAsync(JSRuntimeInvocation invocation)
        {
            _getItem.SetResult(invocation.Identifier == "localStorage.setItem" ? (string?)invocation.Arguments[1] : null);
            var handled = base.HandleAsync(invocation);
            SetVoidResult();
            return handled;
        }
    }
}
