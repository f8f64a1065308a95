/*
 * Renders the place-order page for one event package and submits the guest's order. OnInitAsync
 * checks the route values, reads settings into flags, registers a leave-page guard and calls
 * LoadAsync. LoadAsync fetches the guest menu and loads it into a PreorderStore held in Menu. Menu
 * is cascaded to the section views under the name "Menu", and its Changed flag drives the
 * leave-page prompt, the submit and download buttons and re-rendering. SetEntityActionsAsync
 * registers the menu sections that BuildOrderContent shows as accordions. SaveOrder checks
 * payment, dietary and beverage rules, builds a SaveOrderDto and either opens the pay modal or
 * posts the order, then reloads the menu.
 */
using System.Linq.Expressions;
using CommunityToolkit.Mvvm.Input;
using Flurl;
using Flurl.Http;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using OneOf;
using Reactive.Bindings;
using Reactive.Bindings.Notifiers;
using System.Extensions;
using System.Extensions.Collections.Generic;
using Tallabex.AspNetCore.Components.Web;
using Tallabex.AspNetCore.Components.Web.BrowserWindowSize;
using Tallabex.AspNetCore.Components.Web.Extensibility.EntityActions;
using Tallabex.AspNetCore.Components.WebAssembly.Security;
using Tallabex.AspNetCore.WebAssembly;
using Tallabex.AspNetCore.WebAssembly.Animation;
using Tallabex.AspNetCore.WebAssembly.ObjectMapping;
using Tallabex.AspNetCore.WebAssembly.Settings;
using Tallabex.AspNetCore.WebAssembly.States;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.ExceptionHandling;
using Tallabex.GuestPortal.Orders.Dtos;
using Tallabex.GuestPortal.Shared.Components;
using Tallabex.GuestPortal.Shared.Errors;
using Tallabex.GuestPortal.Shared.Events;
using Tallabex.GuestPortal.Shared.Extensions;
using Tallabex.GuestPortal.Shared.Icons;
using Tallabex.GuestPortal.Shared.Models;
using Tallabex.GuestPortal.Shared.Pages.Orders.Modals;
using Tallabex.GuestPortal.Shared.Pages.Orders.PaymentTypes;
using Tallabex.GuestPortal.Shared.Stores;
using Tallabex.Ordering.EventsStashes;
using Tallabex.Ordering.Guests;
using Tallabex.Ordering.SuiteOrders;
using Tallabex.Ordering.Suppliers.Dtos;


namespace Tallabex.GuestPortal.Shared.Pages.Orders;

/// <summary>
/// The profile route can carry an int location id, and OnInitAsync rejects that path when the id is
/// missing. The /order route has no location segment, so LocationId stays null there and is dropped
/// from the menu query string.
/// </summary>
[AuthorizeAttribute]
[RouteAttribute("/profile/my-events/manage-event/{eventSlug}/{packageSlug}/{locationId:int?}")]
[RouteAttribute("/order/{eventSlug}/{packageSlug}")]
public class OrderPage : ContentPage
{
    /// <summary>
    /// Receives NotFoundException reports when the route values are incomplete or when LoadAsync
    /// throws NotFoundException.
    /// </summary>
    [CascadingParameter] public ErrorRenderer Error { get; set; }
    [Parameter] public int? LocationId { get; set; }
    [Parameter] public string EventSlug { get; set; }
    [Parameter] public string PackageSlug { get; set; }

    /// <summary>
    /// Entity action names. Each one keys a section in SetEntityActionsAsync, the accordion's
    /// SetKey and the header's LayoutHookProvider. Food, Beverage and Accessibility equal their own
    /// identifiers through nameof, while the others carry explicit strings.
    /// </summary>
    public const string Food = nameof(Food);
    public const string Beverage = nameof(Beverage);
    public const string Accessibility = nameof(Accessibility);
    public const string FoodEnhancements = "EnhancementFood";
    public const string BeverageEnhancements = "EnhancementDrink";
    public const string RetailEnhancements = "EnhancementRetail";
    public const string MatchDayProducts = "MatchDayProducts";
    public const string AllergensDietaryRequirements = "AllergensDietaryRequirements";

    [Inject] protected IScrollSpy ScrollSpy { get; set; }
    [Inject] protected PageLayout PageLayout { get; set; }
    [Inject] protected Microsoft.Extensions.Configuration.IConfiguration Configuration { get; set; }
    /// <summary>
    /// Used two ways: a MenuRefresh message triggers a reload, and an OrderCompleted message is
    /// published after a paid order.
    /// </summary>
    [Inject] public IMessageBroker MessageBroker { get; set; }

    /// <summary>
    /// Stays null until LoadAsync succeeds, and goes back to null if initialising the store throws.
    /// BuildRenderTree then shows the faulted template instead of the form.
    /// </summary>
    protected PreorderStore Menu { get; set; }
    private Cms.Models.RoutedContentBaseDto Page { get; set; }


    /// <summary>
    /// Reactive.Bindings turns an AsyncReactiveCommand's can-execute off while its subscribed task
    /// runs. The footer reads this through IsDisabled() to disable the buttons during a save or
    /// download.
    /// </summary>
    private readonly AsyncReactiveCommand SubmitCommand;
    private readonly AsyncReactiveCommand DownloadCommand;

    /// <summary>
    /// Holds the section last picked through SelectMenu. A null argument there falls back to the
    /// first registered action.
    /// </summary>
    private EntityAction SelectedMenu { get; set; }

    /// <summary>
    /// Each command runs its private handler. DisposeWith(this) ties both command lifetimes to this
    /// component's disposal.
    /// </summary>
    public OrderPage()
    {
        SubmitCommand = new AsyncReactiveCommand()
            .WithSubscribe(SaveOrder)
            .DisposeWith(this);
        DownloadCommand = new AsyncReactiveCommand()
            .WithSubscribe(DownloadPdf)
            .DisposeWith(this);
    }

    protected override void OnInitialized()
    {
        // The page title is fixed, and the slug is the current URL path, so the two routes produce
        // different slugs.
        ContentStore.SetPage(new Cms.Models.PageInfoDto
        {
            Title = "Place order",
            Slug = Navigation.CurrentUrl.Path
        });
        // The "My Events" crumb is added only on the profile route, ahead of the "Manage Event"
        // crumb that is always added.
        if (Navigation.CurrentUrl.PathSegments.Contains("profile"))
        {
            PageLayout.BreadcrumbItems.Add(new BreadcrumbItem("My Events", "profile/my-events"));
        }
        PageLayout.BreadcrumbItems.Add(new BreadcrumbItem("Manage Event"));
        base.OnInitialized();
    }

    /// <summary>
    /// Flags filled from settings in OnInitAsync with false as the fallback. They decide section
    /// visibility (ShowFoodMenus, ShowBeveragePackages, CanShow), which branch SaveOrder takes and
    /// how the payment select behaves.
    /// </summary>
    private bool AllowBeverageQuantity;
    private bool LoungePayOnAccount;
    /// <summary>
    /// True only when the PayNowForPreorders setting is on and the guest's sub-payment type is
    /// neither balance type. It selects the pay-modal path in SaveOrder and the "Pay Order" label.
    /// </summary>
    private bool PayNow;
    private bool PayBeverageEnhancementsOnConsumption;
    /// <summary>
    /// Negation of the IncludeVAT setting. When true, SaveOrder sends the sum of item
    /// TotalFinalPrice values as TotalAmount instead of BasketPrice.
    /// </summary>
    private bool VatExcluded;
    private bool ShowPayOnEventDay;

    /// <summary>
    /// Read from configuration rather than settings. When true, it suppresses the stash name badge
    /// next to the event title.
    /// </summary>
    private bool HideLocationName;

    /// <summary>
    /// Window size reports arrive at most every 100 ms. Each one stores the size and re-renders, so
    /// the summary panel and mobile footer can switch by media query.
    /// </summary>
    protected override Task OnFirstAfterRenderAsync()
    {
        ResizeListener.OnResize(options: new ResizeOptions { ReportRate = 100 })
            .Subscribe(x =>
            {
                _wnd = x;
                InvokeStateHasChanged();
            }).DisposeWith(this);
        return base.OnFirstAfterRenderAsync();
    }

