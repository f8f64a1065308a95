/*
 * Lets a user choose which of a guest's seats for an event should be sent to an invitation's
 * recipient. On initialization it fetches the guest's seats, removes any in TicketsToIgnore and
 * preselects the ones the invitation has already sent. Clicking a card toggles that seat in
 * selectedValues. Send runs a reactive command that posts the chosen seat ids and closes the
 * dialog with Ok(true) when the server reports success. ticketsToRender stays null until loading
 * ends; while it is null the loading indicator shows its initializing state, so every exit from
 * loading sets it to a list.
 */
using System;
using System.Collections.Generic;
using System.Extensions;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Flurl.Http;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Reactive.Bindings;
using Tallabex.AspNetCore.Components;
using Tallabex.AspNetCore.Components.Feedback;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.GuestPortal.Events.Dtos;
using Tallabex.GuestPortal.Invitations.Dtos;

namespace Tallabex.GuestPortal.Shared.Dialogs;

public class SendTicketsToGuestDialog : BaseDialogView
{
    /// <summary>
    /// Built in the constructor and disposed with the component. While it executes, its IsDisabled
    /// state drives the Send button's busy display.
    /// </summary>
    protected readonly AsyncReactiveCommand SendInvitationCommand;

    /// <summary>
    /// Stays null while the seats load. It becomes an empty list on a 404 or on an error, so the
    /// grid shows its empty message instead.
    /// </summary>
    private List<EventTicketSeatsDto> ticketsToRender;

    [Parameter, EditorRequired]
    public InvitationItemDto Invitation { get; set; }

    [Parameter, EditorRequired]
    public int? GuestId { get; set; }

    /// <summary>
    /// Seat ids to leave out of the grid. A null or empty array skips the filtering.
    /// </summary>
    [Parameter, EditorRequired]
    public int[] TicketsToIgnore { get; set; }

    /// <summary>
    /// Entries come from ticketsToRender itself, through preselection or clicks, so Contains and
    /// Remove find those same items.
    /// </summary>
    private List<EventTicketSeatsDto> selectedValues = new List<EventTicketSeatsDto>();

    public SendTicketsToGuestDialog()
    {
        // WithSubscribe makes each execution run SendButtonClick.
        SendInvitationCommand = new AsyncReactiveCommand()
                                .WithSubscribe(SendButtonClick)
                                .DisposeWith(this);
    }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // A 404 is allowed, so it does not throw and can be treated as "no seats".
            var provideGuestSeats = await Http
                                          .Request("hospitality-event/get-guest-seats", "hospitality")
                                          .SetQueryParam("eventId", Invitation.EventId)
                                          .SetQueryParam("locationId", Invitation.StashId)
                                          .SetQueryParam("guestId", GuestId)
                                          .AllowHttpStatus(HttpStatusCode.NotFound)
                                          .GetAsync(TokenSource.Token);

            if (provideGuestSeats.StatusCode == (int)HttpStatusCode.NotFound)
            {
                // An empty list lets the grid show "No tickets have been found" instead of
                // initializing forever.
                ticketsToRender = new List<EventTicketSeatsDto>();
                return;
            }

            ticketsToRender = await provideGuestSeats.GetJsonAsync<List<EventTicketSeatsDto>>();

            // This pattern matches only a non-null array with at least one element.
            if (TicketsToIgnore is { Length: > 0 })
            {
                // For example, fetched seats 1, 2 and 3 with TicketsToIgnore [2] leave seats 1 and
                // 3.
                ticketsToRender = ticketsToRender.Where(t => !TicketsToIgnore.Contains(t.SeatId)).ToList();
            }

