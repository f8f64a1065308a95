/*
 * Shows the guest's available credit as a read-only currency field, with a Top Up button beside
 * its label. The amount is read from ContentStore.CurrentGuest on each render, and the
 * subscription made in OnInitialized re-renders the component whenever that guest value emits. Top
 * Up opens TopUpAccountModal. When the modal is confirmed, it publishes MenuRefresh on the
 * injected broker, shows a success box and then asks ContentStore to refresh the guest.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Reactive.Bindings.Notifiers;
using Tallabex.Models;
using Tallabex.GuestPortal.Guests.Dtos;
using Tallabex.GuestPortal.Shared.Events;
using Tallabex.GuestPortal.Shared.Extensions;
using Tallabex.GuestPortal.Shared.Pages.Profile.PaymentTypes.Drawdown;
using Tallabex.GuestPortal.Shared.Stores;

namespace Tallabex.GuestPortal.Shared.Pages.Orders.PaymentTypes
{
    public class PaymentDrawDown : BaseView
    {
        [CascadingParameter(Name = "Menu")]
        public PreorderStore? Menu { get; set; }

        [Inject]
        public IMessageBroker MessageBroker { get; set; } = null!;
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {

            builder.OpenElement(0, "div");
            builder.OpenElement(1, "label");
            builder.AddAttribute(2, "for", "DrawDown");
            builder.AddAttribute(3, "class", "form-label flex items-center");
            builder.AddContent(4, "Current Credit ");
            builder.OpenElement(5, "button");
            // Menu is dereferenced with the null-forgiving operator, so rendering throws if no
            // cascading value named Menu is supplied. An expired order disables the Top Up button.
            builder.AddAttribute(6, "disabled", Menu!.OrderExpired);
            builder.AddAttribute(7, "type", "button");
            builder.AddAttribute(8, "class", "btn-action shrink-0 ml-auto h-auto");
            builder.AddAttribute(9, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, TopUpAccount));
            builder.AddContent(10, "Top Up");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(11, "\r\n    ");
            builder.OpenElement(12, "input");
            builder.AddAttribute(13, "id", "DrawDown");
            builder.AddAttribute(14, "name", "DrawDown");
            builder.AddAttribute(15, "disabled", true);
            builder.AddAttribute(16, "class", "form-input form-input-xs w-full");
            // With no current guest the null-conditional falls through to decimal.Zero, so the
            // field shows a zero amount in CurrencySign rather than staying blank.
            builder.AddAttribute(17, "value", (string)Currency.Create(CurrencySign, ContentStore.CurrentGuest.Value?.GetAvailableTotal() ?? decimal.Zero));
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            ContentStore.CurrentGuest
                .Subscribe(_ => InvokeStateHasChanged())
                .DisposeWith(this);

            base.OnInitialized();
        }

        private async Task TopUpAccount()
        {
            var topUpResult = await ModalService.Show<TopUpAccountModal>("Top up account").Result;
            
            // A cancelled modal changes nothing. Only a confirmed top-up publishes the refresh,
            // shows the message and reloads the guest, in that order.
            if (!topUpResult.Cancelled)
            {
                MessageBroker.Publish(new MenuRefresh());
                await Task.Delay(100);
                await ModalService.ShowSuccessBox("Top up", Html(
                        "<h3>Thank You!</h3>\r\n                        Your request was successful."
                        ), "Continue", options: new()
                {
                    MaxWidth = "sm"
                });
                await ContentStore.RefreshGuest();   
            }
        }
    }
}
