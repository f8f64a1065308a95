/*
 * Lets a guest choose course items for one basket item and returns them on close. Initialization
 * clones the passed Model into BasketModel, loads the currency sign setting, and then either
 * clears every course's choice limit for bespoke menus or preselects the mandatory items
 * otherwise. ToggleModifier applies three checks in turn: the disabled rule, a duplicate item in
 * another course, and the course limit. Close needs at least one selection.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Tallabex.AspNetCore.Components.Feedback;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.GuestPortal.Orders.Dtos;
using Tallabex.GuestPortal.Shared.Components;
using Tallabex.GuestPortal.Shared.Models;
using Tallabex.Models;

namespace Tallabex.GuestPortal.Shared.Pages.Orders.Modals;

public partial class CourseSelectionDialog : BaseDialogView
{

    private string CurrencySign;

    [Parameter]
    public BasketItemModel Model { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    private BasketItemModel BasketModel { get; set; }

    private bool IsDisabled(PackageMenuItemDto modifier)
    {
        // The Disabled parameter locks every item, while mandatory items are locked only on
        // non-bespoke menus.
        return Disabled || (!Model.IsBespokeMenu && modifier.IsMandatory);
    }

    protected override async Task OnInitializedAsync()
    {
        // Toggles change BasketModel, and the bespoke flag is still read from Model.
        BasketModel           = ObjectCopier.CloneJson(Model);
        CurrencySign          = await SettingProvider.GetOrNullAsync("CurrencySign");
        if (Model.IsBespokeMenu)
        {
            foreach (var group in BasketModel.CourseGroups)
            {
                // A limit of zero makes HasReachedLimit return false, so bespoke courses have no
                // cap.
                group.NumberOfChoices = 0;
            }
        }
        else
        {
            foreach (var modifier in BasketModel.CourseGroups.SelectMany(s => s.Items).Where(w => w.IsMandatory))
            {
                modifier.IsSelected = modifier.IsMandatory;
            }
        }

        await base.OnInitializedAsync();
    }

    private void ToggleModifier(PackageMenuItemDto item)
    {
        if (IsDisabled(item)) return;
        
        if (!item.IsSelected && HasAlreadySelectedModifier(item))
        {
            return;
        }

        var group = BasketModel.CourseGroups.FirstOrDefault(f => f.Id == item.MenuCourseId);
        // Only adding a selection is limited, and deselecting passes these checks.
        if (!item.IsSelected && HasReachedLimit(group))
        {
            return;
        }

        item.IsSelected = !item.IsSelected;
    }
    
    
    private bool HasAlreadySelectedModifier(PackageMenuItemDto item)
    {
        return BasketModel.CourseItems.Any(w => w.MenuCourseId != item.MenuCourseId && w.Id == item.Id && w.IsSelected);
    }
    
    private bool HasReachedLimit(PackageMenuCourseDto group)
    {
        if (group.NumberOfChoices > 0)
        {
            // With NumberOfChoices 2 and two items selected, this returns true, so a third pick is
            // refused.
            return group.Items.Count(s => s.IsSelected) >= group.NumberOfChoices;
        }

        return false;
    }

    protected override async Task Close()
    {
        if (BasketModel.SelectedCourseItems.Count == 0)
        {
            AlertManager.Alerts.Warning("You must select at least 1 menu!");
            return;
        }

        // The result holds every course item with its IsSelected flag, not only the selected ones.
        await Dialog.CloseAsync(DialogResult.Ok(BasketModel.CourseItems));
    }
}
