/*
 * Renders a guest-portal list of enhancement items for one package type, with category tabs and
 * controls to add items to the basket, change their quantity and edit their modifiers.
 * OnInitializedAsync reads a setting, subscribes to basket-count, timer-expiry and supplier
 * streams, then calls Refresh. Refresh rebuilds the Categories, SelectedCategory and
 * EnhancementsOptions fields, and the render methods read only those fields. Every basket read and
 * write goes through the cascaded PreorderStore. Its basket-count stream triggers the re-render
 * that swaps the Add button for the quantity stepper.
 */
using System.Extensions;
using System.Extensions.Collections.Generic;
using System.Reactive.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using OneOf;
using Reactive.Bindings.Notifiers;
using Tallabex.AspNetCore.Components;
using Tallabex.AspNetCore.WebAssembly.Settings;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.AspNetCore.WebAssembly.Theming.Components.Enums;
using Tallabex.GuestPortal.Orders.Dtos;
using Tallabex.GuestPortal.Shared.Components;
using Tallabex.GuestPortal.Shared.Events;
using Tallabex.GuestPortal.Shared.Models;
using Tallabex.GuestPortal.Shared.Pages.Orders.Modals;
using Tallabex.GuestPortal.Shared.Stores;
using Tallabex.Models;
using Tallabex.Ordering;
using Tallabex.Ordering.SuiteOrders;
using Reactive.Bindings.Extensions;
using Tallabex.Ordering.Menus.Dtos;
using Tallabex.AspNetCore.Components.Feedback;

namespace Tallabex.GuestPortal.Shared.Pages.Orders;

public class EnhancementView : BaseView
{
    /// <summary>
    /// True only when the setting is on and the stash type is not Address. When true, Refresh hides
    /// items already in the food or drink package, and a beverage notice is rendered.
    /// </summary>
    protected bool PayBeverageEnhancementsOnConsumption;

    /// <summary>
    /// Rebuilt on every Refresh from the store's filtered enhancement options plus promotion
    /// options.
    /// </summary>
    protected List<EnhancementDto> AllOptions;

    /// <summary>
    /// Dereferenced without a null check in OnInitializedAsync, so this cascading value must be
    /// supplied before the component initializes.
    /// </summary>
    [CascadingParameter(Name = nameof(Menu))]
    public PreorderStore Menu { get; set; }

    /// <summary>
    /// Filters which items and categories are shown, and its name becomes the layout hook's Name.
    /// </summary>
    [Parameter]
    public SuitePackageTypeEnum Type { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // The setting key is the literal name of the field,
        // "PayBeverageEnhancementsOnConsumption".
        var b = await SettingProvider.GetAsync<bool>(nameof(PayBeverageEnhancementsOnConsumption));
        // An Address stash turns the flag off whatever the setting says.
        PayBeverageEnhancementsOnConsumption = b && Menu.Type != Tallabex.Ordering.EventsStashes.StashTypeEnum.Address;

        // Re-renders when the basket count changes, so quantities and the Add/stepper choice stay
        // current. DisposeWith ties the subscription to this component's lifetime.
        Menu.BasketCount
            .Subscribe(s =>
            {
                InvokeStateHasChanged();
            })
            .DisposeWith(this);

        // Re-renders when the timer expires, so the disabled states based on
        // EnhancementOrderExpired are re-evaluated.
        MessageBroker.Subscribe((TimerExpired _) =>
            {
                InvokeStateHasChanged();
            })
            .DisposeWith(this);

        // Skip(1) drops the first value the stream delivers, so only later supplier changes
        // rebuild the lists. The initial build is the explicit Refresh below.
        Menu.Supplier.Skip(1).Subscribe(_ =>
        {
            Refresh();
        }).DisposeWith(this);

        // Runs after the flag is set, because Refresh's package filters depend on it.
        Refresh();
        await base.OnInitializedAsync();
    }
    
    [Inject]
    public IMessageBroker MessageBroker { get; set; }

    [Parameter]
    public bool ShowDownloadPdf { get; set; } = true;

    /// <summary>
    /// Distinct category names, ordered by CategoryOrderIndex and then by name.
    /// </summary>
    protected List<string> Categories = new();

    /// <summary>
    /// Null until the first Refresh. It is kept across refreshes while some item of this Type still
    /// has that category.
    /// </summary>
    protected string SelectedCategory { get; set; }
    
    /// <summary>
    /// Items of the selected category, ordered package by package. BuildEnhancementGrid renders
    /// this list.
    /// </summary>
    protected List<EnhancementDto> EnhancementsOptions = new();
    
