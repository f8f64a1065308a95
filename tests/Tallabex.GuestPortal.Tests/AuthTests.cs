/*
 * Drives sign-in, sign-out, first login and both password-reset pages through the anonymous
 * layout. Each outcome is checked twice: on the client, in the markup or navigation URI, and on
 * the server, in the guest records and tokens held by Server.Store. The constructor sets an
 * interactive WebAssembly renderer and installs LocalStorage, so the token the portal writes with
 * setItem is the one its next getItem returns. The On helper finds an element and acts on it in
 * one dispatcher call. Tests that submit a form twice keep the same rendered layout between
 * attempts.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Tallabex.GuestPortal.Shared.Layout;
using Tallabex.GuestPortal.Shared.Pages.Auth;
using Tallabex.GuestPortal.Shared.Pages.TermsAndConditions;

namespace Tallabex.GuestPortal.Tests;

/// <summary>Sign in and out, forgotten and reset passwords, terms and first password.</summary>
public class AuthTests : PortalContext
{
    public AuthTests() : base()
    {
        // The storage handler is registered here, before any render, so it catches the portal's
        // first localStorage call. Until something is stored, getItem answers null.
        SetRendererInfo(new RendererInfo("WebAssembly", true));
        JSInterop.AddInvocationHandler(Storage = new LocalStorage(JSInterop));
    }

    private LocalStorage Storage { get; }

    private NavigationManager Navigation => Services.GetRequiredService<NavigationManager>();

    /// <summary>Finds the element and acts on it on the renderer's dispatcher, so no re-render of the layout comes in between.</summary>
    private static Task On(IRenderedComponent<AnonymousLayout> cut, string selector, Action<AngleSharp.Dom.IElement> act)
        => cut.InvokeAsync(() => act(cut.Find(selector)));

    /// <summary>
    /// Fills in and submits the sign-in page but does not wait for the result; the caller asserts
    /// on the returned layout or on the URI. The ten-second wait covers the time before the form
    /// appears.
    /// </summary>
    private async Task<IRenderedComponent<AnonymousLayout>> SignInThroughThePageAsync(string email, string password)
    {
        var page = RenderInLayout(Page<SignInPage>());
        page.WaitForElement("#username", TimeSpan.FromSeconds(10));
        await On(page, "#username", e => e.Change(email));
        await On(page, "#password", e => e.Change(password));
        await On(page, "form", e => e.Submit());
        return page;
    }

    [Fact]
    public async Task A_wrong_password_is_refused_and_a_seeded_guest_signs_in_as_that_user()
    {
        await StartAsync();
        // The returnUrl is encoded. After sign-in, the URI must end with its decoded form,
        // /profile/invoices.
        Navigation.NavigateTo("/auth/login?returnUrl=%2Fprofile%2Finvoices");

        var page = await SignInThroughThePageAsync("guest@example.com", "Wrong1234");
        page.WaitForAssertion(() => Assert.Contains("Invalid Login!", page.Markup), TimeSpan.FromSeconds(10));

        // Only the password is changed, so the second submit reuses the e-mail typed on the first
        // attempt.
        await On(page, "#password", e => e.Change("Password1!"));
        await On(page, "form", e => e.Submit());

        await EventuallyAsync(() => Assert.EndsWith("/profile/invoices", Navigation.Uri));
        var state = await Services.GetRequiredService<AuthenticationStateProvider>().GetAuthenticationStateAsync();
        // The expected name is the e-mail and the expected role is Guest, the values IssueToken
        // writes into the unique_name, email and role claims.
        Assert.Equal("guest@example.com", state.User.Identity!.Name);
        Assert.True(state.User.IsInRole("Guest"));
    }

    [Fact]
    public async Task Signing_out_from_the_header_menu_signs_the_guest_out_here_and_on_the_server()
    {
        await StartAsync();
        // Signs in through IAuthService rather than the page, so the access token is at hand for
        // the server-side check at the end.
        var token = (await Services.GetRequiredService<Tallabex.GuestPortal.Services.IAuthService>()
            .SignInAsync(new("guest@example.com", "Password1!", false, true), string.Empty)).AccessToken;
        var layout = RenderInLayout(b => b.AddContent(0, "page body"));
        layout.WaitForAssertion(() => Assert.Contains("Hello Alex Morgan", layout.Markup), TimeSpan.FromSeconds(10));

        await On(layout, ".dropdown-trigger", e => e.Click());
        // Single requires exactly one Logout item in the opened menu. Finding it and clicking it
        // happen in the same dispatcher call.
        await layout.InvokeAsync(() => layout.FindAll("[role=menu] button").Single(b => b.TextContent.Trim() == "Logout").Click());

        layout.WaitForAssertion(() => Assert.DoesNotContain("Hello Alex Morgan", layout.Markup), TimeSpan.FromSeconds(10));
        var state = await Services.GetRequiredService<AuthenticationStateProvider>().GetAuthenticationStateAsync();
        Assert.False(state.User.Identity!.IsAuthenticated);
        // Signing out must do two things. It must clear the stored token, which LocalStorage sets
        // to null on removeItem. It must also end the token on the server, so GuestOfToken no
        // longer finds a guest for it.
        Assert.Null(Storage.Token);
        Assert.Null(Server.Store.GuestOfToken(token));
    }

    [Fact]
    public async Task A_first_login_accepts_the_terms_then_sets_the_password()
    {
        await StartAsync();
        // The test keeps the seeded guest object and reads its flags and password after each step,
        // because that object is where the server's changes show up.
        var guest = Server.Store.Seed.Guests.Single(g => g.Email == "new@example.com");

        await SignInThroughThePageAsync("new@example.com", "Password1!");
        await EventuallyAsync(() => Assert.EndsWith("/accept-terms", Navigation.Uri));
        var terms = RenderInLayout(Page<TermsAndConditionsAcceptPage>());
        terms.WaitForAssertion(() => Assert.Contains("the venue's hospitality terms", terms.Markup), TimeSpan.FromSeconds(10));
        await On(terms, "#AcceptTerms", e => e.Change(true));
        await On(terms, "form", e => e.Submit());

        await EventuallyAsync(() => Assert.EndsWith("/set-password", Navigation.Uri));
        Assert.True(guest.HasAgreedToTermsAndConditions);
        var setPassword = RenderInLayout(Page<TermsSetPasswordPage>());
        setPassword.WaitForElement("form", TimeSpan.FromSeconds(10));
        await On(setPassword, "input[placeholder='New Password']", e => e.Change("Newpass123"));
        // The confirmation differs from the new password by one character, so the first submit
        // must be refused with the mismatch message.
        await On(setPassword, "input[placeholder='Confirm Password']", e => e.Change("Newpass12"));
        await On(setPassword, "form", e => e.Submit());
        setPassword.WaitForAssertion(() => Assert.Contains("The passwords do not match.", setPassword.Markup));
        await On(setPassword, "input[placeholder='Confirm Password']", e => e.Change("Newpass123"));
        await On(setPassword, "form", e => e.Submit());

        await EventuallyAsync(() => Assert.True(guest.HasCompletedFirstLogin));
        // The first login only counts as complete once the new password has been saved on the
        // guest.
        Assert.Equal("Newpass123", guest.Password);
    }

    [Fact]
    public async Task A_forgotten_password_link_resets_the_password_once()
    {
        await StartAsync();
        var guest = Server.Store.Seed.Guests.Single(g => g.Email == "guest@example.com");
        var forgot = RenderInLayout(Page<ForgotPasswordView>());
        forgot.WaitForElement("#Email", TimeSpan.FromSeconds(10));
        await On(forgot, "#Email", e => e.Change("guest@example.com"));
        await On(forgot, "form", e => e.Submit());
        forgot.WaitForAssertion(() => Assert.Contains("Password reset link was sent successfully", forgot.Markup), TimeSpan.FromSeconds(10));
        // The token is read from the guest record that the forgotten-password request filled, and
        // it is used to build the link the reset page is opened with.
        var token = guest.PasswordResetToken!;

        Navigation.NavigateTo($"/reset-password?UserId={guest.Id}&ResetToken={token}");
        var reset = RenderInLayout(Page<ResetPasswordPage>());
        reset.WaitForElement("#Password", TimeSpan.FromSeconds(10));
        await On(reset, "#Password", e => e.Change("Another123"));
        await On(reset, "#ConfirmPassword", e => e.Change("Another123"));
        await On(reset, "form", e => e.Submit());

        await EventuallyAsync(() => Assert.Equal("Another123", guest.Password));
        // A successful reset uses up the token, so the same link cannot be used to reset again.
        Assert.Null(guest.PasswordResetToken);
        // Restores the seeded password that the other tests sign in with.
        guest.Password = "Password1!";
    }

    [Fact]
    public async Task An_unknown_or_used_reset_token_is_refused_by_both_reset_pages()
    {
        await StartAsync();
        var guest = Server.Store.Seed.Guests.Single(g => g.Email == "guest@example.com");

        Navigation.NavigateTo($"/reset-password?UserId={guest.Id}&ResetToken=not-a-token");
        var reset = RenderInLayout(Page<ResetPasswordPage>());
        // The reset page checks the token as soon as it opens, before any input. The reset-login
        // page below reports a bad token only after a submit.
        reset.WaitForAssertion(() => Assert.Contains("Token is invalid or expired", reset.Markup), TimeSpan.FromSeconds(10));

        Navigation.NavigateTo("/reset/login?ResetToken=not-a-token");
        var resetLogin = RenderInLayout(Page<ResetLoginPage>());
        resetLogin.WaitForElement("#Password", TimeSpan.FromSeconds(10));
        await On(resetLogin, "#Password", e => e.Change("Another123"));
        await On(resetLogin, "#ConfirmPassword", e => e.Change("Another123"));
        await On(resetLogin, "form", e => e.Submit());
        resetLogin.WaitForAssertion(() => Assert.Contains("Your token is missing or expired!", resetLogin.Markup), TimeSpan.FromSeconds(10));
        // Neither refused reset may change the seeded password.
        Assert.Equal("Password1!", guest.Password);
    }

    /// <summary>The browser's local storage: what the portal stores with setItem or removes, getItem answers.</summary>
    private sealed class LocalStorage : JSRuntimeInvocationHandler
    {
        /// <summary>
        /// A setup for getItem with the access_token key only. Its result is replaced on every
        /// store or remove, so later reads see the latest value.
        /// </summary>
        private readonly JSRuntimeInvocationHandler<string?> _getItem;

        /// <summary>
        /// The predicate catches setItem and removeItem, and the false argument marks this as a
        /// handler that does not catch every other call.
        /// </summary>
        public LocalStorage(BunitJSInterop js) : base(i => i.Identifier is "localStorage.setItem" or "localStorage.removeItem", false)
            => _getItem = js.Setup<string?>("localStorage.getItem", "access_token").SetResult(null);

        public string? Token { get; private set; }

        protected override Task<Microsoft.JSInterop.Infrastructure.IJSVoidResult> HandleAsync(JSRuntimeInvocation invocation)
        {
            // setItem carries the key at index 0 and the value at index 1. Any removeItem clears
            // the token.
            Token = invocation.Identifier == "localStorage.setItem" ? (string?)invocation.Arguments[1] : null;
            _getItem.SetResult(Token);
            var handled = base.HandleAsync(invocation);
            // Completes the void call, so the portal's await of setItem or removeItem returns.
            SetVoidResult();
            return handled;
        }
    }
}
