namespace Tallabex.GuestPortal.Shared.Pages.Auth;

/// <summary>The tabs of the sign-in dialog, as its DefaultTab numbers them.</summary>
public static class TabView
{
    public const int SignIn = 0;
}