    protected void Refresh()
    {
        var drinkPackage = Menu.DrinkMenuOption;
        var foodPackage = Menu.FoodMenuOption;
        // Promotions whose Id matches a filtered option are excluded, so an item is not listed
        // twice. Union also drops duplicates by equality.
        AllOptions = Menu.FilteredEnhancementOptions()
            .Union(Menu.PromotionOptions.Where(w => !Menu.FilteredEnhancementOptions()
                .Select(s => s.Id).Contains(w.Id)))
            .ToList();

        // Drops items whose Id matches a StockUnitId in the food or drink package. Each filter is
        // conditioned on that package being non-null and the flag being set, because the predicate
        // reads the package's Items.
        var itemsToAdd = AllOptions
            .WhereIIf(foodPackage != null && PayBeverageEnhancementsOnConsumption,
                w => !foodPackage.Items.Select(s => s.StockUnitId).Contains(w.Id))
            .WhereIIf(drinkPackage != null && PayBeverageEnhancementsOnConsumption,
                w => !drinkPackage.Items.Select(s => s.StockUnitId).Contains(w.Id))
            .ToList();
        
        // GroupBy keeps first-appearance order, so this yields distinct names in sorted order.
        // Example: (Wine, 2), (Beer, 1), (Ale, 1) gives Ale, Beer, Wine.
        Categories = itemsToAdd
            .Where(e => e.Type == Type)
            .OrderBy(e=>e.CategoryOrderIndex)
            .ThenBy(e=>e.CategoryName)
            .GroupBy(e=>e.CategoryName, e => e.CategoryName, (g, _) => g)
            .ToList();
        // Falls back to the first category when none is selected or the selected one has no items
        // of this Type. With no categories, it falls back to null.
        if (SelectedCategory == null || !itemsToAdd.Any(a=>a.Type == Type && a.CategoryName == SelectedCategory))
        {
            SelectedCategory = Categories.FirstOrDefault();
        }
        // A null or empty SelectedCategory keeps every item of this Type. Sorting by PackageId
        // makes the following groups come out in package order.
        itemsToAdd = itemsToAdd
            .Where(w => w.Type == Type && (w.CategoryName == SelectedCategory || string.IsNullOrEmpty(SelectedCategory)))
            .OrderBy(e => e.PackageId)
            .ToList();
        var sortedArray = new List<EnhancementDto>();
        var groups = itemsToAdd.GroupBy(e => e.PackageId);
        foreach (var group in groups)
        {
            // If any item in a package has OrderIndex 0, the whole package is sorted by price,
            // highest first. Example: OrderIndex 0 at price 5 and OrderIndex 3 at price 9 gives 9,
            // then 5. Otherwise the package is sorted by OrderIndex.
            if (group.Any(e=>e.OrderIndex == 0))
            {
                sortedArray.AddRange(group
                    .OrderByDescending(e=>e.Price));
            }
            else
            {
                sortedArray.AddRange(group
                    .OrderBy(e=>e.OrderIndex));
            }

        }

        // The list is replaced rather than mutated, and the next render picks it up.
        EnhancementsOptions = sortedArray;
    }

    /// <summary>
    /// Called by the Tabs component's SelectedTabChanged. If the chosen category has no items,
    /// Refresh reverts the selection to the first category.
    /// </summary>
    protected void SelectCategory(string category)
    {
        SelectedCategory = category;
        Refresh();
    }

    protected double? GetProductQuantity(EnhancementDto item)
    {
        return Menu.GetBasketProductQuantity(item);
    }

    protected void DecreaseQuantity(EnhancementDto item)
    {
        Menu.DecreaseProductQuantity(item);
    }

    protected void IncreaseQuantity(EnhancementDto item)
    {
        Menu.IncreaseProductQuantity(item);
    }

    /// <summary>
    /// A new basket line starts at the item's Min quantity.
    /// </summary>
    protected void AddProduct(EnhancementDto item)
    {
        var basket = new BasketItemModel(item, item.Min);
        Menu.AddItem(basket);
    }

    protected async Task OpenModifiersDialog(EnhancementDto item)
    {
        // Items without modifier groups open no dialog.
        if (item.ModifierGroups.Count == 0)
            return;

        // Takes the first basket line that matches both product and supplier.
        var basket = Menu.Basket.FirstOrDefault(w =>
            w.ProductId == item.Id && w.SupplierId == item.SupplierId
        );

        var parameters = new DialogParameters { { "Model", basket } };

        // The basket line is passed to the dialog as its "Model" parameter, and the dialog's
        // result is awaited.
        var result = await ModalService.Show<ModifierDialog>("Modify your Order", parameters,
            new Tallabex.AspNetCore.WebAssembly.Theming.Components.DialogOptions
            {
                MaxWidth = "lg", CloseButton = true
            }).Result;

        // On confirm, the returned modifier items are applied to the basket line identified by its
        // InternalId.
        if (!result.Cancelled)
        {
            var x = result.Data.As<ICollection<ModifierItemDto>>();
            Menu.ToggleModifiers(basket.InternalId, x);
        }
    }

