/*
 * Tops up the guest's drawdown account from a saved card. At init it loads the currency sign and
 * the card list and preselects a card. On submit it rounds the amount, posts the top-up, then
 * either closes at once for a Wallet result or runs the online payment transport. For an OnDemand
 * flow it also asks the server to verify the top-up with the tracking number and transaction code
 * before closing. Any failure clears the amount and shows an alert.
 */
namespace Tallabex.GuestPortal.Shared.Pages.Profile.PaymentTypes.Drawdown;

public partial class TopUpAccountModal : BaseDialogView
{
    private readonly AsyncReactiveCommand<EditContext> TopUpCommand;

    public TopUpAccountModal()
    {
        TopUpCommand = new AsyncReactiveCommand<EditContext>()
            .WithSubscribe(OnSubmit)
            .DisposeWith(this);
    }

    private TopUpAccountDto Input { get; set; } = new();

    protected string? CurrencySign;

    private List<SelectListItem> Cards { get; set; } = new();

    [Inject] protected IOnlineClientPayment OnlinePayment { get; set; } = default!;

    protected override async Task OnInitAsync()
    {
        this.CurrencySign = await SettingProvider
            .GetOrNullAsync("CurrencySign");

        await LoadCardsAsync();

        await base.OnInitAsync();
    }

    private async Task LoadCardsAsync()
    {
        var cardsResult = await Http.Request("payment/credit-cards", "Api")
            .GetJsonAsync<CreditCardsListDto>(cancellationToken: TokenSource.Token);

        Cards = cardsResult.CreditCards;
        // Picks the first card marked Selected, falls back to the first card, or leaves null if
        // the list is empty. For example, with cards 3 (unselected) and 7 (selected) the result is
        // 7.
        Input.CardId = cardsResult.CreditCards.Where(w => w.Selected).FirstOrDefault()?.Value.ConvertTo<int>() ?? Cards.FirstOrDefault()?.Value.ConvertTo<int>();
    }

    private void FixAmount()
    {
        // A null amount is left as is instead of being rounded.
        if (Input.Amount is null) return;

        Input.Amount = (double)Currency.ValueWithPrecision((decimal)Input.Amount!.Value, 2);
    }

    private async Task OnSubmit(EditContext editContext)
    {
        try
        {
            // The amount is rounded to two decimal places before posting. A null amount throws
            // here and ends up in the catch below.
            Input.Amount = (double)Currency.ValueWithPrecision((decimal)Input.Amount!.Value, 2);

            var result = await Http.Request("payment/topup", "Api")
                    .PostJsonAsync(Input)
                    .ReceiveJson<PaymentClientResult>();

            if (result == null) return;

            // A Wallet result needs no external payment step, so the dialog closes right away.
            if (result.Type == TransportType.Wallet)
            {
                await Dialog.CloseAsync();
                return;
            }

            var paymentResult = await OnlinePayment!.TransportAsync(result, TokenSource.Token);

            if (!paymentResult.IsSucceed)
            {
                throw new TallabexException("Payment failed");
            }

            // For an OnDemand flow the top-up only counts once the server confirms it. A false
            // Data is treated as a failure.
            if (result.TransportFlow == TransportFlow.OnDemand)
            {
                var response = await Http.Request("payment/verify-topup", "Api")
                    .AppendPathSegment(result.TrackingNumber)
                    .SetQueryParam("transactionId", paymentResult.TransactionCode)
                    .PostJsonAsync(Input)
                    .ReceiveJson<OperationResult<bool>>();

                if (!response.Data)
                {
                    throw new TallabexException("Payment failed.");
                }
            }

            await Dialog.CloseAsync();
        }
        catch (Exception exception)
        {
            // The amount is cleared on any error, so the user must enter it again.
            Input.Amount = null;
            await this.AlertErrorAsync(exception);
        }
    }
}
