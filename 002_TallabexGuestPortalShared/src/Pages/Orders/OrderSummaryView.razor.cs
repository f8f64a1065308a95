/*
 * Renders the preorder basket summary and reads and changes the cascaded PreorderStore named Menu.
 * On initialization it loads settings, works out whether the last-order deadline has passed, and
 * subscribes to timer and basket changes so the view re-renders. After the first render it scrolls
 * the summary body whenever items are added. The quantity buttons keep drink and food packages
 * between one and the largest guest-attending option before handing off to the store. Dialogs edit
 * modifiers or add a last order, and each subscription is tied to the component's lifetime through
 * DisposeWith.
 */
using Microsoft.AspNetCore.Components;
using System.Extensions;
using System.Reactive.Linq;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Reactive.Bindings.Notifiers;
using Tallabex.AspNetCore.Components;
using Tallabex.AspNetCore.WebAssembly;
using Tallabex.AspNetCore.WebAssembly.Settings;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.GuestPortal.Shared.Events;
using Tallabex.GuestPortal.Shared.Extensions;
using Tallabex.GuestPortal.Shared.Icons;
using Tallabex.GuestPortal.Shared.Models;
using Tallabex.GuestPortal.Shared.Pages.Orders.Modals;
using Tallabex.GuestPortal.Shared.Stores;
using Tallabex.Ordering.EventsStashes;
using Tallabex.Ordering.Menus.Dtos;
using Tallabex.Ordering.SuiteOrders;
using Tallabex.Models;
using Tallabex.GuestPortal.Orders.Dtos;

namespace Tallabex.GuestPortal.Shared.Pages.Orders;

public partial class OrderSummaryView : BaseView
{

    [CascadingParameter(Name = nameof(Menu))] public PreorderStore Menu { get; set; } = default!;
    [Parameter] public RenderFragment? ChildContent { get; set; }

    [Inject] public IMessageBroker MessageBroker { get; set; } = default!;
    
    protected bool LastOrderDisabled { get; set; }
    protected bool PayNowIsEnabled { get; set; }
    protected bool AllowBeverageQuantity = false;

    protected bool HideSuitesServingTime { get; set; }
    protected bool HideLoungesServingTime { get; set; }

    protected override async Task OnInitializedAsync()
    {
        AllowBeverageQuantity = await SettingProvider.GetAsync("CustomBeverageQuantity", false);

        PayNowIsEnabled = await SettingProvider.IsTrueAsync("PayNowForPreorders");

        // A null deadline leaves ordering enabled. Otherwise the local clock is used: a deadline
        // of 10:00 checked at 10:00:05 gives -5 seconds, which disables last orders. The flag is
        // computed once, here.
        LastOrderDisabled = Menu.Event.LastOrderDate is not null &&
                            Menu.Event.LastOrderDate.Value.Subtract(DateTime.Now).TotalSeconds <= 0;

        MessageBroker
            .Subscribe<TimerExpired>(_ => InvokeStateHasChanged())
            .DisposeWith(this);

        // Price and general change notifications are merged into one unit stream and throttled by
        // 50 ms, so a burst of store updates causes a single re-render once it settles.
        Menu.BasketPrice
            .ToUnit()
            .Merge(Menu.Changed.ToUnit())
            .Throttle(TimeSpan.FromMilliseconds(50))
            .Subscribe(_ => InvokeStateHasChanged())
            .DisposeWith(this);

        HideSuitesServingTime = await SettingProvider.GetAsync("HideSuitesServingTime", false);

        HideLoungesServingTime = await SettingProvider.GetAsync("HideLoungesServingTime", false);
        
        await base.OnInitializedAsync();
    }

    protected override Task OnFirstAfterRenderAsync()
    {
        // Only additions trigger the scroll. The 200 ms throttle turns several quick additions
        // into one scroll, and the scroll task is not awaited.
        Menu.Basket
            .ObserveAddChanged()
            .Throttle(TimeSpan.FromMilliseconds(200))
            .Subscribe((_) =>
            {
                ScrollManager.ScrollToBottomAsync("#summary_body");
                
            })
            .DisposeWith(this);
        
        return base.OnFirstAfterRenderAsync();
    }
    
    protected double? GetBasketQuantity(BasketItemModel item)
    {
        return Menu.GetBasketQuantity(item);
    }

    protected void DecreaseQuantity(BasketItemModel item)
    {
        if (item.IsDrinkOrFoodPackage())
        {
            // A package cannot go below one through this button: a quantity of 1 returns
            // unchanged. A null quantity makes the comparison false, so the decrease still goes to
            // the store.
            var itemQuantity = GetBasketQuantity(item);
            var minQuantity = 1;

            if (itemQuantity <= minQuantity)
            {
                return;
            }
        }

        Menu.DecreaseQuantity(item);
    }

    /// <summary>
    /// Removing a package item also clears the matching package selection in the store. Items of
    /// any other type are only removed from the basket.
    /// </summary>
    protected void RemoveMenu(BasketItemModel item)
    {
        Menu.RemoveItem(item);

        switch (item.Type)
        {
            case SuitePackageTypeEnum.DrinkPackage:
                Menu.SelectDrinkPackage(null);
                break;
            case SuitePackageTypeEnum.FoodPackage:
                Menu.SelectFoodPackage(null);
                break;
            case SuitePackageTypeEnum.KidsDrinkPackage:
                Menu.SelectKidsDrinkPackage(null);
                break;
            case SuitePackageTypeEnum.KidsFoodPackage:
                Menu.SelectKidsFoodPackage(null);
                break;
            default:
                break;
        }
    }

    protected void IncreaseQuantity(BasketItemModel item)
    {
        if (item.IsDrinkOrFoodPackage())
        {
            var itemQuantity = GetBasketQuantity(item);
            // The upper bound is the Value of the last guests-attending option, falling back to
            // the type's default when there are none. For example, options ending at 8 stop a
            // package at 8. A null quantity compares false and is still increased.
            var maxQuantity = Menu.GuestsAttendingOptions.LastOrDefault()?.Value ?? default;

            if (itemQuantity >= maxQuantity)
            {
                return;
            }
        }
        
        Menu.IncreaseQuantity(item);
    }

    protected async Task OpenModifiersDialog(BasketItemModel basket)
    {
        if (!basket.HasModifiers)
        {
            return;
        }

        var parameters = new DialogParameters { { "Model", basket } };

        // Dialog width follows the number of modifier groups: one gives sm, three or more give lg,
        // and two (or zero) give md.
        var result = (await ModalService.Show<ModifierDialog>("Modify your Order", parameters, new DialogOptions
        {
            MaxWidth = basket.ModifierGroups.Count == 1 ? "sm" : basket.ModifierGroups.Count > 2 ? "lg" : "md",
            CloseButton = true
        }).Result);
        
        if(result.Cancelled)
        {
            return;
        }

        // The returned data is read as a ModifierItemDto collection and applied to the basket
        // entry matched by its InternalId.
        var modifiers = result.Data.As<ICollection<ModifierItemDto>>();
        Menu.ToggleModifiers(basket.InternalId, modifiers);
    }

    protected Task OpenLastOrderView()
    {
        var parameters = new DialogParameters { { "Menu", Menu } };
        // The dialog receives this same store instance as its Menu parameter and is not awaited,
        // so this method completes immediately.
        ModalService.Show<LastOrderModal>("Add last order", parameters, new DialogOptions
        {
            MaxWidth = "sm"
        });
        
        return Task.CompletedTask;
    }
}