    /// <summary>
    /// Renders the layout hook, then the optional beverage notice, then the tabs. Sequence numbers
    /// are unique across all the builder methods, so the diff matches frames by source position.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<LayoutHook>(0);
        builder.AddAttribute(1, "Name", Type.ToString());
        builder.AddAttribute(2, "ChildContent", (RenderFragment)BuildLayoutHookContent);
        builder.CloseComponent();

        // The notice appears only for the Beverage type when the flag is set.
        if (Type == SuitePackageTypeEnum.Beverage
            && Menu.Type != Tallabex.Ordering.EventsStashes.StashTypeEnum.Address
            && PayBeverageEnhancementsOnConsumption)
        {
            builder.AddMarkupContent(7, "<div class=\"rounded-t-none border-none justify-start\"><span class=\"p-2 typography-body2 w-full\">\r\n            Beverage will be charged on consumption\r\n        </span></div>");
        }

        builder.OpenComponent<Tabs>(8);
        builder.AddAttribute(9, "RenderMode", PanelRenderMode.Lazy);
        // A tab change re-runs Refresh through SelectCategory.
        builder.AddAttribute(10, "SelectedTabChanged", EventCallback.Factory.Create<string>(this, SelectCategory));
        builder.AddAttribute(11, "ContentClass", "mt-2 tabs");
        builder.AddAttribute(12, "Items", (RenderFragment)BuildTabItems);
        builder.AddAttribute(18, "Content", (RenderFragment)BuildTabPanels);
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders nothing when ShowDownloadPdf is false. The download link always passes a Food
    /// package, whatever Type is.
    /// </summary>
    private void BuildLayoutHookContent(RenderTreeBuilder builder)
    {
        if (!ShowDownloadPdf)
            return;

        builder.OpenComponent<DownloadMenuView>(3);
        builder.AddAttribute(4, "Package", new PackageDto { Type = SuitePackageTypeEnum.Food });
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
            content.AddMarkupContent(6, "\r\n            Download Menu\r\n        ")));
        builder.CloseComponent();
    }

    /// <summary>
    /// Each Tab's Name matches the Name of a TabPanel, which pairs each tab with its panel.
    /// </summary>
    private void BuildTabItems(RenderTreeBuilder builder)
    {
        foreach (var category in Categories)
        {
            builder.OpenComponent<Tab>(13);
            builder.AddAttribute(14, "Class", "px-4 lg:px-8 tab");
            builder.AddAttribute(15, "Name", category);
            builder.AddAttribute(16, "ChildContent", (RenderFragment)(content => content.AddContent(17, category)));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Every panel renders the same grid from EnhancementsOptions, which holds only the selected
    /// category's items. SetKey on the category keeps panel identity stable when Categories is
    /// rebuilt.
    /// </summary>
    private void BuildTabPanels(RenderTreeBuilder builder)
    {
        foreach (var category in Categories)
        {
            builder.OpenComponent<TabPanel>(19);
            builder.AddAttribute(20, "Name", category);
            builder.AddAttribute(21, "ChildContent", (RenderFragment)BuildEnhancementGrid);
            builder.SetKey(category);
            builder.CloseComponent();
        }
    }

    private void BuildEnhancementGrid(RenderTreeBuilder builder)
    {
        if (EnhancementsOptions.Count == 0)
            return;

        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "class", "grid grid-cols-[repeat(auto-fill,_minmax(min(100%,_140px),_1fr))] gap-4 items-center");

        foreach (var item in EnhancementsOptions)
        {
            // Read once per item per render. Null means the item is not in the basket.
            var quantity = GetProductQuantity(item);

            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "id", item.InternalId);
            builder.AddAttribute(26, "class", "flex flex-col gap-y-1 items-center justify-center text-center h-full");
            // Keying on InternalId preserves element identity when Refresh reorders the items.
            builder.SetKey(item.InternalId);

            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "justify-center mix-blend-multiply bg-surface");
            builder.OpenComponent<Tooltip>(29);
            // The tooltip is enabled only for a non-blank description, which is rendered as HTML.
            builder.AddAttribute(30, "IsEnabled", !item.Description.IIsNullOrWhiteSpace());
            builder.AddAttribute(31, "MaxWidth", 200);
            builder.AddAttribute(32, "Delay", 200d);
            builder.AddAttribute(33, "Class", "shadow p-2");
            builder.AddAttribute(34, "Color", "black");
            builder.AddAttribute(35, "TooltipContent", (RenderFragment)(tooltip =>
            {
                tooltip.AddMarkupContent(36, "<div></div>\r\n                                            ");
                tooltip.AddContent(37, BaseDomComponent.Html(item.Description));
            }));
            builder.AddAttribute(38, "ChildContent", (RenderFragment)(image =>
            {
                image.OpenComponent<Img>(39);
                image.AddAttribute(40, "Class", "h-20");
                image.AddAttribute(41, "Image", OneOf<IHasImage, string>.FromT0(item));
                image.AddAttribute(42, "Alt", item.Name);
                image.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(44, "span");
            builder.AddAttribute(45, "class", "text-sm w-full line-clamp-3");
            builder.AddContent(46, item.Name);
            builder.CloseElement();

            builder.OpenElement(48, "div");
            builder.AddAttribute(49, "class", "mt-auto w-full flex flex-col gap-y-1");
            builder.OpenElement(50, "span");
            builder.AddAttribute(51, "class", "text-sm");
            // The price is computed with the store as context and formatted with CurrencySign.
            builder.AddContent(52, (string)Currency.Create(CurrencySign, item.GetPrice(Menu)));
            builder.CloseElement();

            // A null quantity compares as false, so items not in the basket get Add. Items in
            // the basket get the stepper.
            if (quantity > 0)
            {
                builder.OpenElement(53, "div");
                builder.AddAttribute(54, "class", "flex items-center w-full justify-center gap-1");
                builder.AddAttribute(55, "role", "group");

                builder.OpenElement(56, "button");
                builder.AddAttribute(57, "type", "button");
                builder.AddAttribute(58, "class", "enabled:hover:bg-tertiary-lighten w-10 h-8 disabled:opacity-40");
                builder.AddAttribute(59, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DecreaseQuantity(item)));
                // The minus button is disabled only after the order window expires.
                builder.AddAttribute(60, "disabled", Menu.EnhancementOrderExpired);
                builder.AddMarkupContent(61, "<i class=\"fa-solid fa-minus text-xl\"></i>");
                builder.CloseElement();

                builder.OpenElement(63, "span");
                builder.AddAttribute(64, "class", "typography-body1 p-2 grid place-content-center w-10 h-8 bg-tertiary text-tertiary-text");
                builder.AddContent(65, quantity);
                builder.CloseElement();

                builder.OpenElement(67, "button");
                builder.AddAttribute(68, "type", "button");
                // The plus button is disabled at the cap. Example: with Max 3 and quantity 3, 3 >=
                // 3 disables it.
                builder.AddAttribute(69, "disabled", Menu.EnhancementOrderExpired || quantity >= item.Max);
                builder.AddAttribute(70, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IncreaseQuantity(item)));
                builder.AddAttribute(71, "class", "enabled:hover:bg-tertiary-lighten w-10 h-8 transition disabled:opacity-40");
                builder.AddMarkupContent(72, "<i class=\"fa-solid fa-plus text-xl\"></i>");
                builder.CloseElement();

                // The edit button renders only when some group has modifiers and the order has not
                // expired.
                if (item.ModifierGroups.Any(g => g.HasModifiers) && !Menu.EnhancementOrderExpired)
                {
                    builder.OpenElement(73, "button");
                    builder.AddAttribute(74, "type", "button");
                    builder.AddAttribute(75, "class", "");
                    builder.AddAttribute(76, "disabled", !item.ModifierGroups.Any(g => g.HasModifiers) || Menu.EnhancementOrderExpired);
                    builder.AddAttribute(77, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenModifiersDialog(item)));
                    builder.OpenComponent<Icon>(78);
                    builder.AddAttribute(79, "Path", "fas fa-pen");
                    builder.CloseComponent();
                    builder.CloseElement();
                }

                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(80, "button");
                builder.AddAttribute(81, "type", "button");
                // Add is disabled once the order window expires.
                builder.AddAttribute(82, "disabled", Menu.EnhancementOrderExpired);
                builder.AddAttribute(83, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddProduct(item)));
                builder.AddAttribute(84, "class", "btn btn-sm btn-surface-outline w-full");
                builder.AddMarkupContent(85, "\r\n                                            Add\r\n                                        ");
                builder.CloseElement();
            }

            // Closes the price-and-controls block. The next CloseElement closes the item card.
            builder.CloseElement();
            builder.CloseElement();
        }

        // Closes the grid container.
        builder.CloseElement();
    }
}
