/*
 * Renders a credit-card picker for a preorder, bound to the PreorderStore cascaded under the name
 * Menu. The select lists Menu.PaymentNumbers and writes the chosen id back to
 * Menu.PaymentNumberId. The Add card button opens AddCreditCardModal with the event and stash ids.
 * Both controls are disabled while Menu.OrderExpired is true.
 */
using System.Extensions;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.GuestPortal.Shared.Pages.Profile.PaymentTypes.CreditCards;
using Tallabex.GuestPortal.Shared.Stores;

namespace Tallabex.GuestPortal.Shared.Pages.Orders.PaymentTypes;

public class PaymentCard : BaseView
{
    [CascadingParameter(Name = "Menu")]
    public PreorderStore Menu { get; set; }

    /// <summary>
    /// The parameters are keyed with nameof so they follow the modal's property names, and
    /// Menu.Event and Menu.Stash must be set when the button is clicked. The method returns a
    /// completed task right after asking for the modal, so the click handler does not wait on it.
    /// </summary>
    private Task AddNewCard()
    {
        var parameters = new DialogParameters
        {
            [nameof(AddCreditCardModal.EventId)] = Menu.Event.Id,
            [nameof(AddCreditCardModal.StashId)] = Menu.Stash.Id
        };
        ModalService.Show<AddCreditCardModal>("Add New Card", parameters);
        return Task.CompletedTask;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.OpenElement(1, "label");
        builder.AddAttribute(2, "for", "CreditCard");
        builder.AddAttribute(3, "class", "form-label flex items-center");
        builder.AddContent(4, "Credit Card  ");
        builder.OpenElement(5, "button");
        builder.AddAttribute(6, "disabled", Menu.OrderExpired);
        builder.AddAttribute(7, "type", "button");
        builder.AddAttribute(8, "class", "btn-action shrink-0 ml-auto h-auto");
        builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddNewCard));
        builder.AddContent(10, "Add card");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<Select<NamedParameter, int?>>(12);
        builder.AddAttribute(13, "Id", "CreditCard");
        builder.AddAttribute(14, "Clearable", true);
        builder.AddAttribute(15, "Enabled", !Menu.OrderExpired);
        builder.AddAttribute(16, "Items", Menu.PaymentNumbers);
        // Every item must be a NamedParameter<string> whose Value converts to an int. For example,
        // a Value of "42" gives 42; items of any other type fail the cast.
        builder.AddAttribute(17, "ValueSelector",
            (Func<NamedParameter, int?>)(x => ((NamedParameter<string>)x).Value.ConvertTo<int>()));
        // Value, ValueChanged and ValueExpression together form the two-way binding shape. A
        // choice, or a clear since Clearable is on, writes straight into
        // Menu.PaymentNumberId.Value.
        builder.AddAttribute(18, "Value", Menu.PaymentNumberId.Value);
        builder.AddAttribute(19, "ValueChanged", EventCallback.Factory.Create<int?>(this, value =>
        {
            Menu.PaymentNumberId.Value = value;
        }));
        builder.AddAttribute(20, "ValueExpression", (Expression<Func<int?>>)(() => Menu.PaymentNumberId.Value));
        // When nothing is selected the context is null, so the cast and the ?. give null and the
        // text falls back to Not selected.
        builder.AddAttribute(21, "ValueTemplate", (RenderFragment<NamedParameter>)(context => item =>
            item.AddContent(22, ((NamedParameter<string>)context)?.Name ?? "Not selected")));
        // Each option's label is read from the Value of the second tuple element, cast to
        // NamedParameter<string>.
        builder.AddAttribute(23, "ItemTemplate",
            (RenderFragment<(Select<NamedParameter, int?>, ObjectAccessor<NamedParameter>)>)(context => item =>
                item.AddContent(24, ((NamedParameter<string>)context.Item2.Value).Name)));
        builder.CloseComponent();

        builder.CloseElement();
    }
}
