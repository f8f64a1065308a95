/*
 * Shows promotions from the cascaded preorder menu and lets a guest add one to the basket. On
 * initialization it re-renders whenever the drink menu option changes, records whether the
 * carousel has moved past the first slide, and updates a mobile flag on every resize. It also
 * takes the filtered promotions once as a list. Selecting a promotion adds it at its minimum
 * quantity, unless the order has expired or the item is already in a package while beverage
 * enhancements are paid on consumption.
 */
using Reactive.Bindings;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Tallabex.AspNetCore.Components;
using Tallabex.AspNetCore.WebAssembly.Animation;
using Tallabex.AspNetCore.WebAssembly.Settings;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.Extensions;
using Tallabex.GuestPortal.Orders.Dtos;
using Tallabex.GuestPortal.Shared.Components;
using Tallabex.GuestPortal.Shared.Models;
using Tallabex.GuestPortal.Shared.Stores;
using Tallabex.Models;
using Tallabex.Ordering.EventsStashes;
using Tallabex.Ordering.Menus.Dtos;

namespace Tallabex.GuestPortal.Shared.Pages.Orders
{
    public partial class PromotionsView : BaseView
    {
        [CascadingParameter(Name = "Menu")]
        public PreorderStore Menu { get; set; }

        /// <summary>
        /// DistinctUntilChanged mode means setting the same index again does not notify
        /// subscribers.
        /// </summary>
        private ReactiveProperty<int> SelectedSlide = new ReactiveProperty<int>(0, ReactivePropertyMode.DistinctUntilChanged);

        private bool AlreadySlided { get; set; } = false;

        private bool IsMobile { get; set; }

        private List<PromotionDto> PromotionOptions { get; set; } = new();

        protected override void OnInitialized()
        {
            Menu.DrinkMenuOptionId.Subscribe(_ => StateHasChanged()).DisposeWith(this);
            // AlreadySlided latches: once an index above 0 is seen it stays true, even after
            // moving back to slide 0.
            SelectedSlide.Subscribe(x =>
            {
                if (!AlreadySlided)
                {
                    AlreadySlided = x > 0;
                }
            }).DisposeWith(this);

            ResizeListener.OnResize().Subscribe((x) =>
            {
                // Widths up to 767.98px count as mobile, so 768px and wider is desktop.
                IsMobile = x.MatchMedia("(max-width: 767.98px)");

                InvokeStateHasChanged();
            }).DisposeWith(this);

            // The list is built once here. The drink option subscription above only re-renders and
            // does not rebuild it.
            PromotionOptions = Menu.FilteredPromotionOptions().ToList();

            base.OnInitialized();
        }

        private async Task SelectPromotion(EnhancementDto item)
        {
            //Bypass expired order
            if (Menu.EnhancementOrderExpired)
            {
                return;
            }

            var drinkPackage = Menu.DrinkMenuOption;
            var foodPackage = Menu.FoodMenuOption;
            var isPayConsumption = await SettingProvider.GetAsync<bool>("PayBeverageEnhancementsOnConsumption");
            // Wet stash types skip the package check, so their promotions are always added.
            if (isPayConsumption && Menu.Type != StashTypeEnum.Wet)
            {
                // && binds tighter than ||, so each null check guards only its own package. The
                // item is skipped if its Id matches a StockUnitId in either package.
                if (drinkPackage.IsNotNull() && drinkPackage.Items.Select(s => s.StockUnitId).Contains(item.Id) ||
                    foodPackage.IsNotNull() && foodPackage.Items.Select(s => s.StockUnitId).Contains(item.Id))
                {
                    return;
                }
            }

            // The basket item starts at the promotion's Min quantity and is flagged as a
            // promotion.
            var basketItem = new BasketItemModel(item, item.Min)
            {
                IsPromotion = true
            };
            Menu.AddItem(basketItem);
        }
    }
}
