/*
 * Lets a guest choose the adult food and kids' food packages for an order, working on a cascaded
 * PreorderStore that holds the basket and the current selections. On initialization it subscribes
 * to store and broker signals so the view re-renders. If the order type calls for food and nothing
 * is chosen yet, it auto-selects the first filtered food option. Option lists are rebuilt whenever
 * the supplier emits. Picking a package goes through SelectPackageAsync: packages with courses
 * open a course dialog, and the rest go straight to AddPackageAsync, which keeps one basket line
 * per package type.
 */
using System.Extensions;
using System.Reactive.Linq;
using Flurl;
using Microsoft.AspNetCore.Components;
using Reactive.Bindings;
using Reactive.Bindings.Notifiers;
using Tallabex.AspNetCore.Components.Notifications;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.GuestPortal.Orders.Dtos;
using Tallabex.GuestPortal.Shared.Dialogs;
using Tallabex.GuestPortal.Shared.Events;
using Tallabex.GuestPortal.Shared.Extensions;
using Tallabex.GuestPortal.Shared.Models;
using Tallabex.GuestPortal.Shared.Pages.Orders.Modals;
using Tallabex.GuestPortal.Shared.Stores;
using Tallabex.Ordering.EventsStashes;
using Tallabex.Ordering.SuiteOrders;

namespace Tallabex.GuestPortal.Shared.Pages.Orders;

public partial class FoodView : BaseView
{
    /// <summary>
    /// Every method reads and mutates this store, so the view must sit under a cascading value
    /// named "Menu"; if it doesn't, OnInitializedAsync throws on first access.
    /// </summary>
    [CascadingParameter(Name = "Menu")]
    public PreorderStore Menu { get; set; }

    [Inject]
    public IMessageBroker MessageBroker { get; set; }

    /// <summary>
    /// Both lists stay empty until the Supplier subscription below fills them from the filtered
    /// options.
    /// </summary>
    protected List<PackageDto> MenuOptions = new();
    protected List<PackageDto> KidsMenuOptions = new();

    private readonly AsyncReactiveCommand<PackageDto> DownloadCommand;

    public FoodView()
    {
        // AsyncReactiveCommand disables itself while DownloadMenuAsync runs, so repeated clicks
        // don't start overlapping downloads.
        DownloadCommand = new AsyncReactiveCommand<PackageDto>()
            .WithSubscribe(DownloadMenuAsync)
            .DisposeWith(this);
    }

