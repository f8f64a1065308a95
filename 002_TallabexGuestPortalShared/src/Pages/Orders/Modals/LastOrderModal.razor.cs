/*
 * Lets a guest reload their previous order for the current event and stash into the pre-order
 * basket held by the `PreorderStore` passed in as `Menu`. On initialization the dialog fetches the
 * last order from the API into `Model` and flags when it holds nothing. The user then presses Add,
 * which runs `AddLastOrder` through a reactive command. That method copies each package and
 * enhancement into `Menu` only when the current menu still offers it, then closes the dialog and
 * shows a summary message. The render methods show a loading state until `Model` is set, then list
 * the previous order's packages and enhancements.
 */
using Flurl;
using Flurl.Http;
using Tallabex.AspNetCore.WebAssembly.Animation;
using Tallabex.GuestPortal.Orders.Dtos;
using Tallabex.GuestPortal.Shared.Components;
using Tallabex.GuestPortal.Shared.Models;
using Tallabex.GuestPortal.Shared.Stores;
using Tallabex.Ordering.SuiteOrders;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.SignalR.Client;
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;

namespace Tallabex.GuestPortal.Shared.Pages.Orders.Modals;

public class LastOrderModal: BaseDialogView
{
    /// <summary>
    /// Created in `OnInitializedAsync` and bound to the Add button; while it is executing,
    /// `IsDisabled()` greys the button out so the order cannot be added twice at once.
    /// </summary>
    private AsyncReactiveCommand AddLastOrderCommand;
    /// <summary>
    /// Set by `LoadAsync` when the last order has no packages and no enhancements; it disables Add
    /// and shows the empty-order notice.
    /// </summary>
    public bool HasNoneOrderItemsLoaded = false;
    /// <summary>
    /// Raised by `AddLastOrder` whenever a previous item's Id is not found among the current menu's
    /// options; it switches the closing message to the partial-success text.
    /// </summary>
    public bool NotFoundSomeItemsFromLastOrder = false;

    [Parameter]
    public PreorderStore Menu { get; set; }
    /// <summary>
    /// Stays null until the fetch succeeds, and on a failed fetch it stays null for good, which
    /// keeps the loading indicator up and the Add button disabled.
    /// </summary>
    private LastOrderDto Model { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // The command passes the component's `TokenSource` token to each run and is disposed
        // together with the component.
        AddLastOrderCommand = new AsyncReactiveCommand().WithSubscribe(() => AddLastOrder(TokenSource.Token)).DisposeWith(this);
        Dialog.SetOptions(Dialog.Options with
        {
            MaxWidth = "xl"
        });
        // The last order is loaded before the base initialization runs, so the first render after
        // this method already has `Model` when the request succeeded.
        await LoadAsync();
        await base.OnInitializedAsync();
        
    }

