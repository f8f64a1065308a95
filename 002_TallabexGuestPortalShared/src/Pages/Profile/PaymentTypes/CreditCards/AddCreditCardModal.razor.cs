/*
 * Sends the card form to the payment tokenize endpoint and passes any result it gets back to the
 * online payment transport. The submit command is built in OnInitialized and is disposed with the
 * component. Errors go to HandleErrorAsync, and the card name is cleared after every attempt.
 */
namespace Tallabex.GuestPortal.Shared.Pages.Profile.PaymentTypes.CreditCards;

public partial class AddCreditCardModal : BaseDialogView
{
    [Inject] protected IOnlineClientPayment OnlinePayment { get; set; } = default!;
    [Inject] protected IAppUrlProvider AppUrlProvider { get; set; } = default!;

    [Parameter] public int? EventId { get; set; }
    [Parameter] public int? StashId { get; set; }

    private TokenizedCardDto Input { get; set; } = new(null, null);
    private AsyncReactiveCommand<EditContext> AddCardCommand { get; set; } = default!;

    protected override void OnInitialized()
    {
        AddCardCommand = new AsyncReactiveCommand<EditContext>()
            .WithSubscribe(OnSubmit)
            .DisposeWith(this);
    }

    private async Task OnSubmit(EditContext editContext)
    {
        try
        {
            // The with expression posts a copy of Input that carries this modal's EventId and
            // StashId, so Input itself is left unchanged.
            var result = await Http.Request("payment/tokenize", "Api")
                .SetQueryParam("returnUrl", Navigation.BaseRelativeUri.EnsureStartsWith('/'))
                .PostJsonAsync(this.Input with
                {
                    EventId = this.EventId,
                    StashId = this.StashId
                })
                .ReceiveJson<PaymentClientResult>();

            // With a null result, nothing is handed to the payment transport.
            if (result != null)
            {
                await InvokeAsync(async () =>
                {
                    await OnlinePayment!.TransportAsync(result, TokenSource.Token);
                });
            }            
        }
        catch (Exception exception)
        {
            await this.HandleErrorAsync(exception);
        }
        finally
        {
            // This runs on success and on failure alike, so the card name has to be typed in again
            // for each attempt.
            Input.CardName = string.Empty;
        }            
    }
}
