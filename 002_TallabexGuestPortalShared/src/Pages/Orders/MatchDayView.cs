/*
 * Renders each retail option from the cascaded preorder store as a row with its name, a minus
 * button, the current basket quantity and a plus button, and sends clicks back into that store. On
 * init the view subscribes to the store's change stream and to TimerExpired messages, and
 * re-renders whenever either fires. Both subscriptions are registered with DisposeWith(this). Plus
 * either raises an existing retail basket line or adds a new line at quantity 1, and both buttons
 * are disabled while the store reports the order as expired.
 */
using System.Reactive.Linq;
using System.Reactive.Disposables;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Tallabex.AspNetCore.Components;
using Tallabex.GuestPortal.Orders.Dtos;
using Tallabex.GuestPortal.Shared.Stores;
using Reactive.Bindings.Notifiers;
using Tallabex.GuestPortal.Shared.Events;
using Tallabex.GuestPortal.Shared.Models;
using Tallabex.Ordering.SuiteOrders;

namespace Tallabex.GuestPortal.Shared.Pages.Orders;

public class MatchDayView : BaseView
{
    /// <summary>
    /// Must be supplied by an ancestor under the name "Menu" before initialization, because
    /// OnInitialized subscribes to Menu.Changed straight away.
    /// </summary>
    [CascadingParameter(Name = "Menu")]
    public PreorderStore Menu { get; set; }

    [Inject]
    public IMessageBroker MessageBroker { get; set; }

    protected override void OnInitialized()
    {
        // The message payload is ignored; re-rendering is enough because the buttons read
        // Menu.OrderExpired for their disabled state on every render.
        MessageBroker.Subscribe<TimerExpired>(_ => InvokeStateHasChanged()).DisposeWith(this);
        Menu.Changed.Subscribe(_ => InvokeStateHasChanged()).DisposeWith(this);
        base.OnInitialized();
    }

    protected double? GetRetailQuantity(RetailOptionDto item) => Menu.GetBasketProductQuantity(item);

    protected void DecreaseQuantity(RetailOptionDto item) => Menu.DecreaseProductQuantity(item);

    protected void IncreaseQuantity(RetailOptionDto item)
    {
        // The match needs both the product id and the Retail type, so a basket line with the same
        // id but another package type does not count, and a separate retail line is added instead.
        if (Menu.Basket.FirstOrDefault(b => b.ProductId == item.Id && b.Type == SuitePackageTypeEnum.Retail) is not null)
        {
            Menu.IncreaseProductQuantity(item);
            return;
        }

        AddRetail(item);
    }

    protected void AddRetail(RetailOptionDto item)
    {
        // A new line starts at quantity 1, so the first plus click on an item shows 1.
        var basketItem = new BasketItemModel(item, 1);
        Menu.AddItem(basketItem);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "flex flex-col");

        foreach (var item in Menu.RetailOptions)
        {
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "flex justify-between items-center gap-x-8 border-b py-2");
            builder.AddAttribute(4, "role", "group");
            // Keying rows by InternalId lets the renderer keep each row's elements matched to its
            // option when the list changes order or length.
            builder.SetKey(item.InternalId);

            builder.OpenElement(5, "span");
            builder.AddAttribute(6, "class", "typography-h5 text-sm font-medium");
            builder.AddContent(7, item.Name);
            builder.CloseElement();
            builder.AddMarkupContent(8, "\r\n\r\n            ");

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "flex");

            builder.OpenElement(11, "button");
            builder.AddAttribute(12, "type", "button");
            builder.AddAttribute(13, "class", "enabled:hover:bg-tertiary-lighten w-10 h-10 disabled:opacity-40");
            // The lambda captures the per-iteration foreach variable, so each row's button acts on
            // its own option and not on the last one in the list.
            builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DecreaseQuantity(item)));
            builder.AddAttribute(15, "disabled", Menu.OrderExpired);
            builder.AddMarkupContent(16, "<i class=\"fa-solid fa-minus text-xl\"></i>");
            builder.CloseElement();
            builder.AddMarkupContent(17, "\r\n                ");

            builder.OpenElement(18, "span");
            builder.AddAttribute(19, "class", "typography-body1 p-2 grid place-content-center w-10 h-10 bg-tertiary text-tertiary-text");
            builder.AddContent(20, GetRetailQuantity(item));
            builder.CloseElement();
            builder.AddMarkupContent(21, "\r\n                ");

            builder.OpenElement(22, "button");
            builder.AddAttribute(23, "type", "button");
            builder.AddAttribute(24, "disabled", Menu.OrderExpired);
            builder.AddAttribute(25, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => IncreaseQuantity(item)));
            builder.AddAttribute(26, "class", "enabled:hover:bg-tertiary-lighten w-10 h-10 transition disabled:opacity-40");
            builder.AddMarkupContent(27, "<i class=\"fa-solid fa-plus text-xl\"></i>");
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