            // Preselection runs after filtering, so an ignored seat can never be selected.
            MarkTicketsThatHaveAlreadyBeenSent();
        }
        catch (Exception ex)
        {
            // The list is set after the alert so the indicator stops initializing.
            await this.AlertErrorAsync(ex);
            ticketsToRender = new List<EventTicketSeatsDto>();
        }
    }

    private async Task SendButtonClick()
    {
        // With nothing selected, a danger alert shows for 5 seconds and no request is sent.
        if (selectedValues.Count == 0)
        {
            AlertManager.Alerts.Danger(
                message: "Please select tickets to send.",
                liveDuration: TimeSpan.FromSeconds(5),
                dismissOnClick: true);
            return;
        }

        try
        {
            // IsLoading feeds the LoadingIndicator's Visible flag. The finally block turns it off
            // again after success or failure.
            IsLoading.TurnOn();
            var seatIds = selectedValues.Select(x => x.SeatId).ToArray();

            // The invitation's own fields are copied alongside the seat ids. Status is sent as the
            // string form of Invitation.Status.
            var sendTicketsDto = new SendTicketsDto
            {
                Id = Invitation.Id,
                Guid = Invitation.Guid,
                EventId = Invitation.EventId,
                StashId = Invitation.StashId,
                Email = Invitation.Email,
                FullName = Invitation.Name,
                Status = Invitation.Status.ToString(),
                SeatIds = seatIds
            };

            var operationResponse = await Http.Request("invitations/send-tickets", "Api")
                                              .PostJsonAsync(sendTicketsDto)
                                              .ReceiveJson<OperationResult<bool>>();

            // Data true closes the dialog with Ok(true). Otherwise a generic error is alerted and
            // the dialog stays open so the user can retry.
            if (operationResponse.Data)
            {
                await Dialog.CloseAsync(DialogResult.Ok(true));
            }
            else
            {
                await this.AlertErrorAsync(
                    exception:
                    new Exception("Something went wrong while processing the request, please try again later."));
            }
        }
        catch (Exception e)
        {
            await this.AlertErrorAsync(e);
        }
        finally
        {
            IsLoading.TurnOff();
        }
    }

    /// <summary>
    /// Selection is toggled: a selected seat is removed and an unselected one is added.
    /// Re-rendering then updates the card border and the header icon.
    /// </summary>
    private void ToggleSelected(EventTicketSeatsDto item)
    {
        if (selectedValues.Contains(item))
        {
            selectedValues.Remove(item);
        }
        else
        {
            selectedValues.Add(item);
        }

        StateHasChanged();
    }

    private void MarkTicketsThatHaveAlreadyBeenSent()
    {
        // If TicketsSent is null, the lifted comparison is false and nothing is preselected.
        if (Invitation.TicketsSent?.Count > 0)
        {
            // For example, TicketsSent [5, 7] with rendered seats 5 and 6 preselects only seat 5.
            var ticketsByInvitation = ticketsToRender.Where(t => Invitation.TicketsSent.Contains(t.SeatId));
            if (ticketsByInvitation.Any())
            {
                selectedValues.AddRange(ticketsByInvitation);
            }
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Dialog>(0);
        builder.AddAttribute(1, "ChildContent", new RenderFragment(RenderDialogContent));
        // Sequence 67 follows the last number used by the content fragments (up to 66).
        builder.AddAttribute(67, "DialogActions", new RenderFragment(RenderDialogActions));
        builder.CloseComponent();
    }

    private void RenderDialogContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageAlert>(2);
        builder.AddAttribute(3, "Class", "mb-2");
        builder.CloseComponent();

        builder.OpenElement(5, "p");
        builder.AddContent(6, "* Select which tickets you want to send to ");
        builder.OpenElement(7, "span");
        builder.AddAttribute(8, "class", "font-bold");
        builder.AddContent(9, Invitation.Name);
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(11, "<p class=\"italic\">You can change the tickets for this guest later, if you change your mind.</p>");

        builder.OpenComponent<LoadingIndicator>(12);
        builder.AddAttribute(13, "FadeIn", true);
        builder.AddAttribute(14, "Class", "min-h-[240px]");
        // Initializing tracks whether the seats have finished loading, separately from Visible,
        // which follows a running send.
        builder.AddAttribute(15, "Initializing", ticketsToRender == null);
        builder.AddAttribute(16, "Visible", IsLoading.Value);
        builder.AddAttribute(17, "ChildContent", new RenderFragment(RenderTickets));
        builder.CloseComponent();
    }

    private void RenderTickets(RenderTreeBuilder builder)
    {
        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "grid grid-cols-1 lg:grid-cols-2 gap-4 mt-6");

        // An empty list shows one full-width message, and the loop below then adds no cards.
        if (ticketsToRender.Count == 0)
        {
            builder.AddMarkupContent(20, "<div class=\"relative rounded-sm typography-body1 text-base flex flex-col items-center justify-center col-span-full w-full p-4\"><span class=\"text-center block\">No tickets have been found</span></div>");
        }

        foreach (var item in ticketsToRender)
        {
            builder.OpenComponent<Card>(21);
            // The border class changes with selection, giving selected cards the brand border.
            builder.AddAttribute(22, "Class", "cursor-pointer border-3 rounded-default " + (selectedValues.Contains(item) ? "border-brand" : "border-transparent"));
            builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleSelected(item)));
            builder.AddAttribute(24, "ChildContent", RenderTicket(item));
            // Keying by SeatId lets Blazor match each card to the same seat between renders, not
            // by its position.
            builder.SetKey(item.SeatId);
            builder.CloseComponent();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Returns a fragment that captures item, so every card renders the header and details for its
    /// own seat.
    /// </summary>
    private RenderFragment RenderTicket(EventTicketSeatsDto item) => builder =>
    {
        builder.OpenComponent<CardHeader>(25);
        builder.AddAttribute(26, "Class", "bg-grey-lighter flex justify-between py-3 uppercase border-b-2 border-dotted");
        builder.AddAttribute(27, "ChildContent", (RenderFragment)(header =>
        {
            header.AddMarkupContent(28, "<span>Ticket</span>");
            if (selectedValues.Contains(item))
            {
                header.AddMarkupContent(29, "<i class=\"fa-regular fa-circle-check text-xl\"></i>");
            }
            else
            {
                header.AddMarkupContent(30, "<i class=\"fa-regular fa-circle text-xl\"></i>");
            }
        }));
        builder.CloseComponent();

        builder.OpenComponent<CardContent>(32);
        builder.AddAttribute(33, "Class", "bg-grey-lighter");
        builder.AddAttribute(34, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(35, "div");
            content.AddAttribute(36, "class", "grid grid-cols-2 gap-4");
            // Each RenderSeatDetail call uses six sequence numbers (sequence to sequence+5), so
            // the starts are spaced by 6: 37, 43, 49, 55.
            RenderSeatDetail(content, 37, "Area", item.Area);
            // A Block that IIsNullOrEmpty reports as empty is shown as N/A.
            RenderSeatDetail(content, 43, "Block", item.Block.IIsNullOrEmpty() ? "N/A" : item.Block);
            RenderSeatDetail(content, 49, "Row", item.Row);
            RenderSeatDetail(content, 55, "Seat", item.Seat);
            content.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<CardFooter>(65);
        builder.AddAttribute(66, "class", "border-t-2 border-dotted bg-grey-lighter");
        builder.CloseComponent();
    };

    /// <summary>
    /// label is inserted into raw markup, while value goes through AddContent as text.
    /// </summary>
    private static void RenderSeatDetail(RenderTreeBuilder builder, int sequence, string label, object value)
    {
        builder.OpenElement(sequence, "div");
        builder.AddAttribute(sequence + 1, "class", "flex flex-col");
        builder.AddMarkupContent(sequence + 2, $"<small class=\"uppercase text-grey\">{label}</small>");
        builder.OpenElement(sequence + 3, "span");
        builder.AddAttribute(sequence + 4, "class", "block truncate");
        builder.AddContent(sequence + 5, value);
        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderDialogActions(RenderTreeBuilder builder)
    {
        builder.OpenElement(68, "div");
        builder.AddAttribute(69, "class", "flex justify-between flex-wrap gap-6 items-center");

        builder.OpenElement(70, "button");
        builder.AddAttribute(71, "type", "button");
        builder.AddAttribute(72, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
        builder.AddAttribute(73, "class", "btn-action w-full order-2 max-md:mx-auto md:order-1 md:w-auto");
        builder.AddContent(74, "Close");
        builder.CloseElement();

        builder.OpenComponent<Button>(76);
        // IsDisabled is true while the command executes, so the button shows its busy state during
        // a send.
        builder.AddAttribute(77, "IsBusy", SendInvitationCommand.IsDisabled());
        builder.AddAttribute(78, "BusyText", "Send");
        builder.AddAttribute(79, "Text", "Send");
        // The click runs the command, not SendButtonClick directly, so the command's busy state
        // applies.
        builder.AddAttribute(80, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async () => await SendInvitationCommand.ExecuteAsync()));
        builder.AddAttribute(81, "Class", "btn btn-secondary order-1 md:order-2 btn-md w-full md:w-auto");
        builder.CloseComponent();

        builder.CloseElement();
    }
}
