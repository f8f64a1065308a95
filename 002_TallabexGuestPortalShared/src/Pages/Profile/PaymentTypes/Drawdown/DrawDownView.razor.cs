/*
 * Lets a guest top up a drawdown account by opening a top-up modal; only if that modal is not
 * cancelled does it show a thank-you dialog and then reload the guest data.
 */
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.GuestPortal.Shared.Extensions;
using Tallabex.GuestPortal.Shared.Pages.Profile.PaymentTypes.CreditCards;

namespace Tallabex.GuestPortal.Shared.Pages.Profile.PaymentTypes.Drawdown
{
    public partial class DrawDownView : BaseView
    {
        private async Task TopUpAccount()
        {
            var modal = ModalService.Show<TopUpAccountModal>("Top up account");
            var result = await modal.Result;

            // A cancelled modal skips both the success dialog and the guest refresh.
            if (!result.Cancelled)
            {
                await Task.Delay(100);

                var options = new DialogOptions { MaxWidth = "sm" };
                await ModalService.ShowSuccessBox("Top up", Html("<h3>Thank You!</h3>\r\n                        Your payment was successful."),
                    "Continue", null, null, options);

                // Runs only after the success box call has been awaited.
                await ContentStore.RefreshGuest();
            }
        }
    }
}