    protected override async Task OnInitializedAsync()
    {
        Menu.BasketCount.Subscribe(_ => InvokeStateHasChanged()).DisposeWith(this);
        Menu.Changed.Subscribe(_ => InvokeStateHasChanged()).DisposeWith(this);
        MessageBroker.Subscribe<TimerExpired>(_ => InvokeStateHasChanged()).DisposeWith(this);

        // && binds tighter than ||, so this reads (Events and not ShowNoneForPackages) or (Stashes
        // and FoodInclusive); for example, a Stashes order with FoodInclusive false skips
        // auto-selection.
        if (Menu.Type == StashTypeEnum.Events && !Menu.ShowNoneForPackages ||
            Menu.Type == StashTypeEnum.Stashes && Menu.Stash.FoodInclusive)
        {
            if (Menu.FoodMenuOptionId.Value is null && !Menu.FoodOrderExpired)
            {
                // FirstOrDefault can yield null, and AddPackageAsync then only clears any Food
                // line and the food selection.
                await AddPackageAsync(Menu.FilteredFoodMenuOptions().FirstOrDefault());
            }
        }

        Menu.Supplier.Subscribe(_ =>
        {
            MenuOptions = Menu.FilteredFoodMenuOptions().ToList();
            KidsMenuOptions = Menu.FilteredKidsFoodMenuOptions().ToList();
            StateHasChanged();
        }).DisposeWith(this);

        // Merging the two selections means a change to either one triggers a re-render.
        Menu.FoodMenuOptionId.Merge(Menu.KidsFoodMenuOptionId).Subscribe(_ => StateHasChanged()).DisposeWith(this);

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Null removes the first Food-type line. Otherwise Food lines take GuestsAttending and every
    /// other type takes KidsAttending or 0; e.g. 12 guests and null kids give a Food line of 12 and
    /// a KidsFood line of 0. Any existing line of the same type is replaced rather than duplicated.
    /// </summary>
    protected Task AddPackageAsync(PackageDto? package)
    {
        if (package is null)
        {
            var item = Menu.Basket.Where(i => i.Type == SuitePackageTypeEnum.Food).FirstOrDefault();
            if (item is not null)
            {
                Menu.RemoveItem(item);
            }
        }
        else
        {
            var quantity = package.Type == SuitePackageTypeEnum.Food
                ? Menu.GuestsAttending.Value
                : (Menu.KidsAttending.Value ?? 0);
            var foodItem = new BasketItemModel(package, quantity);
            var currentItem = Menu.Basket.Where(i => package.Type == i.Type).FirstOrDefault();
            Menu.ReplaceOrAddItem(currentItem, foodItem);
        }

        // A null package clears only the adult food selection; the kids' selection is left as it
        // was.
        if (package is null || package.Type is SuitePackageTypeEnum.Food)
        {
            Menu.SelectFoodPackage(package);
        }

        if (package?.Type is SuitePackageTypeEnum.KidsFood)
        {
            Menu.SelectKidsFoodPackage(package);
        }

        // The work is synchronous, so a completed task lets callers await it like the other
        // handlers.
        return Task.CompletedTask;
    }

    protected async Task SelectPackageAsync(PackageDto? package)
    {
        // Once food ordering has expired, picking does nothing, including clearing with null.
        if (Menu.FoodOrderExpired)
        {
            return;
        }

        // For a null package, the null-conditional comparison is false, so null goes to
        // AddPackageAsync and clears the food line.
        if (package?.MenuCourses.Count > 0)
        {
            await OpenMenuView(package);
        }
        else
        {
            await AddPackageAsync(package);
        }
    }

    /// <summary>
    /// From SelectPackageAsync only the courses branch is reached; the image view runs only when
    /// this is called with a course-less package.
    /// </summary>
    protected async Task OpenMenuView(PackageDto package)
    {
        if (package.MenuCourses.Count > 0)
        {
            await OpenCoursesDialog(package);
        }
        else
        {
            await OpenMenuImageView(package);
        }
    }

    protected async Task OpenMenuImageView(PackageDto package)
    {
        // Without a PDF filename, no dialog opens.
        if (!String.IsNullOrWhiteSpace(package.PdfFilename))
        {
            string pdfPath = await SettingProvider.GetFoodMenuImageAddressAsync();

            var parameters = new DialogParameters
            {
                ["Source"] = pdfPath.AppendPathSegment(package.PdfFilename).ToString(),
            };

            ModalService.Show<IFrameDialog>(
                "MENU",
                parameters,
                new DialogOptions
                {
                    MaxWidth = "xxl",
                }
            );
        }
    }

    protected async Task OpenCoursesDialog(PackageDto package)
    {
        var basket = Menu.Basket.FirstOrDefault(w =>
            w.ProductId == package.Id &&
            w.SupplierId == package.SupplierId
        );

        bool disabled = Menu.FoodOrderExpired;
        BasketItemModel? previousItem = null;
        bool addedOnOpen = false;

        // An expired order gets a detached line used only for read-only display. Otherwise the
        // package is added first, replacing any same-type line (kept in previousItem), so the
        // dialog edits the live basket line.
        if (basket is null)
        {
            if (disabled)
            {
                int quantity = package.Type == SuitePackageTypeEnum.Food
                    ? Menu.GuestsAttending.Value
                    : (Menu.KidsAttending.Value ?? 0);
                basket = new BasketItemModel(package, quantity);
            }
            else
            {
                previousItem = Menu.Basket.FirstOrDefault(i => i.Type == package.Type);
                await AddPackageAsync(package);
                addedOnOpen = true;
                basket = Menu.Basket.FirstOrDefault(w =>
                    w.ProductId == package.Id &&
                    w.SupplierId == package.SupplierId
                );
            }
        }

        // If the re-lookup after adding finds nothing, no dialog is shown.
        if (basket is null)
        {
            return;
        }

        var parameters = new DialogParameters
        {
            ["Model"] = basket,
            ["Disabled"] = disabled,
        };

        var result = await ModalService.Show<CourseSelectionDialog>(
            "MENU",
            parameters,
            new DialogOptions
            {
                MaxWidth = "lg",
                CloseButton = true,
            }
        ).Result;

        // Results from a read-only dialog are ignored.
        if (!disabled)
        {
            if (result.Cancelled)
            {
                // Cancelling without picking any course undoes the add made on opening, restoring
                // the earlier choice of that type or clearing the matching selection.
                if (addedOnOpen && basket.SelectedCourseItems.Count == 0)
                {
                    // The earlier line has the same type, so it is selected where the added one was.
                    PackageDto? previousPackage = null;
                    if (previousItem is not null)
                    {
                        Menu.ReplaceOrAddItem(basket, previousItem);
                        // If the previous product is no longer among the filtered options, the
                        // selection below becomes null even though its line was restored.
                        previousPackage = Menu.FilteredFoodMenuOptions()
                            .Concat(Menu.FilteredKidsFoodMenuOptions())
                            .FirstOrDefault(p => p.Id == previousItem.ProductId && p.SupplierId == previousItem.SupplierId);
                    }
                    else
                    {
                        Menu.RemoveItem(basket);
                    }

                    if (basket.Type == SuitePackageTypeEnum.Food)
                    {
                        Menu.SelectFoodPackage(previousPackage);
                    }
                    if (basket.Type == SuitePackageTypeEnum.KidsFood)
                    {
                        Menu.SelectKidsFoodPackage(previousPackage);
                    }
                }
            }
            else
            {
                // The dialog's data is taken as the chosen menu items and applied to the line by
                // its product id.
                var selectedItems = result.Data.As<ICollection<PackageMenuItemDto>>();

                Menu.ToggleCourseItems(basket.ProductId, selectedItems);
            }
        }
    }

    protected async Task DownloadMenuAsync(PackageDto package)
    {
        // Course packages open the course dialog instead of downloading, which may add the package
        // to the basket just as choosing it would.
        if (package.MenuCourses.Count > 0)
        {
            await OpenCoursesDialog(package);
            return;
        }

        if (!String.IsNullOrWhiteSpace(package.PdfFilename))
        {
            // The relative endpoint gets the filename as the FoodMenus query parameter, which
            // Flurl encodes.
            var downloadQuery = "api/reports/download-pdf"
                .SetQueryParams(new
                {
                    FoodMenus = package.PdfFilename
                });

            try
            {
                // The JS "download" function reports success as a bool; false becomes a "File not
                // found" warning, and thrown errors are shown as an alert instead of escaping the
                // command.
                var result = await JSRunner.JsInvokeAsync<bool>("download", downloadQuery.ToString());
                if (!result)
                {
                    await NotificationService.Warn("File not found");
                }
            }
            catch (Exception e)
            {
                await this.AlertErrorAsync(e);
            }
        }
    }
}
