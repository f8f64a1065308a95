/*
 * Shows and edits a per-guest list of dietary requirements and allergens held in the cascaded
 * PreorderStore. Guests add, edit or delete entries through the AllergensDialog modal, and each
 * change is posted to the "orders/save-dietary" endpoint. Initialisation reads one setting and
 * subscribes to timer-expiry messages and basket changes, and each of these triggers a re-render.
 * A basket change can also reset dietary option quantities. Edit and delete commit the store state
 * before posting, while add posts first and undoes the local insert if the post throws.
 * BuildRenderTree turns the setting and the order expiry into one disabled flag that hides the add
 * button and greys out the row buttons.
 */
using System;
using System.Collections.Generic;
using System.Extensions;
using System.Linq;
using System.Threading.Tasks;
using Flurl.Http;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Reactive.Bindings.Extensions;
using Tallabex.AspNetCore.Components.Feedback;
using Tallabex.AspNetCore.WebAssembly.Settings;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.GuestPortal.Orders.Dtos;
using Tallabex.GuestPortal.Shared.Events;
using Tallabex.GuestPortal.Shared.Icons;
using Tallabex.GuestPortal.Shared.Pages.Orders.Modals;
using Tallabex.GuestPortal.Shared.Stores;

namespace Tallabex.GuestPortal.Shared.Pages.Orders;

public class AllergensView : BaseView
{
    /// <summary>
    /// Loaded once in OnInitializedAsync and false until that await completes, so a render before
    /// then treats the view as disabled.
    /// </summary>
    protected bool EnableAlwaysAllergens;

    /// <summary>
    /// Supplied by an ancestor cascading value named "Menu". Every method here dereferences it
    /// without a null check.
    /// </summary>
    [CascadingParameter(Name = "Menu")]
    public PreorderStore Menu { get; set; }

    /// <summary>
    /// Read only by GetAllergenQuantity, where it selects either the allergen options or the
    /// non-allergen options.
    /// </summary>
    [Parameter]
    public bool IsAllergen { get; set; }

    #region Services

    [Inject] public Reactive.Bindings.Notifiers.IMessageBroker MessageBroker { get; set; }
    #endregion

