/*
 * Picks the invoice payment view from the current guest's payment sub-type. Drawdown guests get
 * PayInvoiceDrawdownView and card guests get PayInvoceCardView, each receiving the same Invoice.
 * Any other type gets a dialog whose alert says the payment type is unsupported.
 */
using Flurl;
using Flurl.Http;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using OneOf.Types;
using Reactive.Bindings;
using Tallabex.ApiResults;
using Tallabex.AspNetCore.Components.Alerts;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.GuestPortal.Clients.Write;
using Tallabex.GuestPortal.Invoices.Dtos;
using Tallabex.GuestPortal.Invoices.Write;
using Tallabex.GuestPortal.Payment.Dtos;
using Tallabex.GuestPortal.Payments.Write;
using Tallabex.Ordering.Guests;

namespace Tallabex.GuestPortal.Shared.Pages.Profile.Invoices;

public class PayInvoiceModal : BaseDialogView
{
    [Parameter]
    public InvoiceDto Invoice { get; set; }
    
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // With no guest loaded nothing is rendered at all, not even an empty dialog.
        if (ContentStore.CurrentGuest.Value is null)
        {
            return;
        }

        // Each branch uses its own sequence numbers (0, 2 and 4). This way Blazor's diff does not
        // treat one view as the other if the guest's sub-type differs between renders.
        switch (ContentStore.CurrentGuest.Value.SubPaymentTypeId)
        { 
            case GuestSubPaymentTypeEnum.DrawDown:
                __builder.OpenComponent<PayInvoiceDrawdownView>(0);
                __builder.AddAttribute(1, "Invoice", Invoice);
                __builder.CloseComponent();
                break;
            case GuestSubPaymentTypeEnum.Card:
                __builder.OpenComponent<PayInvoceCardView>(2);
                __builder.AddAttribute(3, "Invoice", Invoice);
                __builder.CloseComponent();
                break;
            default:
                __builder.OpenComponent<Dialog>(4);
                __builder.AddAttribute(5, "Class", "py-8");
                // The fallback builds its content inline, and its sequence numbers restart inside
                // each nested fragment.
                __builder.AddAttribute(6, "ChildContent", (RenderFragment)(dialog =>
                {
                    dialog.OpenComponent<Alert>(0);
                    dialog.AddAttribute(1, "Type", (AlertType?)AlertType.Danger);
                    dialog.AddAttribute(2, "ChildContent", (RenderFragment)(alert =>
                        alert.AddMarkupContent(0, "<p>Your payment type is not supported. Please contact online support.</p>")));
                    dialog.CloseComponent();
                }));
                __builder.CloseComponent();
                break;   
        }
    }
}
