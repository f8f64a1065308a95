/*
 * Serves the "/venue-information" route as a content page whose slug starts as that same segment
 * and reverts to it whenever null is assigned.
 */
using Microsoft.AspNetCore.Components;
using Tallabex.AspNetCore.Components.Web;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.Cms.Models;
using Tallabex.Cms.Pages;
using Tallabex.GuestPortal.Shared.Components;
using Tallabex.GuestPortal.Shared.ContentManagement.Blocks;

namespace Tallabex.GuestPortal.Shared.Pages;

[Route("/venue-information")]
public sealed partial class AboutPage : ContentPage<AboutPageDto>
{
    private string _slug = "venue-information";

    public override string Slug
    {
        get => _slug;
        // A null assignment restores the default instead of storing null.
        set => _slug = value ?? "venue-information";
    }
}