    protected override async Task OnInitializedAsync()
    {
        EnableAlwaysAllergens = await SettingProvider.IsTrueAsync("EnableAlwaysAllergens");

        // The expiry can change Menu.EnhancementOrderExpired-driven output, so the component
        // re-renders and BuildRenderTree recomputes its disabled flag.
        MessageBroker.Subscribe<TimerExpired>(_ => { InvokeStateHasChanged(); }).DisposeWith(this);
        Menu.Basket.CollectionChangedAsObservable().Subscribe(s =>
        {
            // With no food or food enhancement in the basket and the setting off, every dietary
            // option quantity is zeroed. For example, removing the last food item resets any
            // quantity of 2 back to 0.
            if (!Menu.HasFoodOrFoodEnhancement() && !EnableAlwaysAllergens)
            {
                foreach (var item in Menu.DietaryOptions)
                {
                    item.Quantity = 0;
                }
            }

            InvokeStateHasChanged();
        }).DisposeWith(this);

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Filters on the IsAllergen flag and then on the item's Id, and sums the quantities. With no
    /// match the sum is 0 rather than null.
    /// </summary>
    protected double? GetAllergenQuantity(ListOptionDto item)
    {
        return Menu.DietaryOptions.Where(w => w.IsAllergen == IsAllergen).Where(i => i.Id == item.Id)
            .Sum(i => i.Quantity);
    }

    protected async Task EditDietary(FoodDietaryDto item)
    {
        // Entries are matched by PersonName, so if two entries share a name, the first one in the
        // list is edited.
        var option = Menu.SelectedDietaryOptions.Where(b => b.PersonName == item.PersonName).FirstOrDefault();

        if (option != null)
        {
            // The full option list is split by IsAllergen into the two lists the dialog shows. The
            // live SelectedDietaryOptions list is passed in, not a copy.
            var parameters = new DialogParameters()
            {
                ["EventId"] = Menu.Event.Id,
                ["StashId"] = Menu.Stash.Id,
                ["AllergensList"] = Menu.DietaryOptions.Where(w => w.IsAllergen).ToList(),
                ["DietaryOptions"] = Menu.DietaryOptions.Where(w => !w.IsAllergen).ToList(),
                ["FoodDietary"] = option,
                ["SelectedFoodDietaries"] = Menu.SelectedDietaryOptions
            };

            var result = await ModalService.Show<AllergensDialog>("Edit Person", parameters, new DialogOptions()
            {
                CloseButton = true
            }).Result;

            // The dialog's values are copied onto the existing entry object rather than replacing
            // it. The row keyed by that object in BuildRenderTree therefore keeps its identity.
            if (!result.Cancelled)
            {
                var dialog = result.Data.As<FoodDietaryDto>();
                option.DietaryOptions = dialog.DietaryOptions;
                option.PersonName = dialog.PersonName;
                option.InvitationId = dialog.InvitationId;

                // The store state is saved before the post. If SaveDietary throws here, nothing
                // catches it and the local edit stays in place.
                Menu.SetState(save: true);
                await SaveDietary(dialog.DietaryOptions, dialog.PersonName, dialog.InvitationId);
            }
        }
    }

    protected async Task DeleteDietary(FoodDietaryDto item)
    {
        var option = Menu.SelectedDietaryOptions.Where(b => b.PersonName == item.PersonName).FirstOrDefault();

        if (option != null)
        {
            // The entry is removed locally first. The same save endpoint is then called with null
            // options for that person and invitation.
            Menu.SelectedDietaryOptions.Remove(option);

            Menu.SetState(save: true);
            await SaveDietary(null, item.PersonName, item.InvitationId);
        }
    }

    protected async Task AddAllergensView()
    {
        // Caps entries at the number of attending guests. For example, with TotalGuestsAttending =
        // 3 and three entries already, a warning is shown and no dialog opens.
        if (Menu.SelectedDietaryOptions.Count >= Menu.TotalGuestsAttending)
        {
            await NotificationService.Warn(
                "Тhe guest list with food allergens is full.");
            return;
        }

        var parameters = new DialogParameters()
        {
            ["EventId"] = Menu.Event.Id,
            ["StashId"] = Menu.Stash.Id,
            ["AllergensList"] = Menu.DietaryOptions.Where(w => w.IsAllergen).ToList(),
            ["DietaryOptions"] = Menu.DietaryOptions.Where(w => !w.IsAllergen).ToList(),
            ["FoodDietary"] = new FoodDietaryDto(),
            ["SelectedFoodDietaries"] = Menu.SelectedDietaryOptions
        };

        var result = await ModalService.Show<AllergensDialog>("Add Person", parameters, new DialogOptions()
        {
            CloseButton = true
        }).Result;

        if (!result.Cancelled)
        {
            var dialog = result.Data.As<FoodDietaryDto>();
            // The entry is added locally before the server call. If the post fails, the entry
            // is removed again and SetState is not reached.
            Menu.SelectedDietaryOptions.Add(dialog);
            try
            {
                await SaveDietary(dialog.DietaryOptions, dialog.PersonName, dialog.InvitationId);
            }
            catch (FlurlHttpException)
            {
                Menu.SelectedDietaryOptions.Remove(dialog);
                await NotificationService.Warn("The guest could not be saved. Please try again.");
                return;
            }
            // Reached only after a successful post, so a failed add never saves the store state.
            Menu.SetState(save: true);
        }
    }

    /// <summary>
    /// Builds the request from the current event, stash and package plus the given person's
    /// options, and posts it as JSON. Flurl throws FlurlHttpException on a failed call, and the
    /// exception propagates to the caller.
    /// </summary>
    private async Task SaveDietary(List<ListOptionDto> items, string personName, int? invitationId)
    {
        var dto = new SaveDietaryDto
        {
            EventId = Menu.Event.Id,
            StashId = Menu.Stash.Id,
            PackageId = Menu.FoodMenuOptionId.Value.GetValueOrDefault(),
            DietaryOptions = items,
            InvitationId = invitationId,
            PersonName = personName,
        };

        var res = await Http
            .Request("orders/save-dietary", "Api")
            .PostJsonAsync(dto)
            .ReceiveJson<SaveOrderCommandResponse>();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The view is read-only when the setting is off or the enhancement order has expired. For
        // example, with the setting on but the order expired, disabled is true.
        var disabled = !EnableAlwaysAllergens || Menu.EnhancementOrderExpired;

        // Content for the layout slot named "AllergensDietaryRequirements". The fragment renders
        // nothing when disabled, so the Add Guest button appears only in the editable state.
        builder.OpenComponent<LayoutHook>(0);
        builder.AddAttribute(1, "Name", "AllergensDietaryRequirements");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(hook =>
        {
            if (disabled)
            {
                return;
            }

            hook.OpenElement(3, "button");
            hook.AddAttribute(4, "type", "button");
            hook.AddAttribute(5, "class", "btn-action w-fit after:h-px after:bottom-0");
            hook.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddAllergensView()));
            hook.AddAttribute(7, "disabled", disabled);
            // Prevents the default action and stops the click from reaching handlers on ancestor
            // elements inside the layout slot.
            hook.AddEventPreventDefaultAttribute(8, "onclick", true);
            hook.AddEventStopPropagationAttribute(9, "onclick", true);
            hook.AddMarkupContent(10, "Add Guest");
            hook.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "rounded-t-none border-none flex-wrap gap-4 md:flex-nowrap relative justify-between");
        // There are three outcomes: disabled with no entries shows a placeholder, enabled shows
        // instructions, and disabled with entries shows no text here.
        if (disabled && Menu.SelectedDietaryOptions.Count == 0)
        {
            builder.AddMarkupContent(14,
                "<span class=\"opacity-70 text-center flex justify-center items-center typography-body1 text-sm\">No allergens or dietary requirements have been specified</span>");
        }
        else if (!disabled)
        {
            builder.AddMarkupContent(15,
                "<span class=\"typography-subtitle2 font-normal text-sm w-full\">Please let us know of any dietary requirements by pressing ‘add guest’ then completing the form. If your dietary requirement is not shown, please leave a comment on your order.</span>");
        }
        builder.CloseElement();

        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "flex flex-col");
        // Each entry becomes one grid row. The sequence numbers are fixed per source position and
        // repeat on every loop iteration, which is how the render tree diffing expects loops to be
        // written.
        foreach (var item in Menu.SelectedDietaryOptions)
        {
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "grid grid-cols-[1fr_auto_auto] grid-rows-2 gap-2 md:space-x-8 items-center py-2 border-b border-table-lines last:border-0");
            // Keys the row by the entry object itself, so adding or deleting an entry does not
            // shift element state onto neighbouring rows.
            builder.SetKey(item);

            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "truncate");
            builder.OpenElement(23, "span");
            builder.AddAttribute(24, "class", "typography-subtitle1");
            builder.AddContent(25, item.PersonName);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "col-span-full md:col-span-1");
            builder.OpenElement(29, "span");
            // The option names are joined with commas. For example, options named "Vegan" and
            // "Gluten" display as "Vegan, Gluten".
            builder.AddContent(30, string.Join(", ", item.DietaryOptions.Select(c => c.Name)));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "flex justify-end gap-2");

            builder.OpenElement(34, "button");
            builder.AddAttribute(35, "type", "button");
            builder.AddAttribute(36, "class", "btn-icon");
            builder.AddAttribute(37, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => EditDietary(item)));
            // Edit and delete use the same disabled flag as the add button, so after expiry the
            // rows stay visible but cannot be changed.
            builder.AddAttribute(38, "disabled", disabled);
            builder.OpenElement(39, "svg");
            builder.AddAttribute(40, "class", "w-4 h-4");
            builder.OpenElement(41, "use");
            builder.AddAttribute(42, "href", CustomIcons.EditPen);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(44, "button");
            builder.AddAttribute(45, "type", "button");
            builder.AddAttribute(46, "class", "hover:text-error-darken transition btn-icon");
            builder.AddAttribute(47, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteDietary(item)));
            builder.AddAttribute(48, "disabled", disabled);
            builder.OpenComponent<SvgIcon>(49);
            builder.AddAttribute(50, "class", "w-4 h-4");
            builder.AddAttribute(51, "IsSprite", true);
            builder.AddAttribute(52, "Elements", CustomIcons.TrashBin);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();

            builder.OpenElement(54, "div");
            builder.AddAttribute(55, "class", "col-span-2 col-start-1 row-start-2 flex flex-col gap-2");
            foreach (var option in item.DietaryOptions)
            {
                // Shows a "Name - Comment" line only for options that allow comments and have
                // non-blank comment text. All other options add nothing to the second grid row.
                if (option.AllowComment && !string.IsNullOrWhiteSpace(option.Comment))
                {
                    builder.OpenElement(56, "div");
                    builder.AddAttribute(57, "class", "text-xs text-grey");
                    builder.OpenElement(58, "span");
                    builder.AddAttribute(59, "class", "font-bold");
                    builder.AddContent(60, option.Name);
                    builder.CloseElement();
                    builder.AddContent(61, " - ");
                    builder.OpenElement(62, "span");
                    builder.AddAttribute(63, "class", "italic");
                    builder.AddContent(64, option.Comment);
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
            builder.CloseElement();

            builder.CloseElement();
        }
        builder.CloseElement();
    }
}
