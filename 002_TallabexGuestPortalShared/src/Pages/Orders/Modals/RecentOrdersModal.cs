/*
 * Shows a dialog that lists the preorder store's destination events in a grid, with a button on
 * each row that copies the current order to that event. On initialization the store's event list
 * is wrapped as a queryable for the grid. While the list has no entries, an empty-state message is
 * rendered instead of the grid. Each row's button runs one shared async command whose subscriber,
 * CopyOrder, posts the current event, stash and chosen destination to the API, then closes the
 * dialog and shows a success notice; failures are shown as an alert instead.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Reactive.Bindings;
using System.Threading.Tasks;
using Tallabex;
using Tallabex.AspNetCore.Components;
using Tallabex.GuestPortal.Orders.Dtos;
using Tallabex.GuestPortal.Shared.Stores;
using Flurl.Http;
using Tallabex.Grid.Blazor;
using Tallabex.GuestPortal.Shared.Components;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using System.Linq;

namespace Tallabex.GuestPortal.Shared.Pages.Orders.Modals;

public class RecentOrdersModal : BaseDialogView
{
    [Parameter]
    public PreorderStore Menu { get; set; } = default!;

    /// <summary>
    /// Assigned in OnInitialized, which Blazor runs before the first render, so the grid never
    /// reads it unset.
    /// </summary>
    private IQueryable<NamedParameter> items = default!;
    private AsyncReactiveCommand<NamedParameter> SubmitCommand;

    public RecentOrdersModal()
    {
        // Built in the constructor, before parameters are set, so CopyOrder must read Menu only
        // when it executes. An AsyncReactiveCommand will not start again while an execution is
        // still running, so repeated clicks do not overlap copies. DisposeWith ties the command's
        // lifetime to this component.
        SubmitCommand = new AsyncReactiveCommand<NamedParameter>()
        .WithSubscribe(CopyOrder)
        .DisposeWith(this);
    }

    protected override void OnInitialized()
    {
        items = Menu.DestinationEvents.AsQueryable();
        base.OnInitialized();
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Each sequence number marks a fixed position in the render tree, and Blazor's diffing
        // relies on it. It must stay constant for that position rather than being computed at run
        // time.
        __builder.OpenComponent<Dialog>(0);
        __builder.AddAttribute(1, "Class", "min-h-[300px]");
        __builder.AddAttribute(2, "ChildContent", new RenderFragment(__builder2 =>
        {
            __builder2.OpenComponent<PageAlert>(3);
            __builder2.CloseComponent();
            // The return ends only this fragment after the alert. The Close button is in the
            // separate DialogActions fragment, so it still renders.
            if (Menu.DestinationEvents.Count == 0)
            {
                __builder2.AddMarkupContent(4, "<div class=\"relative opacity-70 typography-body1 text-sm flex flex-col items-center justify-center h-full w-full p-4\"><span class=\"text-center block\">No data have been found</span></div>");
                return;
            }
            __builder2.OpenComponent<HtmlGrid<NamedParameter>>(5);
            __builder2.AddAttribute(6, "Theme", "");
            __builder2.AddAttribute(7, "Items", items);
            __builder2.AddAttribute(8, "Class", "my-6 w-full shadow-none");
            __builder2.AddAttribute(9, "ChildContent", new RenderFragment(__builder3 =>
            {
                __builder3.OpenComponent<TemplateColumn<NamedParameter>>(10);
                __builder3.AddAttribute(11, "Title", "#");
                __builder3.AddAttribute(12, "Sortable", true);
                __builder3.AddAttribute(13, "Align", Align.Left);
                __builder3.AddAttribute(14, "ChildContent", new RenderFragment<GridItemContext<NamedParameter>>(context => new RenderFragment(__builder4 =>
                {
                    __builder4.OpenElement(15, "div");
                    __builder4.AddAttribute(16, "class", "flex justify-start text-left h-10");
                    __builder4.OpenElement(17, "p");
                    __builder4.AddAttribute(18, "class", "p-2 text-lg");
                    // Every item is assumed to be a NamedParameter<string>; any other type throws
                    // InvalidCastException while the grid renders.
                    __builder4.AddContent(19, ((NamedParameter<string>)context.Item).Name);
                    __builder4.CloseElement();
                    __builder4.CloseElement();
                })));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(20, "\r\n                ");
                __builder3.OpenComponent<TemplateColumn<NamedParameter>>(21);
                __builder3.AddAttribute(22, "Title", "Action");
                __builder3.AddAttribute(23, "Sortable", true);
                __builder3.AddAttribute(24, "Align", Align.Left);
                __builder3.AddAttribute(25, "ChildContent", new RenderFragment<GridItemContext<NamedParameter>>(context => new RenderFragment(__builder4 =>
                {
                    __builder4.OpenElement(26, "div");
                    __builder4.AddAttribute(27, "class", "flex justify-end ");
                    __builder4.OpenComponent<Btn>(28);
                    __builder4.AddAttribute(29, "Loading", SubmitCommand.IsDisabled());
                    // The lambda captures this row's context.Item, so each button copies to its
                    // own destination event.
                    __builder4.AddAttribute(30, "OnClick", EventCallback.Factory.Create(this, async () => await SubmitCommand.ExecuteAsync(context.Item)));
                    __builder4.AddAttribute(31, "class", "btn-sm btn-secondary");
                    __builder4.AddAttribute(32, "type", "button");
                    __builder4.AddAttribute(33, "ChildContent", new RenderFragment(__builder5 =>
                    {
                        __builder5.AddContent(34, "Copy Order");
                    }));
                    __builder4.CloseComponent();
                    __builder4.CloseElement();
                })));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }));
        __builder.AddAttribute(35, "DialogActions", new RenderFragment(__builder2 =>
        {
            __builder2.OpenElement(36, "button");
            __builder2.AddAttribute(37, "type", "button");
            __builder2.AddAttribute(38, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, Close));
            __builder2.AddAttribute(39, "class", "btn-action w-fit ml-auto");
            __builder2.AddMarkupContent(40, "\r\n            Close\r\n        ");
            __builder2.CloseElement();
        }));
        __builder.CloseComponent();
    }

    private async Task CopyOrder(NamedParameter item)
    {
        try
        {
            // The string Value holds the destination event id, for example "42" becomes 42. A
            // non-numeric value throws FormatException, which is caught below and shown as an
            // alert. A null value converts to 0.
            var destinationEventId = Convert.ToInt32(((NamedParameter<string>)item).Value);

            var command = new CopyOrderDto
            {
                EventId = Menu.Event.Id,
                StashId = Menu.Stash.Id,
                DestinationEventId = destinationEventId
            };
            // The command is posted as JSON and the reply is read as a SaveOrderCommandResponse.
            // HTTP or deserialization errors surface as exceptions into the catch below.
            var result = await Http
                .Request("orders/copy-order", "Api")
                .PostJsonAsync(command)
                .ReceiveJson<SaveOrderCommandResponse>();

            // With a null result the dialog stays open and no notice is shown.
            if (result != null)
            {
                await Dialog.CloseAsync();
                await NotificationService.Success("Your order has been copied!");
            }
        }
        catch (Exception ex)
        {
            // Any failure, including the cast and conversion above, is reported in the dialog's
            // alert area, and the dialog is not closed.
            await this.AlertErrorAsync(ex);
        }
    }
}
