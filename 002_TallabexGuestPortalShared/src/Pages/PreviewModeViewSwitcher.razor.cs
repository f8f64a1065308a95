/*
 * Partial component that takes wrapped child content as a parameter and receives a content store
 * and a setting provider by injection.
 */
using Microsoft.AspNetCore.Components;
using Tallabex.AspNetCore.WebAssembly.Settings;
using Tallabex.GuestPortal.Shared.Stores;

namespace Tallabex.GuestPortal.Shared.Pages;

public partial class PreviewModeViewSwitcher : ComponentBase
{
    [Inject]
    private IContentStore ContentStore { get; set; } = default!;

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    [Inject]
    private ISettingProvider SettingProvider { get; set; } = default!;
}
