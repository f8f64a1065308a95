/*
 * Authorized page that, on initialization, registers page info titled "Payment Method" with the
 * current URL path as slug, refreshes the guest through the content store, and only then runs the
 * base initialization.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Tallabex.Cms.Models;
using Tallabex.GuestPortal.Shared.Components;
using Tallabex.AspNetCore.Components;
using Tallabex.GuestPortal.Shared.Pages.Profile.PaymentTypes.CreditCards;
using Tallabex.GuestPortal.Shared.Pages.Profile.PaymentTypes.Drawdown;
using Tallabex.Ordering.Guests;
using Tallabex.GuestPortal.Shared.Pages.Profile.PaymentTypes.Purchases;

namespace Tallabex.GuestPortal.Shared.Pages.Profile.PaymentTypes
{
    [Microsoft.AspNetCore.Authorization.Authorize]
    [Route("/profile/payment-type")]
    public partial class PaymentTypePage : BasePage
    {
        protected override async Task OnInitAsync()
        {
            var pageToSet = new PageInfoDto { Title = "Payment Method" };
            pageToSet.Slug = Navigation.CurrentUrl.Path;
            SetPage(pageToSet);

            // Awaited before the base call, so base initialization starts only after the guest
            // refresh finishes; ConfigureAwait(true) resumes on the captured context.
            await ContentStore.RefreshGuest().ConfigureAwait(true);
           
            await base.OnInitAsync();
        }
    }
}
