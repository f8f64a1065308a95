/*
 * Chooses which prepayment control to show for the current guest. Lounge stashes get a fixed
 * pay-on-account field when the LoungePayOnAccount setting is on, wallet guests get a control
 * picked by their sub-payment type, and all other guests get the card control. Child components
 * are opened without parameters and receive Menu through the same cascade that reaches this
 * component.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Tallabex.GuestPortal.Shared.Stores;
using Tallabex.Ordering.Guests;
using Tallabex.AspNetCore.WebAssembly;
using Tallabex.AspNetCore.WebAssembly.Settings;
using Tallabex.Ordering.EventsStashes;

namespace Tallabex.GuestPortal.Shared.Pages.Orders.PaymentTypes
{
    public class PaymentType : BaseView
    {
        [CascadingParameter(Name = "Menu")]
        public PreorderStore? Menu { get; set; }

        public bool LoungePayOnAccount { get; set; }

        public bool IsLounge { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // Blazor can render while this await is pending, so both flags start false and the
            // non-lounge branch may show briefly. Menu is dereferenced with the null-forgiving
            // operator after the await, so a missing cascaded Menu throws.
            LoungePayOnAccount = await SettingProvider.GetAsync("LoungePayOnAccount", false);
            IsLounge = Menu!.Type == StashTypeEnum.Lounge;
            
            await base.OnInitializedAsync();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {

            // With no current guest, nothing is rendered.
            if (ContentStore.CurrentGuest.Value != null)
            {
                if (LoungePayOnAccount && IsLounge)
                {
                    builder.AddMarkupContent(0, "<div><label for=\"PayOnAccount\" class=\"form-label\">Prepayment method</label>\r\n\r\n            <div class=\"flex-1\"><input id=\"PayOnAccount\" name=\"PaymentEFT\" disabled class=\"form-input\" value=\"Pay on account\"></div></div>");
                }
                else if (ContentStore.CurrentGuest.Value.PaymentTypeId == GuestPaymentTypeEnum.Wallet)
                {
                    switch (ContentStore.CurrentGuest.Value.SubPaymentTypeId)
                    {
                        case GuestSubPaymentTypeEnum.Card:
                            {
                                builder.OpenComponent<PaymentCard>(1);
                                builder.CloseComponent();
                            }
                            break;

                        case GuestSubPaymentTypeEnum.PurchaseOrder:
                            {
                                builder.OpenComponent<PaymentPurchaseOrder>(2);
                                builder.CloseComponent();
                            }
                            break;

                        case GuestSubPaymentTypeEnum.Drawdown:
                            {
                                builder.OpenComponent<PaymentDrawDown>(3);
                                builder.CloseComponent();
                            }
                            break;

                        case GuestSubPaymentTypeEnum.EFT:
                            {
                                builder.OpenComponent<PaymentEFT>(4);
                                builder.CloseComponent();
                            }
                            break;

                        // For wallet guests, Cash, an unset sub-type and any other value render no
                        // payment control.
                        case null:
                        case GuestSubPaymentTypeEnum.Cash:
                        default:
                            break;
                    }
                }
                else
                {
                    // The distinct sequence numbers 1 and 5 make the renderer treat the two
                    // PaymentCard instances as separate components. Moving between branches
                    // therefore replaces the card rather than reusing it.
                    builder.OpenComponent<PaymentCard>(5);
                    builder.CloseComponent();
                }
            }
        }
    }
}