    private async Task LoadAsync()
    {
        try
        {

            // Sends the event and stash Ids as query parameters; with `NullValueHandling.Remove`,
            // a null Id is omitted rather than sent empty.
            Model = await Http
                .Request("orders/get-last-order", "Api")
                .SetQueryParams(new
                {
                    SuiteEventId = Menu.Event.Id,
                    StashId = Menu.Stash.Id,
                }, NullValueHandling.Remove)
                .GetJsonAsync<LastOrderDto>(HttpCompletionOption.ResponseContentRead, TokenSource.Token);
            // All five sources must be empty for the order to count as empty: the four package
            // options being null and the enhancement list having no entries.
            if (Model.FoodMenuOption == null && Model.KidsFoodMenuOption == null && Model.DrinkMenuOption == null &&
                Model.KidsDrinkMenuOption == null && Model.EnhancementOptions.Count == 0)
            {
                HasNoneOrderItemsLoaded = true;
            }

        }
        catch (Exception e)
        {
            // Errors are reported through the page alert and swallowed, so initialization still
            // completes.
            await this.AlertErrorAsync(e);
        }
    }
    private async Task AddLastOrder(CancellationToken cancellationToken)
    {
        try
        {
            //Adding food
            if (Model.FoodMenuOption != null)
            {
                // The option is looked up by Id in the current filtered menu. The basket item is
                // built from the menu's own option, not from the copy in `Model`, so current menu
                // data is used.
                if (Menu.FilteredFoodMenuOptions().Any(e => e.Id == Model.FoodMenuOption.Id))
                {
                    var food = new BasketItemModel(Menu.FilteredFoodMenuOptions().FirstOrDefault(e => e.Id == Model.FoodMenuOption.Id), Menu.GuestsAttending.Value);
                    // This is null when the basket has no food package yet. `ReplaceOrAddItem`
                    // receives it as is, so the new item either replaces the existing food entry
                    // or is added.
                    var basketFoodItem =
                        Menu.Basket.FirstOrDefault(i => i.Type == SuitePackageTypeEnum.FoodMenu);
                    Menu.ReplaceOrAddItem(basketFoodItem, food);
                    Menu.SelectFoodPackage(Model.FoodMenuOption);
                }
                else
                {
                    NotFoundSomeItemsFromLastOrder = true;
                }
            }

            //Adding kids food
            if (Model.KidsFoodMenuOption != null && Menu.KidsAttending.Value > 0)
            {
                if (Menu.FilteredKidsFoodMenuOptions().Any(e => e.Id == Model.KidsFoodMenuOption.Id))
                {
                    // The quantity is the current kids count, not the count from the earlier
                    // order, so the package scales to today's party size.
                    var kidfood = new BasketItemModel(Menu.FilteredKidsFoodMenuOptions().FirstOrDefault(e => e.Id == Model.KidsFoodMenuOption.Id), (double)Menu.KidsAttending.Value);
                    var basketKidsFoodItem =
                        Menu.Basket.FirstOrDefault(i => i.Type == SuitePackageTypeEnum.KidsFoodMenu);
                    Menu.ReplaceOrAddItem(basketKidsFoodItem, kidfood);
                    Menu.SelectKidsFoodPackage(Model.KidsFoodMenuOption);
                }
                else
                {
                    NotFoundSomeItemsFromLastOrder = true;
                }
            }

            //Adding drink
            if (Model.DrinkMenuOption != null)
            {
                if (Menu.FilteredDrinkMenuOptions().Any(e => e.Id == Model.DrinkMenuOption.Id))
                {
                    var drink = new BasketItemModel(Menu.FilteredDrinkMenuOptions().FirstOrDefault(e => e.Id == Model.DrinkMenuOption.Id), Menu.GuestsAttending.Value);
                    var drinkBasketItem =
                        Menu.Basket.FirstOrDefault(i => i.Type == SuitePackageTypeEnum.DrinkMenu);
                    Menu.ReplaceOrAddItem(drinkBasketItem, drink);
                    Menu.SelectDrinkPackage(Model.DrinkMenuOption);
                }
                else
                {
                    NotFoundSomeItemsFromLastOrder = true;
                }
            }

            // Unlike kids food, this branch has no kids-count check. A null kids count becomes a
            // quantity of 0 through `GetValueOrDefault`.
            if (Model.KidsDrinkMenuOption != null)
            {
                if (Menu.FilteredKidsDrinkMenuOptions().Any(e => e.Id == Model.KidsDrinkMenuOption.Id))
                {
                    var kidsDrink = new BasketItemModel(Menu.FilteredKidsDrinkMenuOptions().FirstOrDefault(e => e.Id == Model.KidsDrinkMenuOption.Id),(double)Menu.KidsAttending.Value.GetValueOrDefault());
                    var drinkKidsBasketItem =
                        Menu.Basket.FirstOrDefault(i => i.Type == SuitePackageTypeEnum.KidsDrinkMenu);
                    Menu.ReplaceOrAddItem(drinkKidsBasketItem, kidsDrink);
                    Menu.SelectKidsDrinkPackage(Model.KidsDrinkMenuOption);
                }
                else
                {
                    NotFoundSomeItemsFromLastOrder = true;
                }
            }


            //Adding Enhancements
            //1. Concat to base Enhancement Options
            var enhancementOptions = Menu.FilteredEnhancementOptions().Union(Menu.PromotionOptions
                    .Where(w => !Menu.FilteredEnhancementOptions().Select(s => s.Id).Contains(w.Id)).ToList())
                .ToList();

            // Each enhancement is added with the quantity stored in the last order. It is added
            // through `AddItem`, not `ReplaceOrAddItem`, and is built from the `Model` entry
            // rather than the menu's option.
            foreach (var item in Model.EnhancementOptions)
            {
                if (enhancementOptions.Any(e => e.Id == item.Id))
                {
                    AddBasketItem(item, item.Quantity);
                }
                else
                {
                    NotFoundSomeItemsFromLastOrder = true;
                }
            }

            // The re-render is requested before the dialog closes, so the page behind it shows the
            // updated basket.
            await InvokeStateHasChanged();
            await Dialog.CloseAsync();
            var message = "Your last ordered items are successful loaded!";

            // The partial-success text is used when the server marked items as missing for this
            // event or when any local lookup above failed.
            if (Model.HasItemsMissingInCurrentEvent || NotFoundSomeItemsFromLastOrder)
            {
                message = "Your last ordered items are successfuly loaded! Some of the items ordered previous time not exist in current event!";
            }
            // The message box is not awaited (`AndForget`), so this method finishes while the box
            // is still open.
            ModalService.ShowMessageBox("Last order",
                message,"OK",null, null, new DialogOptions()
                {
                    MaxWidth = "sm",
                                                    CloseButton = true,
                                                    TransitionEnter = AnimateBook.Build(AnimateBook.Faster(AnimateBook.FadingEntrances.FadeInUp)),
                                                }).AndForget();
        }
        catch (Exception e)
        {
            // Any failure while adding, closing or messaging is shown as an alert. Items already
            // put into `Menu` before the failure stay there.
            await this.AlertErrorAsync(e);
        }
    }

    /// <summary>
    /// Wraps a package and quantity in a basket item and appends it to the store; only the
    /// enhancement loop calls it.
    /// </summary>
    void AddBasketItem(PackageDto package, double quantity)
    {
        var item = new BasketItemModel(package, quantity);
        Menu.AddItem(item);

    }

