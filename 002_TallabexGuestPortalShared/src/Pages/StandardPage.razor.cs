using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.Cms.Pages;

namespace Tallabex.GuestPortal.Shared.Pages;

public sealed partial class StandardPage : ContentPage<StandardPageDto>
{
}
