/*
 * Holds the client-side state of one guest preorder: the basket rows, the selected package ids,
 * the supplier and attendance values, and the event, stash and option lists. InitAsync loads all
 * of this from a GuestMenuDto, rebuilds the attendance and serving-time option lists, and then
 * calls GenerateBasket to turn the selected packages, enhancements and retail options into basket
 * rows. Mutators edit the private _basket through AddItem and the quantity methods, and most of
 * them call SetState(true) so that Changed raises. BasketCount and BasketPrice are reactive sums
 * that follow row additions, removals and quantity and price changes without being set by hand.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Extensions.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Tallabex.AspNetCore.Components.Notifications;
using Tallabex.AspNetCore.WebAssembly.Settings;
using Tallabex.GuestPortal.Orders.Dtos;
using Tallabex.GuestPortal.Services;
using Tallabex.GuestPortal.Shared.Models;
using Tallabex.Ordering.CategoryProduct;
using Tallabex.Ordering.EventsStashes;
using Tallabex.Ordering.Events.Dtos;
using Tallabex.Ordering.Guests;
using Tallabex.Ordering.Menus.Dtos;
using Tallabex.Ordering.Stashes.Dtos;
using Tallabex.Ordering.SuiteOrders;
using Tallabex.Ordering.Suppliers.Dtos;

namespace Tallabex.GuestPortal.Shared.Stores;

public class PreorderStore : DisposableObject, IMenu
{
    /// <summary>
    /// The only mutable basket list; outside code sees it through the read-only Basket view. Every
    /// add or remove path in this class goes through it.
    /// </summary>
    private readonly ReactiveCollection<BasketItemModel> _basket;

    private readonly IUiNotificationService _notificationService;
    private readonly ISettingProvider _settingProvider;
    /// <summary>
    /// Backing fields for properties whose setters also raise Changed.
    /// </summary>
    private DateTime? servingTime;
    private string hostName;
    private string dietaryComment;
    private GuestPaymentTypeEnum selectedPaymentMethod;

    public StashDto Stash { get; set; } = new();

    public EventDto Event { get; set; } = new();

    public List<PackageDto> KidsFoodMenuOptions { get; set; } = new();

    public List<PackageDto> KidsDrinkMenuOptions { get; set; } = new();

    public List<NamedParameter> PaymentNumbers { get; set; } = new();

    public List<NamedParameter> EventPaymentMethods { get; set; } = new();

    public List<NamedParameter> DestinationEvents { get; set; } = new();

    public List<NamedParameter<int>> GuestsAttendingOptions { get; set; } = new();

    public List<NamedParameter<int>> KidsAttendingOptions { get; set; } = new();

    public List<NamedParameter<DateTime>> ServingTimes { get; set; } = new();

    public List<SupplierDto> Suppliers { get; set; } = new();

    public List<PackageDto> FoodMenuOptions { get; set; } = new();

    public List<PackageDto> DrinkMenuOptions { get; set; } = new();

    public List<ListOptionDto> DietaryOptions { get; set; } = new();

    public List<FoodDietaryDto> SelectedDietaryOptions { get; set; } = new();

    public List<RetailOptionDto> RetailOptions { get; set; } = new();

    public List<EnhancementDto> EnhancementOptions { get; set; } = new();

    public List<EnhancementDto> SelectedEnhancementsOptions { get; set; } = new();

    public List<PromotionDto> PromotionOptions { get; set; } = new();

    public List<NamedParameter<decimal>> ServiceCharges { get; set; } = new();

    public OrderInvoice Invoice { get; set; } = new();

    public PreorderStore(IUiNotificationService notificationService, ISettingProvider settingProvider)
    {
        _notificationService = notificationService;
        _settingProvider = settingProvider;

        // The ImmediateScheduler makes the Basket view update on the calling thread during each
        // _basket change. Code can therefore read Basket straight after a mutation.
        _basket = new ReactiveCollection<BasketItemModel>().DisposeWith(this);
        Basket = _basket.ToReadOnlyReactiveCollection(scheduler: ImmediateScheduler.Instance).DisposeWith(this);

        // Default mode means a value is pushed only when it differs, and a new subscriber receives
        // the current value straight away.
        FoodMenuOptionId = new ReactivePropertySlim<int?>(mode: ReactivePropertyMode.Default).DisposeWith(this);
        DrinkMenuOptionId = new ReactivePropertySlim<int?>(mode: ReactivePropertyMode.Default).DisposeWith(this);
        KidsFoodMenuOptionId = new ReactivePropertySlim<int?>(mode: ReactivePropertyMode.Default).DisposeWith(this);
        KidsDrinkMenuOptionId = new ReactivePropertySlim<int?>(mode: ReactivePropertyMode.Default).DisposeWith(this);
        Supplier = new ReactivePropertySlim<SupplierDto>(mode: ReactivePropertyMode.Default).DisposeWith(this);
        KidsAttending = new ReactivePropertySlim<int?>(mode: ReactivePropertyMode.Default).DisposeWith(this);
        GuestsAttending = new ReactivePropertySlim<int>(mode: ReactivePropertyMode.Default).DisposeWith(this);
        // DistinctUntilChanged alone does not replay the current value on subscribe. The
        // subscription below therefore fires only on real changes. This matters because Changed
        // does not exist yet when that subscription is made.
        PaymentNumberId = new ReactivePropertySlim<int?>(mode: ReactivePropertyMode.DistinctUntilChanged).DisposeWith(this);

        // Recomputes on any row add, remove or reset, or on any row's Quantity change, and sums
        // the quantities. For example, rows of 3 and 2 give 5. A recomputation is pushed only if
        // the sum differs, and the value starts at 0.
        BasketCount = Observable.Merge(
            _basket.CollectionChangedAsObservable().ToUnit(),
            _basket.ObserveElementProperty(x => x.Quantity).ToUnit()
        ).Select(_ => _basket.Sum(x => x.Quantity)).ToReadOnlyReactivePropertySlim(default, mode: ReactivePropertyMode.DistinctUntilChanged).DisposeWith(this);


        // Recomputes when BasketCount changes or when any row's RealPrice changes, and sums
        // TotalPrice. Mode None pushes every recomputation, even an unchanged total.
        BasketPrice = Observable.Merge(
            BasketCount.ToUnit(),
            _basket.ObserveElementProperty(x => x.RealPrice).ToUnit()
        ).Select(_ => _basket.Sum(x => x.TotalPrice)).ToReactiveProperty(mode: ReactivePropertyMode.None).DisposeWith(this);

         // Only a changed payment number marks the store as changed.
         PaymentNumberId.Subscribe(_ => SetState(true)).DisposeWith(this);

        // Mode None makes every assignment raise, so repeated SetState(true) calls each notify
        // subscribers.
        Changed = new ReactivePropertySlim<bool>(mode: ReactivePropertyMode.None).DisposeWith(this);

    }

    public ReactivePropertySlim<bool> Changed { get; }

    public ReadOnlyReactiveCollection<BasketItemModel> Basket { get; }

    public IReadOnlyReactiveProperty<double> BasketCount { get; }

    public IReadOnlyReactiveProperty<decimal> BasketPrice { get; }

    public ReactivePropertySlim<int?> FoodMenuOptionId { get; }

    public ReactivePropertySlim<int?> DrinkMenuOptionId { get; }

    public ReactivePropertySlim<int?> KidsFoodMenuOptionId { get; }

    public ReactivePropertySlim<int?> KidsDrinkMenuOptionId { get; }

    public ReactivePropertySlim<SupplierDto> Supplier { get; }

    public ReactivePropertySlim<int?> KidsAttending { get; }

    public ReactivePropertySlim<int> GuestsAttending { get; }

    public ReactivePropertySlim<int?> PaymentNumberId { get; }


    public decimal? ServiceChargePercent { get; set; }

    public StashTypeEnum Type { get; set; }

    public StashesSubtypeEnum SubType { get; set; }

    public string HostName
    {
        get => hostName;
        set
        {
            hostName = value;
            SetState(true);
        }
    }

    /// <summary>
    /// The attribute only carries metadata for a validator. The setter stores a value of any
    /// length.
    /// </summary>
    [MaxLength(300)]
    public string DietaryComment
    {
        get => dietaryComment;
        set
        {
            dietaryComment = value;
            SetState(true);
        }
    }

    public DateTime? ServingTime
    {
        get => servingTime;
        set
        {
            servingTime = value;
            SetState(true);
        }
    }

    public GuestPaymentTypeEnum SelectedPaymentMethod
    {
        get => selectedPaymentMethod;
        set
        {
            selectedPaymentMethod = value;
            SetState(true);
        }
    }

    public GuestSubPaymentTypeEnum SelectedSubPaymentMethod { get; set; }

    public int MinGuestsAttending { get; set; }

    public int MaxGuestsAttending { get; set; }

    public bool ShowNoneForPackages { get; set; }

    /// <summary>
    /// Looks up the selected id in the current option list. The result is null when no id is
    /// selected or when the id is not in the list.
    /// </summary>
    public PackageDto FoodMenuOption => FoodMenuOptions.FirstOrDefault(w => w.Id == FoodMenuOptionId.Value);

    public PackageDto DrinkMenuOption => DrinkMenuOptions.FirstOrDefault(w => w.Id == DrinkMenuOptionId.Value);

    public PackageDto KidsFoodMenuOption => KidsFoodMenuOptions.FirstOrDefault(w => w.Id == KidsFoodMenuOptionId.Value);

    public PackageDto KidsDrinkMenuOption => KidsDrinkMenuOptions.FirstOrDefault(w => w.Id == KidsDrinkMenuOptionId.Value);


    public List<PromotionDto> FilteredPromotionOptions() =>
        PromotionOptions.OrderBy(o => o.Price).ToList();

    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, the predicate keeps food enhancements of the
    /// selected supplier plus every non-food enhancement. The first argument guards the predicate
    /// on whether a supplier is set.
    /// </summary>
    public List<EnhancementDto> FilteredEnhancementOptions() =>
        EnhancementOptions.WhereIIf(Supplier.Value != null, w => w.SupplierId == Supplier.Value.Id && w.Type == SuitePackageTypeEnum.FoodEnhancement || w.Type != SuitePackageTypeEnum.FoodEnhancement).ToList();

    /// <summary>
    /// Food and kids food are filtered on the selected supplier's id; drink lists are only sorted
    /// by price.
    /// </summary>
    public List<PackageDto> FilteredFoodMenuOptions() =>
        FoodMenuOptions.WhereIIf(Supplier.Value != null, w => w.SupplierId == Supplier.Value.Id).OrderBy(o => o.Price).ToList();

    public List<PackageDto> FilteredKidsFoodMenuOptions() =>
        KidsFoodMenuOptions.WhereIIf(Supplier.Value != null, w => w.SupplierId == Supplier.Value.Id).OrderBy(o => o.Price).ToList();

    public List<PackageDto> FilteredDrinkMenuOptions() =>
        DrinkMenuOptions.OrderBy(o => o.Price).ToList();

    public List<PackageDto> FilteredKidsDrinkMenuOptions() =>
        KidsDrinkMenuOptions.OrderBy(o => o.Price).ToList();

    /// <summary>
    /// Only counts rows of type Food; kids food rows do not count.
    /// </summary>
    public bool HasFood() =>  Basket.Any(w => w.Type == SuitePackageTypeEnum.Food);

    public bool HasFoodOrFoodEnhancement() => Basket.Any(w => w.Type == SuitePackageTypeEnum.Food || w.Type == SuitePackageTypeEnum.FoodEnhancement);

    /// <summary>
    /// A null kids count adds nothing. For example, 10 guests with null kids gives 10.
    /// </summary>
    public int TotalGuestsAttending => GuestsAttending.Value + (KidsAttending.Value ?? 0);


    /// <summary>
    /// The multiplication binds before ??, so a null ServiceChargePercent yields 0. Rows are left
    /// out when either their Type or their ProductType is retail merchandise. The percent is
    /// applied as a plain multiplier: 200 of non-retail rows with 0.1 gives 20.
    /// </summary>
    public decimal TotalServiceChargeValue => Basket.Where(w => w.Type != SuitePackageTypeEnum.RetailMerchandise && w.ProductType != CategoryProductGroupEnum.RetailMerchandise).Sum(s => s.TotalPrice) * ServiceChargePercent ?? 0;

    /// <summary>
    /// Same rule as TotalServiceChargeValue, but it sums TotalFinalPrice instead of TotalPrice.
    /// </summary>
    public decimal TotalFinalServiceChargeValue => Basket.Where(w => w.Type != SuitePackageTypeEnum.RetailMerchandise && w.ProductType != CategoryProductGroupEnum.RetailMerchandise).Sum(s => s.TotalFinalPrice) * ServiceChargePercent ?? 0;

    /// <summary>
    /// Competition stashes close food ordering at the event's last order date; all other stashes
    /// close it at the go-live date. Both compare against local DateTime.Now.
    /// </summary>
    public bool FoodOrderExpired =>
        Stash.Type == StashTypeEnum.Competition
        ? Event.LastOrderDate <= DateTime.Now
        :Event.GoLiveDate <= DateTime.Now;

    public bool DrinkOrderExpired => Event.LastOrderDate <= DateTime.Now;

    public bool EnhancementOrderExpired => Event.LastOrderDate <= DateTime.Now;

    /// <summary>
    /// True only when food, drink and enhancement ordering have all closed. Drink and enhancement
    /// use the same cutoff.
    /// </summary>
    public bool OrderExpired => FoodOrderExpired && DrinkOrderExpired && EnhancementOrderExpired;

    /// <summary>
    /// Looks at the loaded invoice, not the basket. Only food, kids food, beverage and kids
    /// beverage lines count.
    /// </summary>
    public bool HasPaidFoodOrDrink() => Invoice.Items.Any(a => a.Type == SuitePackageTypeEnum.Beverage || a.Type == SuitePackageTypeEnum.Food || a.Type == SuitePackageTypeEnum.KidsFood || a.Type == SuitePackageTypeEnum.KidsBeverage);

    /// <summary>
    /// Any selected package id counts as having items, even when the basket is empty. Without one,
    /// the basket must hold a positive total quantity.
    /// </summary>
    public bool HasItems()
    {
        if (FoodMenuOptionId.Value == null && KidsFoodMenuOptionId.Value == null && KidsDrinkMenuOptionId.Value == null && DrinkMenuOptionId.Value == null)
        {
            return BasketCount.Value > 0;
        }

        return true;
    }

    public bool IsAmendingOrder { get; set; }

    public bool IsInitialized { get; set; }

    /// <summary>
    /// Clearing first empties the basket, so GenerateBasket's "not already present" checks start
    /// from nothing. The dto is then copied in, the option lists are rebuilt, and rows are
    /// generated. IsInitialized becomes true only after GenerateBasket has finished.
    /// </summary>
    public async Task InitAsync(GuestMenuDto dto)
    {
        ClearBasket();

        Invoice = dto.Invoice;

        // Supplier becomes null when SupplierId matches none of the dto's suppliers.
        // Supplier-filtered lists and enhancements depend on this value.
        Supplier.Value = dto.Suppliers.FirstOrDefault(w => w.Id == dto.SupplierId);
        GuestsAttending.Value = dto.GuestsAttending;
        MinGuestsAttending = dto.MinGuestsAttending;
        MaxGuestsAttending = dto.MaxGuestsAttending;
        HostName = dto.HostName;
        KidsAttending.Value = dto.KidsAttending;
        FoodMenuOptionId.Value = dto.FoodMenuOptionId;
        DrinkMenuOptionId.Value = dto.DrinkMenuOptionId;
        KidsFoodMenuOptionId.Value = dto.KidsFoodMenuOptionId;
        KidsDrinkMenuOptionId.Value = dto.KidsDrinkMenuOptionId;
        ServiceCharges = dto.ServiceCharges;
        ServiceChargePercent = dto.ServiceChargePercent;
        DietaryComment = dto.DietaryComment;
        FoodMenuOptions = dto.FoodMenuOptions;
        DrinkMenuOptions = dto.DrinkMenuOptions;
        KidsFoodMenuOptions = dto.KidsFoodMenuOptions;
        KidsDrinkMenuOptions = dto.KidsDrinkMenuOptions;
        DestinationEvents = dto.DestinationEvents;
        EventPaymentMethods = dto.EventPaymentMethods;
        GuestsAttendingOptions = dto.GuestsAttendingOptions;
        KidsAttendingOptions = dto.KidsAttendingOptions;
        ServingTime = dto.ServingTime;
        ServingTimes = dto.ServingTimes;
        Suppliers = dto.Suppliers;
        DietaryOptions = dto.DietaryOptions;
        SelectedDietaryOptions = dto.SelectedDietaryOptions;
        EnhancementOptions = dto.EnhancementOptions;
        SelectedEnhancementsOptions = dto.SelectedEnhancementsOptions;
        RetailOptions = dto.RetailOptions; 
        PromotionOptions = dto.PromotionOptions;
        Event = dto.Event;
        Stash = dto.Stash;
        PaymentNumberId.Value = dto.PaymentNumberId;
        PaymentNumbers = dto.PaymentNumbers;
        SelectedPaymentMethod = dto.SelectedPaymentMethod;
        ShowNoneForPackages = dto.ShowNoneForPackages;
        Type = dto.Type;
        SubType = dto.SubType;
        MinGuestsAttending = dto.MinGuestsAttending;
        MaxGuestsAttending = dto.MaxGuestsAttending;
        // An order counts as an amendment when the invoice already has items, any package id is
        // selected, any retail option has a positive quantity, or any enhancement is selected.
        IsAmendingOrder = Invoice.Items.Any() || FoodMenuOptionId.Value != null || KidsFoodMenuOptionId.Value != null || KidsDrinkMenuOptionId.Value != null || DrinkMenuOptionId.Value != null || RetailOptions.Any(a => a.Quantity > 0) || SelectedEnhancementsOptions.Count > 0;

        var min = MinGuestsAttending;
        // The guest options replace the list just copied from the dto and run from
        // MinGuestsAttending to MaxGuestsAttending via EventHelper.
        GuestsAttendingOptions = EventHelper
            .GetNumberOfGuestsOptions(min, MaxGuestsAttending)
            .Select(s => new NamedParameter<int>(s.ToString(), s)).ToList();

        // The third argument is the width of the guest range. For example, min 10 and max 20 give
        // 11.
        KidsAttendingOptions = EventHelper
            .GetNumberOfChildrenOptions(1, 0, MaxGuestsAttending - min + 1)
            .Select(s => new NamedParameter<int>(s.ToString(), s)).ToList();

        // Each time is labelled in 24-hour "HH:mm" form.
        ServingTimes = EventHelper
            .GetEventServingTimes(Event.StartTime, Event.EndTime, Event.GatesOpen, Event.ServiceWindow)
            .Select(s => new NamedParameter<DateTime>(s.ToString("HH:mm"), s)).ToList();

        await GenerateBasket();

        IsInitialized = true;
    }

    /// <summary>
    /// Adds one row per selected package type only if no row of that type exists yet, so a second
    /// call does not duplicate rows. Enhancement and retail rows are added only for positive
    /// quantities.
    /// </summary>
    public async Task GenerateBasket()
    {
        if (FoodMenuOption is not null)
        {
            if (!_basket.Any(f => f.Type == SuitePackageTypeEnum.Food))
            {
                // The adult food row's quantity is the guest count.
                Add(FoodMenuOption, GuestsAttending.Value);
            }
        }

        if (KidsFoodMenuOption is not null)
        {
            // The kids food row is added only when at least one child attends; its quantity is the
            // kids count.
            if((KidsAttending.Value ?? 0) > 0)
            {
                if (!_basket.Any(f => f.Type == SuitePackageTypeEnum.KidsFood))
                {
                    Add(KidsFoodMenuOption, KidsAttending.Value.Value);
                }
            }
        }

        if (DrinkMenuOption is not null)
        {
            if (!_basket.Any(f => f.Type == SuitePackageTypeEnum.Beverage))
            {
                // Drink packages use their own Quantity, not the guest count.
                var drink = Add(DrinkMenuOption, DrinkMenuOption.Quantity);

                // When this setting is on, the drink row may be set between 1 and the guest count.
                // DecreaseQuantity and IncreaseProductQuantity enforce these bounds.
                if(await _settingProvider.IsTrueAsync("CustomBeverageQuantity"))
                {
                    drink.Min = 1;
                    drink.Max = GuestsAttending.Value;
                }
            }
        }

        if (KidsDrinkMenuOption is not null)
        {
            if (!_basket.Any(f => f.Type == SuitePackageTypeEnum.KidsBeverage))
            {
                Add(KidsDrinkMenuOption, KidsDrinkMenuOption.Quantity);
            }
        }

        foreach (var item in SelectedEnhancementsOptions.Where(e => e.Quantity > 0))
        {
            // Enhancements are de-duplicated by PreOrderId and Type.
            if (!_basket.Any(b => b.PreOrderId == item.PreOrderId && b.Type == item.Type))
            {
                Add(item, item.Quantity);
            }
        }

        foreach (var item in RetailOptions.Where(e => e.Quantity > 0))
        {
            // Retail options are matched against rows by ProductId and the retail merchandise
            // type.
            if (!_basket.Any(b => b.ProductId == item.Id && b.Type == SuitePackageTypeEnum.RetailMerchandise))
            {
                Add(item, item.Quantity);
            }
        }
    }

    /// <summary>
    /// Changed is the single signal that the preorder has unsaved edits.
    /// </summary>
    public void SetState(bool save) => Changed.Value = save;

    public void SetServingTime(DateTime? time)
    {
        ServingTime = time;
        SetState(true);
    }

    public void SetServiceCharge(decimal? charge)
    {
        ServiceChargePercent = charge;
        SetState(true);
    }

    /// <summary>
    /// Basket prices are recomputed only when the food selection actually changes. NorimalizePrice
    /// is handed this store after the new id is set, so it sees the new selection.
    /// </summary>
    public void SelectFoodPackage(PackageDto package)
    {
        if (FoodMenuOptionId.Value != package?.Id)
        {
            FoodMenuOptionId.Value = package?.Id;

            foreach (var item in _basket)
            {
                item.NorimalizePrice(this);
            }

            SetState(true);
        }

        // This check runs even when the id did not change. Having no food package always clears
        // the serving time.
        if (FoodMenuOptionId.Value is null)
        {
            ServingTime = null;
        }
    }

    /// <summary>
    /// Unlike the adult setters, the kids setters neither recompute prices nor call SetState.
    /// </summary>
    public void SelectKidsFoodPackage(PackageDto package) => KidsFoodMenuOptionId.Value = package?.Id;

    public void SelectKidsDrinkPackage(PackageDto package) => KidsDrinkMenuOptionId.Value = package?.Id;

    public void SelectDrinkPackage(PackageDto package)
    {
        if (DrinkMenuOptionId.Value != package?.Id)
        {
            DrinkMenuOptionId.Value = package?.Id;

            foreach (var item in _basket)
            {
                item.NorimalizePrice(this);
            }

            SetState(true);
        }
    }

    /// <summary>
    /// Same price recomputation as the package setters, but without marking the store changed.
    /// </summary>
    public void NormalizeBasket()
    {
        foreach (var item in _basket)
        {
            item.NorimalizePrice(this);
        }
    }

    /// <summary>
    /// Returns false when nothing was added: a null item, a full basket, or an existing row already
    /// at its Max. Returns true otherwise.
    /// </summary>
    public bool AddItem(BasketItemModel item)
    {
        if (item is null) return false;

        // The cap counts rows, not quantities. A row with quantity 50 counts once.
        if (Basket.Count() >= 200)
        {
            _notificationService.Warn("The maximum products in the basket is 200");
            return false;
        }

        // Rows with modifiers or course items are never merged with an existing row. Each one is
        // inserted as its own row.
        if (item.Modifiers.Count > 0 || item.CourseItems.Count > 0)
        {
            // Keeps the groups ordered at the top of the basket: food, then kids food, then
            // beverage, then kids beverage, then everything else. For example, with [Food,
            // KidsFood, Beverage, Enhancement], a new kids beverage goes to index 3, before the
            // enhancement.
            switch (item.Type)
            {
                case SuitePackageTypeEnum.Food:
                    _basket.Insert(0, item);
                    break;
                case SuitePackageTypeEnum.KidsFood:
                    _basket.Insert(_basket.Count(a => a.Type == SuitePackageTypeEnum.Food), item);
                    break;
                case SuitePackageTypeEnum.Beverage:
                    _basket.Insert(_basket.Count(a => a.Type == SuitePackageTypeEnum.Food || a.Type == SuitePackageTypeEnum.KidsFood), item);
                    break;
                case SuitePackageTypeEnum.KidsBeverage:
                    _basket.Insert(_basket.Count(a => a.Type == SuitePackageTypeEnum.Food || a.Type == SuitePackageTypeEnum.KidsFood || a.Type == SuitePackageTypeEnum.Beverage), item);
                    break;
                case SuitePackageTypeEnum.FoodEnhancement:
                case SuitePackageTypeEnum.BeverageEnhancement:
                default:
                    _basket.Add(item);
                    break;
            }

            item.NorimalizePrice(this);
        }
        else
        {
            // Plain items merge with an existing row of the same Id and Type.
            var exists = Basket.FirstOrDefault(i => i.Id == item.Id && i.Type == item.Type);

            if (exists is not null && exists.Max is not null && exists.Max <= exists.Quantity) return false;

            if (exists is not null)
            {
                // A merge adds exactly one to the existing row and discards the incoming item,
                // whatever its own Quantity.
                exists.Quantity++;
            }
            else
            {
                switch (item.Type)
                {
                    case SuitePackageTypeEnum.Food:
                        _basket.Insert(0, item);
                        break;
                    case SuitePackageTypeEnum.KidsFood:
                        _basket.Insert(_basket.Count(a => a.Type == SuitePackageTypeEnum.Food), item);
                        break;
                    case SuitePackageTypeEnum.Beverage:
                        _basket.Insert(_basket.Count(a => a.Type == SuitePackageTypeEnum.Food || a.Type == SuitePackageTypeEnum.KidsFood), item);
                        break;
                    case SuitePackageTypeEnum.KidsBeverage:
                        _basket.Insert(_basket.Count(a => a.Type == SuitePackageTypeEnum.Food || a.Type == SuitePackageTypeEnum.KidsFood || a.Type == SuitePackageTypeEnum.Beverage), item);
                        break;
                    default:
                        _basket.Add(item);
                        break;
                }

                // The price is recomputed only for a newly inserted row.
                item.NorimalizePrice(this);
            }
        }

        SetState(true);

        return true;
    }

    /// <summary>
    /// Matches rows whose Id equals the package's InternalId, ordering rows without modifiers
    /// first. Only the first match is changed, because the loop returns after one pass. When there
    /// is no match, Changed is left untouched.
    /// </summary>
    public void DecreaseProductQuantity(PackageDto item)
    {
        var exist = _basket.OrderBy(w => w.HasModifiers ? 1 : 0)
            .Where(b => b.Id == item.InternalId)
            .ToArray();

        for (int i = 0; i < exist.Length; i++)
        {
            var product = exist[i];

            // At or below Min, the row drops to zero and is removed. For example, Min 5 and
            // Quantity 5 give 0 and the row is removed, while Quantity 6 gives 5.
            if (product.Min is not null && product.Min >= product.Quantity)
            {
                product.Quantity = 0;
            }

            if (product.Quantity > 0)
            {
                --product.Quantity;
            }

            if (product.Quantity == 0)
            {
                _basket.Remove(product);
            }

            SetState(true);

            return;
        }
    }

    /// <summary>
    /// Touches only the first row whose Id equals the package's InternalId, and stops at Max. It
    /// does nothing when no row matches.
    /// </summary>
    public void IncreaseProductQuantity(PackageDto item)
    {
        var exist = _basket.FirstOrDefault(b => b.Id == item.InternalId);

        if (exist is not null)
        {
            if (exist.Max is not null && exist.Max <= exist.Quantity)
            {
                return;
            }

            exist.Quantity++;

            SetState(true);
        }
    }

    /// <summary>
    /// Sets the quantity as given, with no Min or Max check and no removal at zero. Returns the
    /// basket row, or null when no row has the item's InternalId.
    /// </summary>
    public BasketItemModel SetProductQuantity(BasketItemModel item, double quantity)
    {
        var exist = _basket.FirstOrDefault(w => w.InternalId == item.InternalId);

        if (exist is not null)
        {
            exist.Quantity = quantity;
            SetState(true);

            return exist;
        }

        return null;
    }

    /// <summary>
    /// A matched row is replaced at the same index, so the group order is kept. Otherwise AddItem
    /// applies its cap and merge rules.
    /// </summary>
    public void ReplaceOrAddItem(BasketItemModel current, BasketItemModel item)
    {
        var exist = _basket.FirstOrDefault(w => w.InternalId == current?.InternalId);

        if (exist is not null)
        {
            var index = _basket.IndexOf(exist);
            _basket[index] = item;
            SetState(true);
        }
        else
        {
            AddItem(item);
        }
    }

    /// <summary>
    /// Copies destination's values onto the existing row in place. It does not call SetState.
    /// </summary>
    public void UpdateItem(BasketItemModel source, BasketItemModel destination)
    {
        var exist = _basket.FirstOrDefault(w => w.InternalId == source?.InternalId);

        if (exist is not null)
        {
            new BasketItemSelfMapper().Map(destination, exist);
        }
    }

    /// <summary>
    /// Each removal goes through RemoveItem, so Changed raises once per removed row.
    /// </summary>
    public void RemoveItems(params BasketItemModel[] items)
    {
        foreach (var item in items)
        {
            RemoveItem(item);
        }
    }

    public void RemoveItem(BasketItemModel item)
    {
        var exist = _basket.FirstOrDefault(w => w.InternalId == item.InternalId);

        if (exist is not null)
        {
            _basket.Remove(exist);

            SetState(true);
        }
    }

    /// <summary>
    /// Unlike IncreaseProductQuantity, this does not check Max.
    /// </summary>
    public void IncreaseQuantity(BasketItemModel item)
    {
        var exist = _basket.FirstOrDefault(w => w.InternalId == item.InternalId);

        if (exist is not null)
        {
            exist.Quantity++;
            SetState(true);
        }
    }

    public void DecreaseQuantity(BasketItemModel item)
    {
        var exist = _basket.FirstOrDefault(w => w.InternalId == item.InternalId);

        if (exist is not null)
        {
            // The same Min rule as DecreaseProductQuantity applies: a row at or below Min is
            // removed outright.
            if (exist.Min is not null && exist.Min >= exist.Quantity)
            {
                exist.Quantity = 0;
            }

            if (exist.Quantity > 0)
            {
                --exist.Quantity;
            }

            if (exist.Quantity == 0)
            {
                RemoveItem(exist);
            }

            SetState(true);
        }
    }

    public double GetBasketQuantity(BasketItemModel item)
    {
        var exist = _basket.FirstOrDefault(w => w.InternalId == item.InternalId);

        if (exist is not null)
        {
            return exist.Quantity;
        }

        return 0;
    }

    /// <summary>
    /// Matches a row's Id against the package's InternalId and returns the first match's quantity,
    /// or 0 when none matches.
    /// </summary>
    public double GetBasketProductQuantity(PackageDto item)
    {
        var exist = _basket.FirstOrDefault(w => w.Id == item.InternalId);

        if (exist is not null)
        {
            return exist.Quantity;
        }

        return 0;
    }

    /// <summary>
    /// Only the adult food and drink ids are reset here; the kids ids keep their values. SetState
    /// is not called.
    /// </summary>
    public void ClearBasket()
    {
        _basket.Clear();
        DrinkMenuOptionId.Value = null;
        FoodMenuOptionId.Value = null;
    }

    /// <summary>
    /// Requires a row with this InternalId and a matching modifier for each entry; otherwise a null
    /// dereference throws. BasketPrice recomputes only when RealPrice raises a change or
    /// BasketCount changes.
    /// </summary>
    public void ToggleModifiers(string internalId, ICollection<ModifierItemDto> modifiers)
    {
        var exist = _basket.FirstOrDefault(b => b.InternalId == internalId);

        foreach (var modifier in modifiers)
        {
            exist.Modifiers.FirstOrDefault(w => w.Id == modifier.Id && w.GroupId == modifier.GroupId).Selected = modifier.Selected;
        }

        SetState(true);

        exist.NotifyPriceChanged();
    }

    /// <summary>
    /// Finds the first row with this ProductId and copies IsSelected to every course item matching
    /// Id and MenuCourseId. The row must exist.
    /// </summary>
    public void ToggleCourseItems(int productId, ICollection<PackageMenuItemDto> courseItems)
    {
        var exist = _basket.FirstOrDefault(b => b.ProductId == productId);

        foreach (var item in courseItems)
        {
            foreach (var product in exist.CourseItems.Where(w => w.Id == item.Id && w.MenuCourseId == item.MenuCourseId))
            {
                product.IsSelected = item.IsSelected;
            }
        }

        SetState(true);

        exist.NotifyPriceChanged();
    }

    /// <summary>
    /// Returns the new row even when AddItem rejected it or merged it into an existing row.
    /// </summary>
    private BasketItemModel Add(PackageDto package, double quantity)
    {
        var product = new BasketItemModel(package, quantity);
        AddItem(product);

        return product;
    }
}
