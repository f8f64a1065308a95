/*
 * Shows the unread-message badge from a count held in the shared AppStore. Every holder of the
 * store sees the same value, and this component re-renders whenever that value changes. LoadAsync
 * writes a fresh count fetched from the API at start-up, on each InboxChanged hub event and on
 * each MessageRefreshed broker message. All three subscriptions end when the component is
 * disposed.
 */
using Tallabex.AspNetCore.WebAssembly.RealTimeNotifier.Extensions;
using Reactive.Bindings.Notifiers;
using Tallabex.GuestPortal.Shared.Events;
using Tallabex.GuestPortal.Shared.Hubs;
using Tallabex.GuestPortal.Shared.Stores;

namespace Tallabex.GuestPortal.Shared.Pages.Profile.Messages;

/// <summary>
/// The envelope in the header with the guest's number of unread messages, loaded from the server
/// at start and again whenever the hub reports a change of the inbox or the guest's messages are read.
/// </summary>
public sealed class MessageIcon : BaseComponent
{
    [Inject] private IAppStore AppStore { get; set; } = default!;

    [Inject] private MainHub Hub { get; set; } = default!;

    [Inject] private IMessageBroker MessageBroker { get; set; } = default!;

    protected override async Task OnInitAsync()
    {
        // Re-renders on any change of the shared count, including changes written by other
        // components.
        AppStore.UnreadMessagesCount.Subscribe(_ => InvokeStateHasChanged()).DisposeWith(this);
        // With no hub connection this subscription is skipped. The count then only refreshes on
        // start-up and on MessageRefreshed.
        Hub.Connection?.On<HubEvent>("InboxChanged").SubscribeAsync(_ => LoadAsync()).DisposeWith(this);
        // The broker's handler goes through InvokeAsync, so the load runs on the component's
        // dispatcher.
        MessageBroker.Subscribe<MessageRefreshed>(_ => InvokeAsync(LoadAsync)).DisposeWith(this);
        await LoadAsync();
        await base.OnInitAsync();
    }

    /// <summary>
    /// The request stops when TokenSource is cancelled. Assigning the result to the store triggers
    /// the re-render subscribed above.
    /// </summary>
    private async Task LoadAsync()
        => AppStore.UnreadMessagesCount.Value = await Http.Request("message/unread-count", "Api").GetJsonAsync<int>(cancellationToken: TokenSource.Token);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", "relative inline-flex items-center");
        builder.AddMarkupContent(2, "<i class=\"fas fa-envelope text-xl\" aria-hidden=\"true\"></i>");
        // The badge appears only for a count above zero; zero shows the envelope alone.
        if (AppStore.UnreadMessagesCount.Value is > 0 and var count)
        {
            builder.OpenElement(3, "span");
            builder.AddAttribute(4, "class", "absolute -top-2 -right-2 rounded-full bg-primary text-primary-text text-xxs px-1.5");
            builder.AddAttribute(5, "aria-label", "Unread messages");
            builder.AddContent(6, count);
            builder.CloseElement();
        }
        builder.CloseElement();
    }
}
