/*
 * Drives a Blazor page for choosing standard and kids drink packages for a preorder held in the
 * cascaded store. Initialisation reads the custom beverage quantity setting and subscribes to
 * timer expiry, store changes, basket count and both selected package ids so the view re-renders.
 * It may also preselect the first filtered drink package. SelectPackageAsync keeps the basket item
 * and the store's selected package in step, and OpenMenuView shows a package's menu in a modal.
 * Each subscription is registered with DisposeWith(this).
 */
using System.Reactive.Linq;
using Microsoft.AspNetCore.Components;
using Tallabex.AspNetCore.WebAssembly.Settings;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.GuestPortal.Orders.Dtos;
using Tallabex.GuestPortal.Shared.Models;
using Tallabex.GuestPortal.Shared.Pages.Orders.Modals;
using Tallabex.GuestPortal.Shared.Stores;
using Tallabex.Ordering.SuiteOrders;
using static Tallabex.GuestPortal.Shared.Stores.PreorderStore;
using Tallabex.Ordering.EventsStashes;
using static Tallabex.GuestPortal.Shared.Stores.PreorderStore;
using Tallabex.GuestPortal.Shared.Events;
using Reactive.Bindings.Notifiers;

namespace Tallabex.GuestPortal.Shared.Pages.Orders;

public partial class BeverageView : BaseView
{
    [CascadingParameter(Name = "Menu")] public PreorderStore Menu { get; set; } = null!;
    [Inject] public IMessageBroker MessageBroker { get; set; } = null!;
    protected bool AllowBeverageQuantity;

    protected override async Task OnInitializedAsync()
    {
        AllowBeverageQuantity = await SettingProvider.GetAsync("CustomBeverageQuantity", false);
        MessageBroker.Subscribe<TimerExpired>(_ => InvokeStateHasChanged())
            .DisposeWith(this);
        Menu.Changed
            .Subscribe(_ => InvokeStateHasChanged())
            .DisposeWith(this);

        Menu.BasketCount
           .Subscribe(_ => InvokeStateHasChanged())
           .DisposeWith(this);
        // Preselection applies only to flat-rate stashes that hide the "none" choice, or to brand
        // stashes whose beverages are inclusive.
        if ((Menu.Type == StashTypeEnum.FlatRate && !Menu.ShowNoneForPackages) ||
             (Menu.Type == StashTypeEnum.Brands && Menu.Stash.BeverageInclusive))
        {
            // This runs only when no drink package is chosen and ordering has not expired. An
            // empty filtered list passes null, which removes any standard drinks item.
            if (!Menu.DrinkMenuOptionId.Value.HasValue && !Menu.DrinkOrderExpired)
                await SelectPackageAsync(Menu.FilteredDrinkMenuOptions().FirstOrDefault());
        }
        // Both option lists are assigned only here, as a snapshot taken at initialisation.
        MenuOptions = Menu.FilteredDrinkMenuOptions().ToList();
        KidsMenuOptions = Menu.FilteredKidsDrinkMenuOptions().ToList();
        Observable.Merge<int?>(Menu.DrinkMenuOptionId, Menu.KidsDrinkMenuOptionId)
          .Subscribe(v => StateHasChanged()).DisposeWith(this);
        await base.OnInitializedAsync();
    }

    protected List<PackageDto> MenuOptions = new List<PackageDto>();
    protected List<PackageDto> KidsMenuOptions = new List<PackageDto>();
    protected Task SelectPackageAsync(PackageDto? package)
    {
        // Once drink ordering has expired, neither the basket nor the selection changes.
        if (Menu.DrinkOrderExpired)
            return Task.CompletedTask;

        if (package == null)
        {
            var existingItem = Menu.Basket.FirstOrDefault(i => i.Type == SuitePackageTypeEnum.StandardDrinks);
            if (existingItem != null)
                Menu.RemoveItem(existingItem);
        }
        else
        {
            // Standard drinks are capped at guests attending, and any other type at kids
            // attending, with null counting as 0. For example, 6 guests gives Min 1 and Max 6.
            int maxQuantity = package.Type == SuitePackageTypeEnum.StandardDrinks ? Menu.GuestsAttending.Value : Menu.KidsAttending.Value.GetValueOrDefault();
            var basketItem = new BasketItemModel(package, maxQuantity)
            {
                Min = 1,
                Max = maxQuantity
            };
            // An item of the same package type is replaced rather than added a second time.
            var existing = Menu.Basket.FirstOrDefault(i => i.Type == package.Type);
            if (existing != null)
                Menu.ReplaceOrAddItem(existing, basketItem);
            else
                Menu.AddItem(basketItem);
        }
        // A null package clears the standard selection, and the kids selection changes only when a
        // kids package is passed.
        if (package is null || package.Type == SuitePackageTypeEnum.StandardDrinks)
        {
            Menu.SelectDrinkPackage(package);
        }
        if (package?.Type == SuitePackageTypeEnum.KidsDrinks)
        {
            Menu.SelectKidsDrinkPackage(package);
        }
        return Task.CompletedTask;
    }
    protected Task OpenMenuView(PackageDto package)
    {
        var parameters = new DialogParameters
        {
            ["Package"] = package
        };
        // The modal takes the package name as its title and receives the package under the
        // "Package" key.
        ModalService.Show<BeverageMenuModal>(package.Name, parameters, new DialogOptions { MaxWidth = "lg" });
        return Task.CompletedTask;
    }
}