    /// <summary>
    /// Builds the dialog by hand. The sequence numbers are fixed constants so Blazor's diffing can
    /// match frames across renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Dialog>(0);
        builder.AddAttribute(1, "Class", "min-h-[300px]");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<PageAlert>(3);
            content.CloseComponent();

            content.OpenComponent<LoadingIndicator>(5);
            // The indicator is told it is initializing while `Model` is null; the order summary is
            // handed over as its child content.
            content.AddAttribute(6, "Initializing", Model == null);
            content.AddAttribute(7, "ChildContent", (RenderFragment)RenderLastOrder);
            content.CloseComponent();
        }));
        builder.AddAttribute(44, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenComponent<Btn>(45);
            actions.AddAttribute(46, "type", "button");
            actions.AddAttribute(47, "OnClick", EventCallback.Factory.Create(this, () => AddLastOrderCommand.ExecuteAsync()));
            // Add is disabled in three cases: while the command runs, when the loaded order is
            // empty, or when nothing has loaded.
            actions.AddAttribute(48, "Disabled", AddLastOrderCommand.IsDisabled() || HasNoneOrderItemsLoaded || Model == null);
            actions.AddAttribute(49, "class", "btn btn-md btn-secondary w-full md:w-fit md:ml-auto");
            actions.AddAttribute(50, "ChildContent", (RenderFragment)(label => label.AddContent(51, "Add")));
            actions.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Writes one section per package whose option has an Id above zero. A null option makes the
    /// null-conditional comparison false, so that section is skipped.
    /// </summary>
    private void RenderLastOrder(RenderTreeBuilder builder)
    {
        if (Model.FoodMenuOption?.Id > 0)
        {
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "mb-8");
            builder.AddMarkupContent(10, "<h4 class=\"border-b border-lines-default mb-2 pb-2\">Food Menu</h4>");
            builder.OpenElement(11, "p");
            builder.AddContent(12, Model.FoodMenuOption.Name);
            builder.CloseElement();
            builder.CloseElement();
        }

        if (Model.KidsFoodMenuOption?.Id > 0)
        {
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "mb-8");
            builder.AddMarkupContent(15, "<h4 class=\"border-b border-lines-default mb-2 pb-2\">Kids Food Menu</h4>");
            builder.OpenElement(16, "p");
            builder.AddContent(17, Model.KidsFoodMenuOption.Name);
            builder.CloseElement();
            builder.CloseElement();
        }

        if (Model.DrinkMenuOption?.Id > 0)
        {
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "mb-8");
            builder.AddMarkupContent(20, "<h4 class=\"border-b border-lines-default mb-2 pb-2\">Beverage Package</h4>");
            builder.OpenElement(21, "p");
            builder.AddContent(22, Model.DrinkMenuOption.Name);
            builder.CloseElement();
            // The supplier line is shown only when the drink package has a supplier Id.
            if (Model.DrinkMenuOption.SupplierId.HasValue)
            {
                builder.OpenElement(23, "span");
                builder.AddAttribute(24, "class", "text-black/40 leading-relaxed text-sm italic");
                builder.AddContent(25, "provided by ");
                builder.OpenElement(26, "strong");
                builder.AddContent(27, Model.DrinkMenuOption.SupplierName);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        if (Model.KidsDrinkMenuOption?.Id > 0)
        {
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "mb-8");
            builder.AddMarkupContent(30, "<h4 class=\"border-b border-lines-default mb-2 pb-2\">Kids Beverage Package</h4>");
            builder.OpenElement(31, "p");
            builder.AddContent(32, Model.KidsDrinkMenuOption.Name);
            builder.CloseElement();
            builder.CloseElement();
        }

        if (Model.EnhancementOptions != null && Model.EnhancementOptions.Count > 0)
        {
            builder.OpenElement(33, "div");
            builder.AddMarkupContent(34, "<h4 class=\"border-b border-lines-default pb-2\">Enhancements</h4>");
            // Enhancement entries are grouped by Id into one row each, showing the first entry's
            // name and the summed quantity. For example, two entries with Id 7 and quantities 2
            // and 3 render as a single row with quantity 5.
            foreach (var group in Model.EnhancementOptions.GroupBy(e => e.Id).ToList())
            {
                builder.OpenElement(35, "div");
                builder.AddAttribute(36, "class", "flex flex-row border-b border-lines-default justify-between py-2");
                builder.OpenElement(37, "p");
                builder.AddContent(38, group.FirstOrDefault()?.Name);
                builder.CloseElement();
                builder.OpenElement(40, "p");
                builder.AddAttribute(41, "class", "mr-8");
                builder.AddContent(42, group.Sum(e => e.Quantity));
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        // The empty-order notice depends only on the flag set in `LoadAsync`, not on which
        // sections were drawn above.
        if (HasNoneOrderItemsLoaded)
        {
            builder.AddMarkupContent(43, "<div class=\"relative rounded-sm typography-body1 text-base flex flex-col items-center justify-center col-span-full w-full p-4\"><span class=\"text-center block\">You don't have registered orders! </span></div>");
        }
    }
}