    /// <summary>
    /// Null until the first resize report. BuildOrderContent treats null as a wide screen: the
    /// summary is shown and the mobile footer is hidden.
    /// </summary>
    private BrowserWindowSize _wnd;

    protected override async Task OnInitAsync()
    {
        // && binds tighter than ||, so the test is: no event slug, or no package slug, or (profile
        // path and no LocationId). For example, a /order URL with both slugs passes even though
        // LocationId is null.
        if (string.IsNullOrWhiteSpace(EventSlug)
            || string.IsNullOrWhiteSpace(PackageSlug)
            || Navigation.CurrentUrl.Path.Contains("profile") && LocationId is null)
        {
            Error.ProcessError(new NotFoundException());
            return;
        }

        // Later steps read CurrentGuest.Value properties directly (sub-payment type here, payment
        // type in LoadAsync and SaveOrder), so the guest is fetched when it is not loaded yet.
        if (ContentStore.CurrentGuest.Value == null)
        {
            await ContentStore.RefreshGuest();
        }

        AllowBeverageQuantity = await SettingProvider.GetAsync("CustomBeverageQuantity", false);
        LoungePayOnAccount = await SettingProvider.GetAsync("LoungePayOnAccount", false);
        // Example: with PayNowForPreorders on and a guest whose sub-payment type is
        // BALANCE_TO_EVENT, the check yields false and PayNow stays off.
        var payNowForPreorders = await SettingProvider.GetAsync("PayNowForPreorders", false);
        if (payNowForPreorders)
        {
            var paymentType = ContentStore.CurrentGuest.Value.SubPaymentTypeId;
            payNowForPreorders = paymentType is not (GuestSubPaymentTypeEnum.BALANCE_TO_ORDER or GuestSubPaymentTypeEnum.BALANCE_TO_EVENT);
        }
        PayNow = payNowForPreorders;
        PayBeverageEnhancementsOnConsumption = await SettingProvider.GetAsync("PayBeverageEnhancementsOnConsumption", false);
        VatExcluded = !await SettingProvider.IsTrueAsync("IncludeVAT");
        ShowPayOnEventDay = await SettingProvider.GetAsync("ShowPayOnEventDay", false);
        HideLocationName = Configuration.GetValue<bool>("PageContent:HideLocationNameOnPlaceOrderPage");
        // The leave-page handler is registered only after render. It prompts only when the store
        // reports unsaved changes and the user is authenticated.
        ExecuteAfterRender(() =>
        {
            Navigation.RegisterLocationChangingHandler(async args =>
            {
                // A failed load leaves Menu null, which counts as no changes, so navigation
                // proceeds without a prompt.
                var hasChanges = Menu?.Changed.Value ?? false;
                if (hasChanges && await AuthenticationStateProvider.IsAuthenticatedAsync())
                {
                    var result = await ModalService.ShowMessageBox("Confirmation",
                        "You have unsaved changes. Are you sure you want to leave?",
                        "Confirm",
                        null,
                        "Cancel",
                        new DialogOptions
                        {
                            MaxWidth = "sm",
                            CloseButton = false,
                            TransitionEnter = AnimateBook.Build(AnimateBook.ZoomEntrances.ZoomIn)
                        });
                    // Any result other than true, including a dismissed dialog, blocks the
                    // navigation. Confirming resets the store's changed state so the page can be
                    // left.
                    if (result is not true)
                    {
                        args.PreventNavigation();
                    }
                    else
                    {
                        Menu.SetState(false);
                    }
                }
            }).DisposeWith(this);
            return Task.CompletedTask;
        });

        // Only NotFoundException is turned into the error renderer's not-found view here. Any
        // other exception from LoadAsync leaves OnInitAsync unhandled.
        try
        {
            await LoadAsync();
        }
        catch (NotFoundException)
        {
            Error.ProcessError(new NotFoundException());
            return;
        }

        // Re-renders on every Changed emission so the submit and download buttons track unsaved
        // edits. It subscribes only when a store was loaded.
        Menu?.Changed.Subscribe(_ => InvokeStateHasChanged()).DisposeWith(this);

        // A MenuRefresh message reloads the menu and re-renders. WrapHandled returns a delegate,
        // and the trailing () invokes it straight away inside the subscription.
        MessageBroker.ToObservable<MenuRefresh>()
            .SubscribeAsync(async _ =>
            {
                await WrapHandled(async () =>
                {
                    await LoadAsync();
                    await InvokeStateHasChanged();
                })();
            }).DisposeWith(this);

        await base.OnInitAsync();
    }

    /// <summary>
    /// The menu comes through the state service under the key "GuestMenuDto", with the HTTP request
    /// passed as the factory. The profile path uses the "hospitality" client and other paths use
    /// "api". NullValueHandling.Remove drops LocationId from the query when it is null, and
    /// TokenSource cancels the request.
    /// </summary>
    private async Task LoadAsync()
    {
        var menu = (await StateService.GetOrAddWithHttpStatusCheck<GuestMenuDto>("GuestMenuDto",
            async () => (await Http.Request("profile/menu",
                    Navigation.CurrentUrl.Path.Contains("profile")
                        ? "hospitality"
                        : "api")
                .SetQueryParams(new { EventSlug, PackageSlug, LocationId }, NullValueHandling.Remove)
                .GetJsonAsync<GuestMenuDto>(cancellationToken: TokenSource.Token)))).Value;
        // Copied from the menu; it gates the allergens section through
        // ShowAllergensAndDietaryRequirements.
        ShowDietaryOptions = menu.ShowDietaryOptions;
        // The default event-day payment is CREDIT only for a credit guest whose credit check is
        // approved, otherwise CASH. The same rule hides CREDIT in the payment select.
        menu.SelectedPaymentMethod = ContentStore.CurrentGuest.Value.PaymentTypeId == GuestPaymentTypeEnum.CREDIT &&
                                     ContentStore.CurrentGuest.Value.CreditCheckApproved
            ? GuestPaymentTypeEnum.CREDIT
            : GuestPaymentTypeEnum.CASH;

        try
        {
            // The store comes from ScopedServices. SetState(false) marks the freshly loaded menu
            // as unchanged, so the leave guard and the submit button start idle. Any exception
            // during init leaves Menu null, which shows the faulted view.
            var preorder = ScopedServices.GetService<PreorderStore>();
            await preorder.InitAsync(menu);
            preorder.SetState(false);
            Menu = preorder;
        }
        catch
        {
            Menu = null;
        }
    }

    public bool ShowDietaryOptions { get; private set; }

