/*
 * Renders the order footer with a collapsible total and re-renders when the menu's basket price
 * changes.
 */
using Microsoft.AspNetCore.Components;
using Reactive.Bindings.Extensions;
using System.Reactive.Linq;
using Tallabex.GuestPortal.Shared.Stores;

namespace Tallabex.GuestPortal.Shared.Pages.Orders;

public partial class OrderFooterView : BaseView
{
    [CascadingParameter(Name = "Menu")]
    public PreorderStore Menu { get; set; }

    bool TotalOpened { get; set; }



    protected void ToggleTotal()
    {
        TotalOpened = !TotalOpened;
    }


    protected override void OnInitialized()
    {
        // Throttle waits until 50 ms pass without a new price, so a burst of basket changes causes
        // a single re-render.
        Menu.BasketPrice
            .Throttle(TimeSpan.FromMilliseconds(50))
            .Subscribe(s =>
            {
                InvokeStateHasChanged();
            }).DisposeWith(this);

        base.OnInitialized();
    }
}
