/*
 * Lets the guest pick a purchase order from a select bound two-way to Menu.PaymentNumberId, with
 * its options taken from Menu.PaymentNumbers. The Add PO Order button opens PurchaseOrderModal
 * and, if the modal is confirmed, publishes MenuRefresh on the injected broker. Menu.Changed
 * triggers a re-render, so later changes to the menu's numbers or selected id show up in the list.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Reactive.Bindings.Notifiers;
using Tallabex.GuestPortal.Shared.Events;
using Tallabex.GuestPortal.Shared.Pages.Profile.PaymentTypes.Purchases;
using Tallabex.GuestPortal.Shared.Stores;

namespace Tallabex.GuestPortal.Shared.Pages.Orders.PaymentTypes
{
    public class PaymentPurchaseOrder : BaseView
    {
        [CascadingParameter(Name = "Menu")]
        public PreorderStore? Menu { get; set; }

        [Inject]
        public IMessageBroker MessageBroker { get; set; } = null!;


        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {

            builder.OpenElement(0, "div");
            builder.OpenElement(1, "label");
            builder.AddAttribute(2, "for", "PurchaseOrder");
            builder.AddAttribute(3, "class", "form-label flex items-center");
            builder.AddContent(4, "Prepayment ");
            builder.OpenElement(5, "button");
            builder.AddAttribute(6, "type", "button");
            builder.AddAttribute(7, "class", "btn-action shrink-0 ml-auto h-auto");
            builder.AddAttribute(8, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, AddNewPO));
            builder.AddContent(9, "Add PO Order");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(10, "\r\n    ");
            builder.OpenElement(11, "select");
            // Menu is dereferenced with the null-forgiving operator, so a missing cascaded Menu
            // throws during rendering. An expired order disables the select but not the Add PO
            // Order button.
            builder.AddAttribute(12, "disabled", Menu!.OrderExpired);
            builder.AddAttribute(13, "id", "PurchaseOrder");
            builder.AddAttribute(14, "name", "PurchaseOrder");
            builder.AddAttribute(15, "class", "form-select form-input-xs min-w-[140px]");
            builder.AddAttribute(16, "title", "Purchase order");
            // The value is formatted from the nullable int, and the binder parses the chosen
            // option's string back into int?, so the empty placeholder value becomes null.
            // SetUpdatesAttributeName tells the renderer that this onchange writes the value
            // attribute.
            builder.AddAttribute(17, "value", BindConverter.FormatValue(Menu.PaymentNumberId.Value, null));
            builder.AddAttribute(18, "onchange", EventCallback.Factory.CreateBinder<int?>(this, __value => 
Menu.PaymentNumberId.Value = __value, Menu.PaymentNumberId.Value, null));
            builder.SetUpdatesAttributeName("value");
            // The placeholder appears when the list is empty or no id is selected. Its empty value binds to null.
            if (Menu.PaymentNumbers.Count == 0 || Menu.PaymentNumberId.Value == null)
            {
                builder.OpenElement(19, "option");
                builder.AddAttribute(20, "selected", true);
                builder.AddAttribute(21, "value");
                builder.AddContent(22, "Not selected");
                builder.CloseElement();
            }

            // Options are matched as strings: a selected id of 42 becomes "42" and marks the
            // option whose Value is "42". Each option is keyed by its Value, and Blazor throws on
            // duplicate keys among siblings, so the values must be unique.
            foreach (var paymentNumber in Menu.PaymentNumbers)
            {
                builder.OpenElement(23, "option");
                builder.AddAttribute(24, "value", paymentNumber.Value);
                builder.AddAttribute(25, "selected", Menu.PaymentNumberId.Value?.ToString() == paymentNumber.Value);
                builder.SetKey(paymentNumber.Value);
                builder.AddContent(26, paymentNumber.Name);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            // Without a cascaded Menu, no re-render subscription is set up.
            if (Menu != null)
                Menu.Changed
                    .Subscribe(_ => InvokeStateHasChanged())
                    .DisposeWith(this);
            
            base.OnInitialized();
        }

        private async Task AddNewPO()
        {
            var result = await ModalService.Show<PurchaseOrderModal>("Enter Purchase Order Details").Result;

            if (!result.Cancelled) 
                MessageBroker.Publish(new MenuRefresh());
        }
    }
}
