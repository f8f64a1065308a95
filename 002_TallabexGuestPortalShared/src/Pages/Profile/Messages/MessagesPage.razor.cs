/*
 * Backs the inbox page at /profile/messages. LoadAsync fills the message list and the event,
 * location and event-location lists from one "message/get-all" response. Update, delete, reply,
 * new-message and mark-read actions call the API and, except for updates, reload through LoadAsync
 * afterwards. A hub "InboxChanged" event, subscribed after the first render, also reloads and then
 * collapses every message. LoadAsync keeps messages that were expanded before a reload expanded
 * afterwards, matched by Id.
 */
using Flurl.Http;

using Microsoft.AspNetCore.Components;

using OneOf;

using Reactive.Bindings;

using Tallabex.AspNetCore.Components.Web;
using Tallabex.AspNetCore.WebAssembly.Animation;
using Tallabex.AspNetCore.WebAssembly.RealTimeNotifier.Extensions;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.GuestPortal.Messages.Dtos;
using Tallabex.GuestPortal.Shared.Components;
using Tallabex.GuestPortal.Shared.Events;
using Tallabex.GuestPortal.Shared.Hubs;
using Tallabex.GuestPortal.Shared.Icons;
using Tallabex.Ordering.Events.Dtos;
using Tallabex.Ordering.EventsStashes.Dtos;
using Tallabex.Ordering.Stashes.Dtos;

namespace Tallabex.GuestPortal.Shared.Pages.Profile.Messages
{
    [Route("/profile/messages")]
    public partial class MessagesPage : BasePage
    {
        [Inject]
        private MainHub Hub { get; set; }
        
        [Inject]
        public Reactive.Bindings.Notifiers.IMessageBroker MessageBroker { get; set; }
        
        public List<MessageListItemDto> AllMessages { get; set; }
        public List<EventDto> Events { get; set; } = new();
        public List<StashDto> Locations { get; set; } = new();
        public List<EventStashDto> EventLocations { get; set; } = new();
        public MessageListItemDto NewMessage { get; set; } = new();
        protected AsyncReactiveCommand<MessageListItemDto> SendMessageCommand { get; set; }

        public MessagesPage()
        {
            // Reply sending goes through this command, which calls SendSubMessage; it is built
            // once per page and disposed along with the page.
            SendMessageCommand = new AsyncReactiveCommand<MessageListItemDto>()
                .WithSubscribe(SendSubMessage)
                .DisposeWith(this);
        }
        
        protected override void OnInitialized()
        {
            // The page title is fixed, and the slug is the current URL path.
            SetPage(new()
            {
                Title = "Inbox",
                Slug = Navigation.CurrentUrl.Path
            });

            base.OnInitialized();
        }

        protected override async Task OnInitAsync()
        {
            await LoadAsync();

            await base.OnInitAsync();
        }

        protected override async Task OnFirstAfterRenderAsync()
        {
            // If Hub.Connection is null, no subscription is made, so the inbox only refreshes on
            // its own actions.
            Hub.Connection?.On<HubEvent>("InboxChanged")
                .SubscribeAsync(async (x) =>
                {
                    await LoadAsync();

                    // This runs after LoadAsync has restored the previous expanded state, so a
                    // hub-triggered reload always ends with every message collapsed.
                    foreach (var message in AllMessages)
                    {
                        message.Toggle = false;
                    }

                    await InvokeStateHasChanged();
                })
                .DisposeWith(this);

            await base.OnFirstAfterRenderAsync();
        }

        private async Task LoadAsync()
        {
            try
            {
                // The HTTP request is passed as the factory to StateService.GetOrAddValue under
                // the key "MessageListDto", and the call is cancelled through the page's
                // TokenSource.
                var list = await StateService.GetOrAddValue(
                    "MessageListDto",
                    async () =>
                    {                      
                        return await Http
                            .Request("message/get-all", "Api")
                            .GetJsonAsync<MessageListDto>(cancellationToken: TokenSource.Token);
                    });
                
                // The expanded Ids are captured before AllMessages is replaced. On the first load
                // AllMessages is null, so the set is empty. For example, if messages 3 and 7 were
                // open and the new list holds 3 but not 7, only 3 is reopened.
                var openedMessages = AllMessages?.Where(w => w.Toggle).Select(s => s.Id).ToList() ?? new();
                
                AllMessages = list.Messages;
                Events = list.Events;
                Locations = list.Locations;
                EventLocations = list.EventStashes;
                
                foreach (var message in AllMessages.Where(w => openedMessages.Contains(w.Id)))
                {
                    message.Toggle = true;
                }
            }
            catch (Exception e)
            {
                // After a failure the message list is emptied so rendering has a non-null list,
                // while Events, Locations and EventLocations keep their previous values.
                AllMessages = new();
                await this.AlertErrorAsync(e);
            }
        }

