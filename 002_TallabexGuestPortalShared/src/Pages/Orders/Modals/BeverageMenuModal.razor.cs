/*
 * Shows a package's drink items in a dialog with a maximum width of 780. On startup it reads the
 * currency sign and the setting that controls whether item prices are shown for the consumption
 * bar, then exposes the package's items as a queryable for the view to bind to.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Tallabex.AspNetCore.WebAssembly.Animation;
using Tallabex.AspNetCore.WebAssembly.Settings;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.GuestPortal.Orders.Dtos;
using Tallabex.Grid.Blazor;
using Tallabex.Models;
using Tallabex.Ordering.Menus.Dtos;

namespace Tallabex.GuestPortal.Shared.Pages.Orders.Modals;

public partial class BeverageMenuModal : BaseDialogView
{
    private IQueryable<DrinkPackageItemDto> items;
    private string CurrencySign;
    private bool ShowItemPriceForConsumptionBar;
    /// <summary>
    /// Static, so every instance of this dialog shares one options object.
    /// </summary>
    private static DialogOptions DialogOptions = new() { MaxWidth = 780 };

    [Parameter]
    public PackageDto Package { get; set; }

    protected override void OnInitialized()
    {
        // Runs synchronously, so the width applies before the async settings lookups below
        // complete.
        Dialog.SetOptions(DialogOptions);
        base.OnInitialized();
    }

    protected override async Task OnInitializedAsync()
    {
        CurrencySign = await SettingProvider.GetOrNullAsync("CurrencySign");
        // False is passed as the fallback value for this setting.
        ShowItemPriceForConsumptionBar = await SettingProvider.GetAsync("ShowItemPriceForConsumptionBar", false);

        // Requires Package to be set; a null Package here throws a NullReferenceException.
        items = Package.Items.AsQueryable();
        await base.OnInitializedAsync();
    }
}
