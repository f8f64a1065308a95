/*
 * Renders a disabled text field labelled as the prepayment method, filled with the description
 * that GetDescription gives for the current guest's sub-payment type. It has no handlers or
 * subscriptions, so it shows whatever the guest holds when it renders.
 */
using System.Extensions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Tallabex.GuestPortal.Shared.Events;
using Tallabex.GuestPortal.Shared.Extensions;
using Tallabex.GuestPortal.Shared.Stores;

namespace Tallabex.GuestPortal.Shared.Pages.Orders.PaymentTypes
{
    public class PaymentEFT : BaseView
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {

            builder.OpenElement(0, "div");
            builder.AddMarkupContent(1, "<label for=\"PaymentEFT\" class=\"form-label\">Prepayment method</label>\r\n\r\n    ");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "flex-1");
            builder.OpenElement(4, "input");
            builder.AddAttribute(5, "id", "PaymentEFT");
            builder.AddAttribute(6, "name", "PaymentEFT");
            builder.AddAttribute(7, "disabled", true);
            builder.AddAttribute(8, "class", "form-input");
            // With no current guest the whole null-conditional chain yields null, and Blazor then
            // leaves the value attribute out, so the field is empty.
            builder.AddAttribute(9, "value", ContentStore.CurrentGuest.Value?.SubPaymentTypeId.GetDescription());
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