        protected async Task UpdateMessage(
            MessageListItemDto row)
        {
            // Edit mode is left before the request, so the row stops being editable whether or not
            // the update succeeds.
            row.InEditMode = false;

            var command = new UpdateMessageDto
            {
                Id = row.Id,
                Body = row.Body,
                Subject = row.Subject,
                EventId = row.EventId,
                StashId = row.StashId,
            };

            try
            {
                // The returned OperationResult is discarded, so the success alert appears whenever
                // no exception is thrown. No reload follows; the row keeps its locally edited
                // values.
                _ = await Http
                    .Request("message/update-message", "Api")
                    .PutJsonAsync(command)
                    .ReceiveJson<OperationResult<bool>>();

                AlertManager.Alerts.Success(
                    "Message was changed successfully.",
                    "Message",
                    autoClose: true,
                    autoCloseTimeout: TimeSpan.FromSeconds(3));
            }
            catch (Exception e)
            {
                await this.AlertErrorAsync(e);
            }
        }
        
        protected async Task DeleteMessage(
            MessageListItemDto row)
        {
            // The delete only proceeds when the dialog returns exactly true; cancelling or a null
            // result skips it.
            if (await ModalService.ShowMessageBox(
                    title: "Delete", 
                    message: "Are you sure you want to delete the selected message?",
                    yesText: "Yes",
                    cancelText: "Cancel",
                    options: new DialogOptions(){ MaxWidth = "sm", CloseButton = false, TransitionEnter = AnimateBook.Build(AnimateBook.ZoomEntrances.ZoomIn) }) == true)
            {
                try
                {
                    row.InEditMode = false;
                    
                    // The Id is sent as the "messageId" query parameter. The alert and reload
                    // happen only when the response's Data is true, so a false or missing result
                    // ends silently.
                    if (await Http.Request("message/delete-message", "Api")
                            .SetQueryParam("messageId", row.Id, NullValueHandling.Remove)
                            .DeleteAsync(cancellationToken: TokenSource.Token)
                            .ReceiveJson<OperationResult<bool>>()
                        is {} result && 
                        result.Data is true)
                    {
                        AlertManager.Alerts.Success(
                            "Message was deleted successfully.",
                            "Message",
                            autoClose: true,
                            autoCloseTimeout: TimeSpan.FromSeconds(3));
                        
                        await LoadAsync();
                    }
                }
                catch (Exception e)
                {
                    await this.AlertErrorAsync(e);
                }
            }
        }

        async Task SendSubMessage(MessageListItemDto row)
        {
            // Processing is turned off in the finally block, so it is cleared even when sending
            // throws.
            IsProcessing.TurnOn();

            row.InEditMode = false;

            // The reply takes its subject and body from the row's NewSubMessage fields, reuses the
            // row's EventId and StashId, and links to the row through ParentMessageId.
            var command = new UpdateMessageDto
            {
                Body = row.NewSubMessageBody,
                Subject = row.NewSubMessageSubject,
                EventId = row.EventId,
                StashId = row.StashId,
                ParentMessageId = row.Id
            };

            try
            {
                _ = await Http
                    .Request("message/send-message", "Api")
                    .PostJsonAsync(command)
                    .ReceiveJson<OperationResult<bool>>();

                AlertManager.Alerts.Success(
                    "Your message was sent successfully.",
                    "Message",
                    autoClose: true,
                    autoCloseTimeout: TimeSpan.FromSeconds(3));

                // The page scrolls to the top before reloading the refreshed list.
                await ScrollManager.ScrollToTopAsync();

                await LoadAsync();
            }
            catch (Exception e)
            {
                await this.AlertErrorAsync(e);
            }
            finally
            {
                IsProcessing.TurnOff();
            }
        }
        
        protected async Task SendNewMessage()
        {
            // The modal receives the page's current lookup lists, set by property name. Here the
            // page sends no request itself: a close that is not cancelled only shows the alert and
            // reloads.
            var parameters = new DialogParameters()
            {
                { nameof(SendMessageModal.Events), Events },
                { nameof(SendMessageModal.EventLocations), EventLocations },
                { nameof(SendMessageModal.Locations), Locations }
            };

            var modal = ModalService.Show<SendMessageModal>("Enter message", parameters);

            var result = await modal.Result;

            if (result.Cancelled is false)
            {
                AlertManager.Alerts.Success(
                    "Your message was sent successfully.",
                    "Message",
                    autoClose: true,
                    autoCloseTimeout: TimeSpan.FromSeconds(3));

                await LoadAsync();
            }
        }

        protected async Task ReadMessage(MessageListItemDto row)
        {
            // The Ids list starts with the row's own Id, and the next step appends every
            // sub-message Id. For example, row 10 with replies 11 and 12 gives [10, 11, 12].
            var command = new ReadMessageDto
            {
                MessageIds = new() { row.Id }
            };
            
            command.MessageIds.AddRange(row.SubMessages.Select(s => s.Id));
            
            // Only rows flagged IsNew are posted; for others the command is built but unused.
            if (row.IsNew)
            {
                try
                {
                    if (await Http
                                .Request("message/read-message", "Api")
                                .PostJsonAsync(command)
                                .ReceiveJson<OperationResult<bool>>()
                            is { } result &&
                        result.Data is true)
                    {
                        // MessageRefreshed is published on the broker before the list reloads, and
                        // only when the API reports Data true.
                        MessageBroker.Publish(new MessageRefreshed());
                        await LoadAsync();
                    }
                }
                catch (Exception e)
                {
                    await this.AlertErrorAsync(e);
                }
            }
        }
    }
}
