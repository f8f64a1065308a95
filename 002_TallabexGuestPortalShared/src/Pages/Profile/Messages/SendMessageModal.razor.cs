using Tallabex.GuestPortal.Messages.Dtos;
using Tallabex.Ordering.Events.Dtos;
using Tallabex.Ordering.Stashes.Dtos;

namespace Tallabex.GuestPortal.Shared.Pages.Profile.Messages;

/// <summary>
/// A new message to the venue, optionally about one of the guest's events and locations; it closes
/// once the server has taken the message.
/// </summary>
public partial class SendMessageModal : BaseDialogView
{
    private readonly AsyncReactiveCommand<EditContext> SendCommand;

    public SendMessageModal()
    {
        SendCommand = new AsyncReactiveCommand<EditContext>()
            .WithSubscribe(SendAsync)
            .DisposeWith(this);
    }

    [Parameter] public List<EventDto> Events { get; set; } = new();

    [Parameter] public List<EventStashDto> EventLocations { get; set; } = new();

    [Parameter] public List<StashDto> Locations { get; set; } = new();

    private MessageListItemDto Input { get; } = new();

    /// <summary>With an event chosen, only the locations the guest has at that event.</summary>
    private IEnumerable<StashDto> LocationsOfEvent => Input.EventId is null
        ? Locations
        : Locations.Where(l => EventLocations.Any(e => e.EventId == Input.EventId && e.StashId == l.Id));

    private async Task SendAsync(EditContext _)
    {
        try
        {
            await Http.Request("message/send-message", "Api")
                .PostJsonAsync(new UpdateMessageDto
                {
                    Subject = Input.NewSubMessageSubject,
                    Body = Input.NewSubMessageBody,
                    EventId = Input.EventId,
                    StashId = Input.StashId,
                })
                .ReceiveJson<OperationResult<bool>>();

            await Dialog.CloseAsync(true);
        }
        catch (Exception e)
        {
            await AlertErrorAsync(e);
        }
    }
}