    private async Task SaveOrder()
    {
        try
        {
            // An expired order returns silently; the submit button is also disabled in that state.
            if (Menu.OrderExpired)
            {
                return;
            }

            var options = new DialogOptions
            {
                TransitionEnter = AnimateBook.Build(AnimateBook.ZoomEntrances.ZoomIn),
                MaxWidth = "sm"
            };
            // Payment checks apply only when no payment number is chosen and the basket costs more
            // than zero. A credit guest without PayNow on the CARD sub-type is asked for a card. A
            // credit guest on BILLABLE_ACCOUNT is asked for a purchase order whether or not PayNow
            // is set. A non-credit guest without PayNow is asked for a card.
            if (Menu.PaymentNumberId.Value is null && Menu.BasketPrice.Value > 0)
            {
                if (ContentStore.CurrentGuest.Value.PaymentTypeId == GuestPaymentTypeEnum.CREDIT)
                {
                    if (!PayNow && ContentStore.CurrentGuest.Value.SubPaymentTypeId == GuestSubPaymentTypeEnum.CARD)
                    {
                        ModalService.ShowMessageBox("Payment Card",
                            "Please select payment card for the order",
                            "OK",
                            null, null, options);
                        return;
                    }

                    if (ContentStore.CurrentGuest.Value.SubPaymentTypeId == GuestSubPaymentTypeEnum.BILLABLE_ACCOUNT)
                    {
                        ModalService.ShowMessageBox("Purchase order",
                            "Please select purchase order",
                            "OK",
                            null, null, options);
                        return;
                    }
                }
                else if (!PayNow)
                {
                    ModalService.ShowMessageBox("Payment Card",
                        "Please select payment card for the order",
                        "OK",
                        null, null, options);
                    return;
                }
            }

            // Example: three dietary entries with TotalGuestsAttending at 2 stops the save with a
            // message.
            if (Menu.SelectedDietaryOptions.Count > Menu.TotalGuestsAttending)
            {
                await ModalService.ShowMessageBox(title: "Confirmation",
                    $"The guest list with food allergens is bigger than the number of guests attending.",
                    "OK",
                    null, null,
                    options: options);
                return;
            }

            // The drink package id is read once and reused in the model. The "no beverage
            // selected" confirmation appears only when none is chosen, the beverage section would
            // be visible and the ShowNoBeverageSelectedConfirmation setting is on.
            var drinkMenuOptionId = Menu.Basket.FirstOrDefault(b => b.Type == SuitePackageTypeEnum.DRINK_PACKAGE)
                ?.ProductId;
            if (drinkMenuOptionId == null && ShowBeveragePackages() &&
                await SettingProvider.IsTrueAsync("ShowNoBeverageSelectedConfirmation"))
            {
                var result = await ModalService.ShowMessageBox(title: "Confirmation",
                    message: "Please note you haven’t selected your beverage package.",
                    "Confirm",
                    null, "Cancel", options);
                if (result is not true)
                {
                    return;
                }
            }

            // Processing turns on before the model is built. The finally block turns it off on
            // every exit, including cancelled dialogs and errors.
            IsProcessing.TurnOn();
            await InvokeStateHasChanged();

            // Package-type lines are left out of Basket because the model sends them as the
            // separate option id and quantity fields below. Only the adult food package's selected
            // course items go into SelectedFoodMenuOptionItems.
            var basket = Menu.Basket
                .Where(b => b.Type is not (SuitePackageTypeEnum.FOOD_PACKAGE or SuitePackageTypeEnum.DRINK_PACKAGE
                    or SuitePackageTypeEnum.FOOD_KIDS_PACKAGE or SuitePackageTypeEnum.DRINK_KIDS_PACKAGE))
                .ToList();
            var packageMenuItems = Menu.Basket
                .Where(b => b.Type == SuitePackageTypeEnum.FOOD_PACKAGE)
                .SelectMany(c => c.SelectedCourseItems)
                .ToList();

            // Each package id and quantity comes from the first basket line of that type and is
            // null when there is none. TotalAmount depends on VatExcluded: the summed item
            // TotalFinalPrice when VAT is excluded, otherwise BasketPrice.Value.
            var model = new SaveOrderDto
            {
                EventId = Menu.Event.Id,
                StashId = Menu.Stash.Id,
                PaymentNumberId = Menu.PaymentNumberId.Value,
                FoodMenuOptionId = Menu.Basket.FirstOrDefault(b => b.Type == SuitePackageTypeEnum.FOOD_PACKAGE)
                    ?.ProductId,
                KidsFoodMenuOptionId = Menu.Basket
                    .FirstOrDefault(b => b.Type == SuitePackageTypeEnum.FOOD_KIDS_PACKAGE)?.ProductId,
                DrinkMenuOptionId = drinkMenuOptionId,
                KidsDrinkMenuOptionId = Menu.Basket
                    .FirstOrDefault(b => b.Type == SuitePackageTypeEnum.DRINK_KIDS_PACKAGE)?.ProductId,
                SelectedPaymentMethod = Menu.SelectedPaymentMethod,
                SelectedSubPaymentMethod = Menu.SelectedSubPaymentMethod,
                DietaryComment = Menu.DietaryComment,
                GuestsAttending = Menu.GuestsAttending.Value,
                HostName = Menu.HostName,
                SupplierId = Menu.Supplier.Value?.Id,
                Type = Menu.Type,
                DietaryOptions = Menu.SelectedDietaryOptions,
                KidsAttending = Menu.KidsAttending.Value,
                SelectedFoodMenuOptionItems = packageMenuItems,
                Basket = basket.MapList<BasketItemModel, OrderBasketItemDto>(new BasketItemDtoMapper()),
                DrinkMenuQuantity = (int?)Menu.Basket.FirstOrDefault(b => b.Type == SuitePackageTypeEnum.DRINK_PACKAGE)
                    ?.Quantity,
                KidsDrinkMenuQuantity = (int?)Menu.Basket
                    .FirstOrDefault(b => b.Type == SuitePackageTypeEnum.DRINK_KIDS_PACKAGE)?.Quantity,
                ServingTime = Menu.ServingTime,
                ServiceChargePercent = Menu.ServiceChargePercent,
                ServiceChargeValue = Menu.TotalFinalServiceChargeValue,
                TotalAmount = VatExcluded
                    ? Menu.Basket.Sum(s => s.TotalFinalPrice)
                    : Menu.BasketPrice.Value
            };
            // The pay path runs only when PayNow is on and the basket has items. Changed is
            // cleared while the modal is open, so the leave-page guard stays quiet. It is restored
            // only on cancel, so after a paid order it stays false.
            if (PayNow && Menu.HasItems())
            {
                var menuChanged = Menu.Changed.Value;
                if (menuChanged)
                {
                    Menu.Changed.Value = false;
                }

                var modal = ModalService.Show<PayOrderModal>("Pay Confirmation",
                    new DialogParameters { ["Order"] = model });
                var modalResult = await modal.Result;
                if (modalResult.Cancelled)
                {
                    Menu.Changed.Value = menuChanged;
                    return;
                }

                // The modal closes without cancelling only once the order is paid.
                MessageBroker.Publish(new Tallabex.Analytics.OrderCompleted
                {
                    Id = $"{model.EventId}-{model.StashId}",
                    Currency = await SettingProvider.GetOrNullAsync("CurrencySign"),
                    TotalValue = model.TotalWithServiceChargeAmount,
                    Tax = Menu.Basket.Sum(s => (decimal)s.Quantity * s.VatPrice),
                    Items = Menu.Basket.Select(s => new Tallabex.Analytics.OrderItemAdded { ProductCode = s.ProductId.ToString(), Name = s.Name, Price = s.FinalPrice, Quantity = s.Quantity }).ToArray()
                });
            }
            else
            {
                // With PayNow on but an empty basket, this branch still runs and asks to "update"
                // rather than "place" the order. Any answer other than true abandons the save.
                if (await ModalService.ShowMessageBox(title: "Confirmation",
                        message: PayNow
                            ? "Are you sure you would like to update your order?"
                            : "Are you sure you would like to place your order?",
                        "Confirm", 
                        null, 
                        "Cancel", 
                        options) is
                    not true)
                {
                    return;
                }
                
                // The save posts the whole model to the Api client's orders/save-order endpoint
                // and reads the reply as SaveOrderCommandResponse.
                await Http.Request("orders/save-order", "Api").PostJsonAsync(model)
                    .ReceiveJson<SaveOrderCommandResponse>();
            }

            // Reloading after either path refreshes the store from the server. LoadAsync's
            // SetState(false) also clears the changed state.
            await LoadAsync();
            var continueConfirmation = await ModalService.ShowSuccessBox(title: "",
                message: BaseDomComponent.Html(
                    @"<h3>Thank you for your update.</h3>
                            <p class=""mt-4"">A confirmation email will be sent to you shortly.<p>"),
                cancelText: "Update Order",
                confirmationText: "Return To Home");

            // The Return To Home button, which returns true, navigates away, while Update Order
            // just closes the dialog.
            if (continueConfirmation is true)
            {
                // Return To Home goes back to My Events on the profile route and to the home page
                // otherwise.
                if (Navigation.CurrentUrl.PathSegments.Contains("profile"))
                {
                    Navigation.NavigateTo("profile/my-events");
                }
                else
                {
                    Navigation.NavigateToHome();
                }
            }

            await ScrollManager.ScrollToTopAsync();
        }
        catch (Exception e)
        {
            await this.AlertErrorAsync(e);
            await ScrollManager.ScrollToTopAsync();
        }
        finally
        {
            IsProcessing.TurnOff();
        }
    }

    /// <summary>
    /// Re-renders when a countdown ends so inputs and buttons gated on the expiry flags are
    /// re-evaluated.
    /// </summary>
    private async Task CountdownExpired()
    {
        await InvokeStateHasChanged();
    }

    /// <summary>
    /// Changing supplier removes the adult and kids food package lines and clears the adult food
    /// package. When children attend, the first kids food option of the new supplier is
    /// preselected, and GenerateBasket then rebuilds the lines. A null supplier matches kids
    /// options whose SupplierId equals null.
    /// </summary>
    private async Task ChangeSupplier(SupplierDto supplier)
    {
        Menu.RemoveItems(Menu.Basket.Where(w => w.Type is SuitePackageTypeEnum.FOOD_PACKAGE or SuitePackageTypeEnum.FOOD_KIDS_PACKAGE).ToArray());
        Menu.SelectFoodPackage(null);
        Menu.KidsFoodMenuOptionId.Value = Menu.KidsAttending.Value > 0
            ? Menu.KidsFoodMenuOptions.FirstOrDefault(w => w.SupplierId == supplier?.Id)?.Id
            : null;
        await Menu.GenerateBasket();
    }

    /// <summary>
    /// Sets the adult count, then resizes each adult food and drink package line whose ordering
    /// window is still open. Each resized line's Max becomes the adult count. Afterwards the kids
    /// count is adjusted to keep the total inside the allowed range.
    /// </summary>
    protected virtual void ChangeGuestAttending(int e)
    {
        Menu.GuestsAttending.Value = e;
        foreach (var basketItemModel in Menu.Basket.Where(t => t.Type == SuitePackageTypeEnum.FOOD_PACKAGE && !Menu.FoodOrderExpired ||
                                                               t.Type == SuitePackageTypeEnum.DRINK_PACKAGE && !Menu.DrinkOrderExpired).ToArray())
        {
            // SetProductQuantity may return null, in which case Max is left alone.
            var item = Menu.SetProductQuantity(basketItemModel, Menu.GuestsAttending.Value);
            if (item != null)
            {
                item.Max = Menu.GuestsAttending.Value;
            }
        }

        // Example: with MaxGuestsAttending 10 and 8 adults, an over-limit total sets children to
        // 10 − 8 = 2. The two Change methods call each other to pull the total back into range.
        if (Menu.TotalGuestsAttending > Menu.MaxGuestsAttending)
        {
            ChangeKidsGuestAttending(Menu.MaxGuestsAttending - Menu.GuestsAttending.Value);
        }

        if (Menu.TotalGuestsAttending < Menu.MinGuestsAttending)
        {
            ChangeKidsGuestAttending(Menu.MinGuestsAttending - Menu.GuestsAttending.Value);
        }
    }

    /// <summary>
    /// Sets the child count and then adds, resizes or removes the kids food and drink package
    /// lines, skipping kinds whose ordering window has closed. The kids option ids are then
    /// resynced and the adult count adjusted if the total is out of range.
    /// </summary>
    protected virtual void ChangeKidsGuestAttending(int? e)
    {
        Menu.KidsAttending.Value = e;
        var products = Menu.Basket.Where(t => (t.Type == SuitePackageTypeEnum.FOOD_KIDS_PACKAGE && !Menu.FoodOrderExpired) ||
                                              (t.Type == SuitePackageTypeEnum.DRINK_KIDS_PACKAGE && !Menu.DrinkOrderExpired)).ToArray();
        // Zero children removes every open kids package line. Any other count resizes the existing
        // lines and adds a missing kids food or drink package from the current supplier's options.
        switch (Menu.KidsAttending.Value)
        {
            case 0:
            {
                foreach (var item in products)
                {
                    Menu.RemoveItem(item);
                }

                break;
            }
            default:
            {
                foreach (var item in products)
                {
                    Menu.SetProductQuantity(item, Menu.KidsAttending.Value.Value);
                }

                if (!products.Any(a => a.Type == SuitePackageTypeEnum.FOOD_KIDS_PACKAGE) && !Menu.FoodOrderExpired)
                {
                    var food = Menu.KidsFoodMenuOptions.FirstOrDefault(m => m.SupplierId == Menu.Supplier.Value?.Id);
                    if (food != null)
                    {
                        AddBasketItem(food, Menu.KidsAttending.Value.Value);
                    }
                }

                if (!products.Any(a => a.Type == SuitePackageTypeEnum.DRINK_KIDS_PACKAGE) && !Menu.DrinkOrderExpired)
                {
                    var drink = Menu.KidsDrinkMenuOptions.FirstOrDefault(m => m.SupplierId == Menu.Supplier.Value?.Id);
                    if (drink != null)
                    {
                        AddBasketItem(drink, Menu.KidsAttending.Value.Value);
                    }
                }

                break;
            }
        }

        // Both kids option ids are re-derived from whatever kids package lines are now in the
        // basket. They become null when no such line exists, which keeps the store's ids
        // consistent with the basket.
        Menu.KidsFoodMenuOptionId.Value =
            Menu.KidsFoodMenuOptions.FirstOrDefault(w => w.Id ==
                                                         Menu.Basket.FirstOrDefault(b =>
                                                                 b.Type == SuitePackageTypeEnum.FOOD_KIDS_PACKAGE)
                                                             ?.ProductId)?.Id;
        Menu.KidsDrinkMenuOptionId.Value =
            Menu.KidsDrinkMenuOptions.FirstOrDefault(w => w.Id == Menu.Basket
                .FirstOrDefault(b => b.Type == SuitePackageTypeEnum.DRINK_KIDS_PACKAGE)?.ProductId)?.Id;

        if (Menu.TotalGuestsAttending > Menu.MaxGuestsAttending)
        {
            // Subtraction binds tighter than ??, so this reads (Max − kids) ?? 0. Example: max 10
            // and 3 children give 7 adults, and null children give 0.
            ChangeGuestAttending(Menu.MaxGuestsAttending - Menu.KidsAttending.Value ?? 0);
        }

        if (Menu.TotalGuestsAttending < Menu.MinGuestsAttending)
        {
            ChangeGuestAttending(Menu.MinGuestsAttending - Menu.KidsAttending.Value ?? 0);
        }
    }


    /// <summary>
    /// Wraps a package and quantity in a new basket line and adds it through the store, so store
    /// totals and change tracking see it.
    /// </summary>
    protected virtual BasketItemModel AddBasketItem(PackageDto package, double quantity)
    {
        var model = new BasketItemModel(package, quantity);
        Menu.AddItem(model);
        return model;
    }

    /// <summary>
    /// Passes the store to the modal as its "Menu" parameter. The modal result is not awaited.
    /// </summary>
    protected virtual Task OpenRecentOrdersView()
    {
        var param = new DialogParameters { { "Menu", Menu } };
        ModalService.Show<RecentOrdersModal>("Recent Orders", param,
            new DialogOptions { MaxWidth = "lg" });
        return Task.CompletedTask;
    }

    /// <summary>
    /// Flurl builds a relative report URL carrying the event and stash ids, and the JS "download"
    /// function fetches it. Failures go to HandleErrorAsync instead of bubbling up.
    /// </summary>
    private async Task DownloadPdf()
    {
        try
        {
            await JSRunner.JsInvokeVoidAsync("download",
                "api/reports/download-preorder".SetQueryParams(new
                {
                    EventId = Menu.Event.Id,
                    StashId = Menu.Stash.Id
                }, NullValueHandling.Remove).ToString());
        }
        catch (Exception e)
        {
            await HandleErrorAsync(e);
        }
    }

    /// <summary>
    /// Uses the app's own navigation history when it has one, otherwise the browser's history.back.
    /// </summary>
    private async Task Back()
    {
        if (Navigation.CanNavigateBack)
        {
            Navigation.NavigateBack();
        }
        else
        {
            await JSRunner.JsInvokeVoidAsync("history.back");
        }
    }

    protected virtual async Task SelectMenu(EntityAction menu)
    {
        // First() throws on an empty list. SetEntityActionsAsync registers eight actions, so the
        // list has entries once it has run.
        SelectedMenu = menu ?? EntityActions.Get<OrderPage>().First();
        await InvokeStateHasChanged();
    }

    /// <summary>
    /// A basket with items always allows changes. An empty basket allows them only if a visible
    /// section is one of the seven ordering sections, so a page showing only Accessibility disables
    /// the adults select.
    /// </summary>
    protected bool CanChangeBasket()
    {
        if (!Menu.HasItems())
        {
            return EntityActions.Get<OrderPage>()
                .Where(w => w.Visible(w))
                .Any(w => w.Name is Food or Beverage or FoodEnhancements or BeverageEnhancements or MatchDayProducts
                    or RetailEnhancements or AllergensDietaryRequirements);
        }

        return true;
    }

    /// <summary>
    /// The beverage section shows when drink options exist, unless the stash is a lounge with
    /// LoungePayOnAccount on and PayNow off. That one combination hides it.
    /// </summary>
    protected bool ShowBeveragePackages()
    {
        var hasAnyBeveragePackages = (Menu.DrinkMenuOptions?.Count ?? 0) > 0;
        return ((Menu.Type is not StashTypeEnum.LOUNGE || !LoungePayOnAccount || PayNow) && hasAnyBeveragePackages);
    }

    /// <summary>
    /// Same lounge rule as ShowBeveragePackages, applied to food menu options.
    /// </summary>
    protected bool ShowFoodMenus()
    {
        var hasAnyFoodMenus = (Menu.FoodMenuOptions?.Count ?? 0) > 0;
        return ((Menu.Type is not StashTypeEnum.LOUNGE || !LoungePayOnAccount || PayNow) && hasAnyFoodMenus);
    }

    /// <summary>
    /// Allergens show only for the PRE_ORDER_MENU sub-type, when the menu enables dietary options
    /// and at least one option exists.
    /// </summary>
    private bool ShowAllergensAndDietaryRequirements()
    {
        var hasAnyAllergens = (Menu.DietaryOptions?.Count ?? 0) > 0;
        return (Menu.SubType == StashesSubtypeEnum.PRE_ORDER_MENU && ShowDietaryOptions) && hasAnyAllergens;
    }

    /// <summary>
    /// Builds the candidate set from the filtered enhancement options plus promotions whose ids are
    /// not already among them. WhereIIf applies its filter only when its condition holds. Outside
    /// lounges, with PayBeverageEnhancementsOnConsumption on, options whose id is a StockUnitId in
    /// the chosen food or drink package are dropped. The section shows if any remaining option has
    /// the requested type.
    /// </summary>
    protected bool CanShow(SuitePackageTypeEnum type)
    {
        var drinkPackage = Menu.DrinkMenuOption;
        var foodPackage = Menu.FoodMenuOption;
        return Menu.FilteredEnhancementOptions()
            .Union(Menu.PromotionOptions.Where(w => !Menu.FilteredEnhancementOptions().Select(s => s.Id).Contains(w.Id)))
            .WhereIIf(foodPackage is not null && PayBeverageEnhancementsOnConsumption && Menu.Type is not StashTypeEnum.LOUNGE, w => !foodPackage.Items.Select(s => s.StockUnitId).Contains(w.Id))
            .WhereIIf(drinkPackage is not null && PayBeverageEnhancementsOnConsumption && Menu.Type is not StashTypeEnum.LOUNGE, w => !drinkPackage.Items.Select(s => s.StockUnitId).Contains(w.Id))
            .Any(w => w.Type == type);
    }

    /// <summary>
    /// The list is cleared and rebuilt, so the registration order here is the accordion order and
    /// the first visible entry expands by default. The accessibility setting is read once and
    /// captured by its Visible lambda.
    /// </summary>
    protected override async ValueTask SetEntityActionsAsync()
    {
        EntityActions.Get<OrderPage>().Clear();

        var showAccessability = await SettingProvider.IsTrueAsync("ShowAccessability");
        EntityActions.Get<OrderPage>().AddRange(new[]
        {
            new EntityAction
            {
                // Visible lambdas read Menu and the flags at render time, so a section appears or
                // disappears as the store changes without re-registering.
                Name = Food,
                Text = "Food Menus",
                Clicked = (self, _) => SelectMenu(self),
                Icon = CustomIcons.Food,
                View = typeof(FoodView),
                Visible = _ => ShowFoodMenus()
            },
            new EntityAction
            {
                Name = FoodEnhancements,
                Text = "Food Enhancements",
                Clicked = (self, _) => SelectMenu(self),
                Icon = CustomIcons.Burger,
                View = (RenderFragment)(builder =>
                {
                    builder.OpenComponent<EnhancementView>(0);
                    builder.AddAttribute(1, "Type", SuitePackageTypeEnum.ENHANCEMENT_FOOD);
                    builder.CloseComponent();
                }),
                Visible = _ => CanShow(SuitePackageTypeEnum.ENHANCEMENT_FOOD)
            },
            new EntityAction
            {
                Name = AllergensDietaryRequirements,
                Text = "Allergens / Dietary Requirements",
                Clicked = (self, _) => SelectMenu(self),
                Icon = CustomIcons.Allergens,
                View = typeof(AllergensView),
                Visible = _ => ShowAllergensAndDietaryRequirements()
            },
            new EntityAction
            {
                Name = Beverage,
                Text = "Beverage Packages",
                Clicked = (self, _) => SelectMenu(self),
                Icon = CustomIcons.Beverage,
                View = typeof(BeverageView),
                Visible = _ => ShowBeveragePackages()
            },
            new EntityAction
            {
                Name = BeverageEnhancements,
                Text = "Beverage Enhancements",
                Clicked = (self, _) => SelectMenu(self),
                Icon = CustomIcons.Martini,
                View = (RenderFragment)(builder =>
                {
                    builder.OpenComponent<EnhancementView>(0);
                    builder.AddAttribute(1, "Type", SuitePackageTypeEnum.ENHANCEMENT_DRINK);
                    builder.CloseComponent();
                }),
                Visible = _ => CanShow(SuitePackageTypeEnum.ENHANCEMENT_DRINK)
            },
            new EntityAction
            {
                Name = RetailEnhancements,
                Text = "Merchandise/ Retail",
                Clicked = (self, _) => SelectMenu(self),
                Icon = CustomIcons.Shirt,
                View = (RenderFragment)(builder =>
                {
                    builder.OpenComponent<EnhancementView>(0);
                    builder.AddAttribute(1, "Type", SuitePackageTypeEnum.ENHANCEMENT_RETAIL);
                    builder.CloseComponent();
                }),
                Visible = _ => CanShow(SuitePackageTypeEnum.ENHANCEMENT_RETAIL)
            },
            new EntityAction
            {
                Name = MatchDayProducts,
                Text = "Match Day Products",
                Clicked = (self, _) => SelectMenu(self),
                Icon = CustomIcons.Trophy,
                View = typeof(MatchDayView),
                Visible = _ => Menu.Type is not StashTypeEnum.LOUNGE && Menu.RetailOptions.Count > 0
            },
            new EntityAction
            {
                Name = Accessibility,
                Text = Accessibility,
                Clicked = (self, _) => SelectMenu(self),
                Icon = CustomIcons.CircleInfo,
                View = typeof(AccessibilityView),
                Visible = _ => showAccessability
            }
        });

        // Preselects the first registered action, Food.
        SelectedMenu = EntityActions.Get<OrderPage>().First();

        await base.SetEntityActionsAsync();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Menu may be null after a failed load. Otherwise the store's basket is emptied when
            // the page is disposed.
            Menu?.ClearBasket();
        }

        base.Dispose(disposing);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are literals, unique across this method and the helpers it calls. The
        // gaps from 155 to 179 and 181 to 186 are used by BuildMenuHeader and BuildMenuContent.
        // Blazor's diff matches frames by sequence, so these must stay fixed per call site and not
        // be computed.
        builder.OpenComponent<LoadingIndicator>(0);
        builder.AddAttribute(1, "Class", "min-h-screen order-page");
        builder.AddAttribute(2, "FadeIn", true);
        // A null store switches the loading indicator to the faulted template, which renders
        // Unhandled.
        builder.AddAttribute(3, "IsFaulted", Menu == null);
        builder.AddAttribute(4, "Initializing", IsLoading.Value);
        builder.AddAttribute(5, "Visible", IsLoading.Value);
        builder.AddAttribute(6, "FaultedContentTemplate", (RenderFragment)(faulted =>
        {
            faulted.OpenComponent<Unhandled>(7);
            faulted.AddAttribute(8, "Class", "h-screen");
            faulted.CloseComponent();
        }));
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<EditForm>(10);
            // The EditForm validates the store through the fluent and data-annotation validators.
            // A valid submit runs the same SubmitCommand as the footer button.
            content.AddAttribute(11, "Model", Menu);
            content.AddAttribute(12, "Context", "f");
            content.AddAttribute(13, "class", "min-h-screen flex flex-col");
            content.AddAttribute(14, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, async () =>
            {
                await SubmitCommand.ExecuteAsync();
            }));
            content.AddAttribute(15, "ChildContent", (RenderFragment<EditContext>)(form => formContent =>
            {
                formContent.OpenComponent<FluentValidationValidator>(16);
                formContent.CloseComponent();
                formContent.OpenComponent<DataAnnotationsValidator>(18);
                formContent.CloseComponent();
                // IsFixed tells Blazor the cascaded store will not be swapped, so descendants are
                // not notified through the cascade. They react to the store's own observables
                // instead.
                formContent.OpenComponent<CascadingValue<PreorderStore>>(20);
                formContent.AddAttribute(21, "Name", "Menu");
                formContent.AddAttribute(22, "Value", Menu);
                formContent.AddAttribute(23, "IsFixed", true);
                formContent.AddAttribute(24, "ChildContent", (RenderFragment)BuildOrderContent);
                formContent.CloseComponent();
            }));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildOrderContent(RenderTreeBuilder builder)
    {
        // The nav opened here wraps the whole header area: title row, field grid and payment
        // selector. It is closed at the end of that block.
        builder.OpenElement(25, "nav");
        builder.AddAttribute(26, "class", "bg-surface pt-8 pb-6 text-surface-text order-page-header");
        builder.OpenComponent<PageHeader>(27);
        builder.AddAttribute(28, "Class", "!mt-0");
        builder.CloseComponent();

        builder.OpenElement(30, "section");
        builder.AddAttribute(31, "class", "container flex flex-col gap-y-8");
        builder.OpenComponent<PageAlert>(32);
        builder.CloseComponent();

        builder.OpenElement(34, "div");
        builder.AddAttribute(35, "class", "flex items-center flex-wrap gap-2 gap-x-6");
        builder.OpenElement(36, "h1");
        builder.AddAttribute(37, "class", "text-xl lg:text-h1 lg:line-clamp-2");
        builder.AddContent(38, Menu.Event.Name);
        builder.AddContent(39, " - ");
        // The kick-off time is formatted as weekday, day, month abbreviation, year and 24-hour
        // time. A null start adds no text after the dash.
        builder.AddContent(40, Menu.Event.KickOffEventStart?.ToString("ddd dd MMM yyyy - HH:mm"));
        builder.CloseElement();
        // The stash name badge needs a stash name, a non-empty event name and the configuration
        // flag off.
        if (Menu.Stash.Name != null && !string.IsNullOrEmpty(Menu.Event.Name) && !HideLocationName)
        {
            builder.OpenElement(41, "h4");
            builder.AddAttribute(42, "class", "border py-2.5 px-4 whitespace-nowrap h-fit w-fit text-xs");
            builder.AddContent(43, Menu.Stash.Name);
            builder.CloseElement();
        }
        // CanShowRecentOrders is passed as the If predicate together with the
        // ShowCopySuiteOrderFunctionality setting name. It adds the requirement that the stash is
        // a suite.
        builder.OpenComponent<SettingTemplate<bool>>(44);
        builder.AddAttribute(45, "If", (Func<bool, bool>)CanShowRecentOrders);
        builder.AddAttribute(46, "Name", "ShowCopySuiteOrderFunctionality");
        builder.AddAttribute(47, "ChildContent", (RenderFragment<bool>)(context => recent =>
        {
            recent.OpenElement(48, "button");
            recent.AddAttribute(49, "type", "button");
            recent.AddAttribute(50, "class", "btn-action w-fit xl:ml-auto");
            recent.AddAttribute(51, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenRecentOrdersView));
            recent.AddContent(52, "Recent Orders");
            recent.CloseElement();
        }));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(54, "div");
        builder.AddAttribute(55, "class", "grid grid-cols-[repeat(auto-fit,_minmax(220px,_1fr))] gap-2 items-center");

