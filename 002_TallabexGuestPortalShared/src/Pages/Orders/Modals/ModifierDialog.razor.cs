/*
 * Lets a guest choose modifiers for a basket item, working on BasketModel, which CloneJson builds
 * from the Model parameter. Close hands back BasketModel's modifiers as the Ok dialog result.
 * ToggleModifier applies two checks, and only when selecting: a modifier whose Id is already
 * selected in another group is refused, and a group with a positive Limit accepts no more
 * selections once that Limit is reached.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Tallabex.AspNetCore.Components.Feedback;
using Tallabex.AspNetCore.WebAssembly.Animation;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.GuestPortal.Shared.Models;
using Tallabex.Ordering.Menus.Dtos;

namespace Tallabex.GuestPortal.Shared.Pages.Orders.Modals;

public partial class ModifierDialog : BaseDialogView
{
    protected string CurrencySign;
    
    [Parameter]
    public BasketItemModel Model { get; set; }

    protected BasketItemModel BasketModel { get; set; }
    private string DefaultSelection;

    protected override async Task OnInitializedAsync()
    {
        BasketModel = Model.CloneJson();
        CurrencySign = await SettingProvider.GetOrNullAsync("CurrencySign");
        // Null when the item has no modifier groups.
        DefaultSelection = BasketModel.ModifierGroups.FirstOrDefault()?.Name;
        // The with expression keeps every other existing option and overrides only the maximum
        // width and the entrance animation.
        Dialog.SetOptions(Dialog.Options with
        {
            MaxWidth = "lg",
            TransitionEnter = AnimateBook.Build(AnimateBook.ZoomEntrances.ZoomIn)
        });
        await base.OnInitializedAsync();
    }

    protected void ToggleModifier(ModifierItemDto modifier)
    {
        // Deselecting always goes through. Example: if Id 5 is selected in group A, selecting Id 5
        // in group B is refused.
        if (!modifier.Selected && HasAlreadySelectedModifier(modifier)) return;

        var group =
            BasketModel.ModifierGroups.FirstOrDefault(f => f.Id == modifier.GroupId);

        if (!modifier.Selected && HasReachedLimit(group)) return;

        modifier.Selected = !modifier.Selected;
    }

    protected bool HasAlreadySelectedModifier(ModifierItemDto modifier) =>
        BasketModel.Modifiers.Any(w => (w.GroupId != modifier.GroupId && w.Id == modifier.Id && w.Selected));

    protected bool HasReachedLimit(ModifierGroupDto group)
    {
        // A Limit of zero or below means the group has no cap.
        if (group.Limit <= 0) return false;
        // Example: with Limit 2 and two items already selected, this returns true and a third
        // selection is refused.
        return group.Modifiers.Count(s => s.Selected) >= group.Limit;
    }

    protected override async Task Close()
    {
        await Dialog.CloseAsync(DialogResult.Ok(BasketModel.Modifiers));
    }
}
