using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Tallabex.Cms.Models;
using Tallabex.Ordering.Guests;
using Tallabex.GuestPortal.Shared.Components;
using Tallabex.AspNetCore.Components;
using Tallabex.Grid.Rendering;
using Tallabex.Grid;
using Tallabex.Grid.Columns;
using Tallabex.Grid.Defaults;
using Tallabex.GuestPortal.Shared.Pages.Profile.PaymentTypes.CreditCards;

namespace Tallabex.GuestPortal.Shared.Pages.Profile.PaymentTypes
{
    public partial class PayOnOrderView : BaseView
    {
    }
}
