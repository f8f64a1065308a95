using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Tallabex.AspNetCore.Components;
using Tallabex.Cms.Models;
using Tallabex.GuestPortal.Shared.Components;
using Tallabex.Grid;
using Tallabex.Grid.Columns;
using Tallabex.Grid.Defaults;
using Tallabex.Grid.Rendering;
using Tallabex.Ordering.Guests;

namespace Tallabex.GuestPortal.Shared.Pages.Profile.PaymentTypes
{
    public partial class PaymentNotSetUpView : BaseView
    {
    }
}
