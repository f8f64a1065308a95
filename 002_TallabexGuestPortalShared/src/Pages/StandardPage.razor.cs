using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.Cms.Pages;

namespace Tallabex.GuestPortal.Shared.Pages;

public sealed partial class StandardPage : ContentPage<StandardPageDto>
{
    // The site root ("/") has no slug: its own permalink lets a later arrival at it load the home page again.
    protected override string? Permalink => Slug ?? "/";
}
