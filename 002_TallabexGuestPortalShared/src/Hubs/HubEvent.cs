/*
 * A record holding one optional, settable text message, compared by value.
 */
namespace Tallabex.GuestPortal.Shared.Hubs
{
    public record HubEvent
    {
        public string? Message { get; set; }
    }
}