        builder.OpenElement(56, "div");
        builder.AddAttribute(57, "class");
        builder.AddMarkupContent(58, "<label for=\"HostName\" class=\"form-label\">Host Name</label>");
        builder.OpenElement(59, "div");
        builder.AddAttribute(60, "class", "input-validation");
        builder.OpenComponent<InputText>(61);
        builder.AddAttribute(62, "id", "HostName");
        builder.AddAttribute(63, "name", "HostName");
        builder.AddAttribute(64, "class", "form-input");
        builder.AddAttribute(65, "disabled", Menu.OrderExpired);
        builder.AddAttribute(66, "type", "text");
        builder.AddAttribute(67, "aria-label", "Host Name");
        builder.AddAttribute(68, "Value", Menu.HostName);
        // Value, ValueChanged and ValueExpression together form the binding InputText needs. The
        // expression also lets the ValidationMessage below find messages for Menu.HostName.
        builder.AddAttribute(69, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Menu.HostName = value));
        builder.AddAttribute(70, "ValueExpression", (Expression<Func<string>>)(() => Menu.HostName));
        builder.CloseComponent();
        builder.OpenComponent<ValidationMessage<string>>(72);
        builder.AddAttribute(73, "For", (Expression<Func<string>>)(() => Menu.HostName));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(75, "div");
        builder.AddAttribute(76, "class");
        builder.AddMarkupContent(77, "<label for=\"GuestsAttending\" class=\"form-label\">Adults</label>");
        builder.OpenComponent<Select<NamedParameter<int>, int>>(78);
        builder.AddAttribute(79, "Id", "GuestsAttending");
        builder.AddAttribute(80, "Required", true);
        // Both callbacks set the adult count, but only ChangeGuestAttending resizes package lines
        // and rebalances children. The select is locked once food ordering has expired, food or
        // drink is paid, or CanChangeBasket refuses.
        builder.AddAttribute(81, "OnValueChanged", EventCallback.Factory.Create<int>(this, ChangeGuestAttending));
        builder.AddAttribute(82, "IsEnabled", !Menu.FoodOrderExpired && !Menu.HasPaidFoodOrDrink() && CanChangeBasket());
        builder.AddAttribute(83, "Items", (IEnumerable<NamedParameter<int>>)Menu.GuestsAttendingOptions);
        builder.AddAttribute(84, "ValueField", (Func<NamedParameter<int>, int>)(x => x.Value));
        builder.AddAttribute(85, "Value", Menu.GuestsAttending.Value);
        builder.AddAttribute(86, "ValueChanged", EventCallback.Factory.Create<int>(this, value => Menu.GuestsAttending.Value = value));
        builder.AddAttribute(87, "ValueExpression", (Expression<Func<int>>)(() => Menu.GuestsAttending.Value));
        builder.AddAttribute(88, "DisplayName", (RenderFragment<NamedParameter<int>>)(context => display =>
        {
            display.AddContent(89, context?.Value);
        }));
        builder.AddAttribute(90, "PopoverContentItem", (RenderFragment<(Select<NamedParameter<int>, int>, ObjectAccessor<NamedParameter<int>>)>)(context => popover =>
        {
            popover.AddContent(91, context.Item2.Value.Name);
        }));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(93, "div");
        builder.AddAttribute(94, "class");
        builder.AddMarkupContent(95, "<label for=\"KidsAttending\" class=\"form-label\">Children (14 & Under)</label>");
        builder.OpenComponent<Select<NamedParameter<int>, int?>>(96);
        builder.AddAttribute(97, "Id", "KidsAttending");
        builder.AddAttribute(98, "OnValueChanged", EventCallback.Factory.Create<int?>(this, ChangeKidsGuestAttending));
        // The children select stays disabled unless there is at least one kids food or kids drink
        // option, besides the same expiry and payment locks as adults.
        builder.AddAttribute(99, "IsEnabled", !Menu.FoodOrderExpired && !Menu.HasPaidFoodOrDrink() && (Menu.KidsFoodMenuOptions.Count > 0 || Menu.KidsDrinkMenuOptions.Count > 0));
        builder.AddAttribute(100, "Items", (IEnumerable<NamedParameter<int>>)Menu.KidsAttendingOptions);
        builder.AddAttribute(101, "ValueField", (Func<NamedParameter<int>, int?>)(x => x.Value));
        builder.AddAttribute(102, "Value", Menu.KidsAttending.Value);
        builder.AddAttribute(103, "ValueChanged", EventCallback.Factory.Create<int?>(this, value => Menu.KidsAttending.Value = value));
        builder.AddAttribute(104, "ValueExpression", (Expression<Func<int?>>)(() => Menu.KidsAttending.Value));
        builder.AddAttribute(105, "DisplayName", (RenderFragment<NamedParameter<int>>)(item => display =>
        {
            // A null selection is displayed as 0.
            display.AddContent(106, item?.Value ?? 0);
        }));
        builder.AddAttribute(107, "PopoverContentItem", (RenderFragment<(Select<NamedParameter<int>, int?>, ObjectAccessor<NamedParameter<int>>)>)(context => popover =>
        {
            popover.AddContent(108, context.Item2.Value.Name);
        }));
        builder.CloseComponent();
        builder.CloseElement();

        // The supplier select renders only when the menu lists suppliers. A null choice is shown
        // as "None".
        if (Menu.Suppliers.Count > 0)
        {
            builder.OpenElement(109, "div");
            builder.AddMarkupContent(110, "<label for=\"Supplier\" class=\"form-label\">Food Supplier</label>");
            builder.OpenComponent<Select<SupplierDto, SupplierDto>>(111);
            builder.AddAttribute(112, "Id", "Supplier");
            builder.AddAttribute(113, "OnValueChanged", EventCallback.Factory.Create<SupplierDto>(this, ChangeSupplier));
            builder.AddAttribute(114, "IsEnabled", !Menu.FoodOrderExpired);
            builder.AddAttribute(115, "Items", (IEnumerable<SupplierDto>)Menu.Suppliers);
            builder.AddAttribute(116, "ValueField", (Func<SupplierDto, SupplierDto>)(x => x));
            builder.AddAttribute(117, "Value", Menu.Supplier.Value);
            builder.AddAttribute(118, "ValueChanged", EventCallback.Factory.Create<SupplierDto>(this, value => Menu.Supplier.Value = value));
            builder.AddAttribute(119, "ValueExpression", (Expression<Func<SupplierDto>>)(() => Menu.Supplier.Value));
            builder.AddAttribute(120, "DisplayName", (RenderFragment<SupplierDto>)(item => display =>
            {
                display.AddContent(121, item?.Name ?? "None");
            }));
            builder.AddAttribute(122, "PopoverContentItem", (RenderFragment<(Select<SupplierDto, SupplierDto>, ObjectAccessor<SupplierDto>)>)(context => popover =>
            {
                popover.AddContent(123, context.Item2.Value.Name);
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.OpenElement(124, "div");
        builder.AddMarkupContent(125, "<label for=\"PaymentMethod\" class=\"form-label\">Event Day Payment</label>");
        // Mirrors LoadAsync's default: CREDIT is removed from the options unless the guest is an
        // approved credit customer. The remaining enum values are sorted by value.
        var hideCredit = !(ContentStore.CurrentGuest.Value?.PaymentTypeId == GuestPaymentTypeEnum.CREDIT &&
                           ContentStore.CurrentGuest.Value.CreditCheckApproved);
        builder.OpenComponent<Select<GuestPaymentTypeEnum, GuestPaymentTypeEnum>>(126);
        builder.AddAttribute(127, "Id", "PaymentMethod");
        builder.AddAttribute(128, "Required", true);
        // The select is enabled only while the order is open and ShowPayOnEventDay is on. With
        // that setting off, the displayed value is "N/A" instead of the enum description.
        builder.AddAttribute(129, "IsEnabled", !Menu.OrderExpired && ShowPayOnEventDay);
        builder.AddAttribute(130, "Items", Enum.GetValues<GuestPaymentTypeEnum>()
            .WhereIIf(hideCredit, w => w != GuestPaymentTypeEnum.CREDIT)
            .OrderBy(o => o));
        builder.AddAttribute(131, "ValueField", (Func<GuestPaymentTypeEnum, GuestPaymentTypeEnum>)(x => x));
        builder.AddAttribute(132, "Value", Menu.SelectedPaymentMethod);
        builder.AddAttribute(133, "ValueChanged", EventCallback.Factory.Create<GuestPaymentTypeEnum>(this, value => Menu.SelectedPaymentMethod = value));
        builder.AddAttribute(134, "ValueExpression", (Expression<Func<GuestPaymentTypeEnum>>)(() => Menu.SelectedPaymentMethod));
        builder.AddAttribute(135, "DisplayName", (RenderFragment<GuestPaymentTypeEnum>)(context => display =>
        {
            if (ShowPayOnEventDay)
            {
                display.AddContent(136, context.GetDescription(true));
                return;
            }
            display.AddMarkupContent(137, "<span>N/A</span>");
        }));
        builder.AddAttribute(138, "PopoverContentItem", (RenderFragment<(Select<GuestPaymentTypeEnum, GuestPaymentTypeEnum>, ObjectAccessor<GuestPaymentTypeEnum>)>)(context => popover =>
        {
            popover.AddContent(139, context.Item2.Value.GetDescription(true));
        }));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(141, "div");
        builder.OpenComponent<PaymentType>(142);
        builder.CloseComponent();
        builder.CloseElement();
        // These three closes end the field grid, the section and the nav opened at the top of the
        // method, in that order.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(144, "div");
        builder.AddAttribute(145, "class", "container mt-6 lg:mt-8 pb-20 grid grid-cols-1 xl:grid-cols-12 gap-7 gap-x-6");
        builder.OpenElement(146, "section");
        builder.AddAttribute(147, "class", "xl:col-span-8 space-y-7");
        // One accordion per visible section. Only index 0 is expanded by default, and expansion is
        // stored on the action's Selected. SetKey by name keeps each accordion's state when
        // visibility changes shift positions.
        foreach (var (item, index) in EntityActions.Get<OrderPage>().Where(w => w.Visible(w)).WithIndex())
        {
            builder.OpenComponent<Accordion>(148);
            builder.AddAttribute(149, "Id", "menu");
            builder.AddAttribute(150, "DefaultIsExpanded", (bool?)(index == 0));
            builder.AddAttribute(151, "Class", "bg-surface text-surface-text px-4 py-6 lg:p-8 relative");
            builder.AddAttribute(152, "IsExpanded", item.Selected);
            builder.AddAttribute(153, "IsExpandedChanged", EventCallback.Factory.Create<bool>(this, value => item.Selected = value));
            builder.AddAttribute(154, "HeaderTemplate", (RenderFragment<bool>)(expanded => header => BuildMenuHeader(header, item, expanded)));
            builder.AddAttribute(180, "ChildContent", (RenderFragment)(menuContent => BuildMenuContent(menuContent, item)));
            builder.SetKey(item.Name);
            builder.CloseComponent();
        }
        builder.CloseElement();

        builder.OpenElement(187, "div");
        builder.AddAttribute(188, "class", "xl:col-span-4 space-y-8");
        builder.OpenElement(189, "div");
        builder.AddAttribute(190, "class", "hidden xl:block");
        // The summary renders in the wide layout and also before the first size report. At widths
        // below 992 px, the mobile footer at the bottom renders instead. Example: at 800 px only
        // the footer appears.
        if (_wnd == null || _wnd.MatchMedia("(min-width: 992px)"))
        {
            builder.OpenComponent<OrderSummaryView>(191);
            builder.CloseComponent();
        }
        builder.CloseElement();
        builder.OpenComponent<PromotionsView>(193);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(195, "div");
        builder.AddAttribute(196, "class", "grid mt-auto bg-surface text-surface-text shadow-[0_2px_16px_0_rgba(34,33,46,0.16)]");
        if (_wnd != null && _wnd.MatchMedia("(max-width: 991.98px)"))
        {
            builder.OpenComponent<OrderFooterView>(197);
            builder.CloseComponent();
        }
        builder.OpenElement(198, "div");
        builder.AddAttribute(199, "class", "px-6 xl:container py-3 lg:py-8");
        builder.OpenElement(200, "div");
        builder.AddAttribute(201, "class", "flex flex-wrap items-center w-full gap-y-6 gap-x-4 justify-between");

        builder.OpenElement(202, "button");
        builder.AddAttribute(203, "type", "button");
        builder.AddAttribute(204, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Back));
        builder.AddAttribute(205, "class", "btn-action flex items-center gap-2 font-button text-button uppercase h-6 w-fit");
        builder.OpenElement(206, "svg");
        builder.AddAttribute(207, "class", "w-3 h-3 rotate-90");
        builder.OpenElement(208, "use");
        builder.AddAttribute(209, "href", CustomIcons.ChevronDownTiny);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(210, "\n                                Back\n                            ");
        builder.CloseElement();

        // The download button renders only when the PayNowForPreorders setting is off. It is
        // disabled while either command runs, with unsaved changes, when not amending, or when the
        // basket count is zero.
        builder.OpenComponent<SettingTemplate<bool>>(212);
        builder.AddAttribute(213, "If", (Func<bool, bool>)(s => !s));
        builder.AddAttribute(214, "Name", "PayNowForPreorders");
        builder.AddAttribute(215, "ChildContent", (RenderFragment<bool>)(context => download =>
        {
            download.OpenComponent<ButtonDownload>(216);
            download.AddAttribute(217, "Class", "xs:ml-auto pb-0.5");
            download.AddAttribute(218, "Disabled", DownloadCommand.IsDisabled() || SubmitCommand.IsDisabled() ||
                                                  Menu.Changed.Value || !Menu.IsAmendingOrder || Menu.BasketCount.Value == 0d);
            download.AddAttribute(219, "Loading", DownloadCommand.IsDisabled());
            download.AddAttribute(220, "OnClick", EventCallback.Factory.Create(this, () => DownloadCommand.ExecuteAsync()));
            download.AddAttribute(221, "ChildContent", (RenderFragment)(text => text.AddContent(222, "Download Order")));
            download.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<Btn>(224);
        builder.AddAttribute(225, "type", "button");
        builder.AddAttribute(226, "Class", "btn-secondary w-full lg:w-fit");
        builder.AddAttribute(227, "Loading", IsProcessing.Value);
        // A plain button that runs SubmitCommand directly.
        builder.AddAttribute(228, "OnClick", EventCallback.Factory.Create(this, async () =>
        {
            await SubmitCommand.ExecuteAsync();
        }));
        // Submit needs unsaved changes, an open order and no save in flight.
        builder.AddAttribute(229, "Disabled", IsProcessing.Value || Menu.OrderExpired || SubmitCommand.IsDisabled() || !Menu.Changed.Value);
        builder.AddAttribute(230, "ChildContent", (RenderFragment)(text =>
        {
            // "Pay Order" takes priority when PayNow is on and the basket has items. Otherwise the
            // label is "Amend Order" for an existing order and "Save Order" for a new one.
            text.AddContent(231, PayNow && Menu.HasItems() ? "Pay Order" : Menu.IsAmendingOrder ? "Amend Order" : "Save Order");
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// The icon and title are always drawn. Expanded headers add the section's layout hook, a
    /// countdown and a divider, and collapsed headers show an edit icon and a "Change" button.
    /// </summary>
    private void BuildMenuHeader(RenderTreeBuilder builder, EntityAction item, bool expanded)
    {
        builder.OpenElement(155, "div");
        builder.AddAttribute(156, "class", "flex flex-wrap justify-between gap-4");
        builder.OpenElement(157, "span");
        builder.AddAttribute(158, "class", "bg-surface-quaternary-darken text-surface-quaternary-text self-start lg:self-center p-2 inline-flex w-10 h-10 shrink-0 items-center justify-center");
        builder.OpenElement(159, "svg");
        builder.AddAttribute(160, "class", "w-6 h-6");
        builder.OpenElement(161, "use");
        builder.AddAttribute(162, "href", item.Icon);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(164, "div");
        builder.AddAttribute(165, "class", "flex-1 self-center min-w-[120px] transition");
        builder.OpenElement(166, "span");
        builder.AddAttribute(167, "class", "block typography-body1 text-md xs:truncate ");
        builder.AddContent(168, item.Text);
        builder.CloseElement();
        if (expanded)
        {
            builder.OpenComponent<LayoutHookProvider>(169);
            builder.AddAttribute(170, "Name", item.Name);
            builder.CloseComponent();
        }
        builder.CloseElement();

        if (expanded)
        {
            // The countdown needs both the last order date and the go-live date, and is skipped
            // for Accessibility. Food on a suite stash counts down to go-live, and every other
            // case counts down to the last order date.
            if (item != null && Menu.Event.LastOrderDate.HasValue &&
                Menu.Event.GoLiveDate.HasValue && item.Name != Accessibility)
            {
                var endTime = item.Name == Food && Menu.Stash.Type == StashTypeEnum.SUITE
                    ? Menu.Event.GoLiveDate.Value
                    : Menu.Event.LastOrderDate.Value;
                builder.OpenComponent<CountdownTimerView>(171);
                builder.AddAttribute(172, "EndTime", endTime);
                builder.AddAttribute(173, "OnExpired", EventCallback.Factory.Create<bool>(this, CountdownExpired));
                // Keying by section name gives each section its own timer instance, not one reused
                // across sections.
                builder.SetKey(item.Name);
                builder.CloseComponent();
            }
        }
        else
        {
            builder.OpenElement(174, "svg");
            builder.AddAttribute(175, "class", "w-4 h-4 right-0 top-0 self-start block shrink-0 lg:hidden");
            builder.OpenElement(176, "use");
            builder.AddAttribute(177, "href", CustomIcons.EditPen);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(178, "<button type=\"button\" class=\"btn-action hidden lg:inline-grid w-full order-2 md:order-1 md:w-auto\">\n                                                Change\n                                            </button>");
        }
        // Closes the outer flex container opened at the top of the header.
        builder.CloseElement();

        if (expanded)
        {
            builder.AddMarkupContent(179, "<hr class=\"mt-6 mb-0\">");
        }
    }

    /// <summary>
    /// Static because it reads only the action. View is a OneOf: the T0 case is a component Type
    /// rendered through DynamicComponent, and the T1 case is a RenderFragment added as content.
    /// </summary>
    private static void BuildMenuContent(RenderTreeBuilder builder, EntityAction item)
    {
        builder.OpenElement(181, "section");
        builder.AddAttribute(182, "class");
        if (item.View.IsT0)
        {
            builder.OpenComponent<DynamicComponent>(183);
            builder.AddAttribute(184, "Type", item.View.AsT0);
            builder.SetKey(item.Name);
            builder.CloseComponent();
        }
        else
        {
            builder.AddContent(185, item.View.AsT1);
        }
        builder.CloseElement();
    }

    private bool CanShowRecentOrders(bool enabled)
    {
        // Null-safe on Menu and Stash, so the Recent Orders button is hidden when the store or
        // stash is missing, or when the stash is not a suite.
        return enabled && Menu?.Stash?.Type == StashTypeEnum.SUITE;
    }
}
