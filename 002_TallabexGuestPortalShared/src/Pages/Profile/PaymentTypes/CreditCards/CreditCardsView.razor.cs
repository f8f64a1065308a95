/*
 * Shows the signed-in user's saved payment cards, fetched from the payment API when the component
 * initializes. PermanentCards is the shared state: loading replaces it, and removal notices from
 * child components arrive through ReceiveData and delete entries locally without another request.
 * SetDefaultCard posts a chosen card id and sends any failure to HandleErrorAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Flurl.Http;
using Microsoft.AspNetCore.Authorization;
using Tallabex;
using Tallabex.AspNetCore.Components;
using Tallabex.Core;
using Tallabex.GuestPortal.Payment.Dtos;
using Tallabex.Models;

namespace Tallabex.GuestPortal.Shared.Pages.Profile.PaymentTypes.CreditCards;

[Authorize]
public partial class CreditCardsView : BaseView, IBlazorComponentParent
{
    private List<SelectListItem> PermanentCards { get; set; } = new();

    protected override async Task OnInitAsync()
    {
        await LoadPermanentCardsAsync();

        await base.OnInitAsync();
    }

    #region Load

    private async Task LoadPermanentCardsAsync()
    {
        var response = await Http
            .Request("payment/permanent-cards", "Api")
            .GetJsonAsync<CreditCardsListDto>(cancellationToken: TokenSource.Token);

        PermanentCards = response.CreditCards;
    }

    private async Task SetDefaultCard(string selectedCardId)
    {
        try
        {
            await Http
                .Request("payment/set-default-card", "Api")
                .PostJsonAsync(selectedCardId, cancellationToken: TokenSource.Token)
                .ReceiveJson<OperationResult<bool>>();
        }
        catch (Exception ex)
        {
            await HandleErrorAsync(ex);
        }
    }

    #endregion

    #region Events

    public async ValueTask ReceiveData(ComponentEventArgs message)
    {
        if (message?.Text == "OnRemove")
        {
            // Expects a CardId parameter and that parameters are NamedParameter<string>; otherwise
            // the cast or the Value access throws.
            var cardId = ((NamedParameter<string>)message.Parameters.FirstOrDefault(w => ((NamedParameter<string>)w).Name == "CardId")!).Value;

            var card = PermanentCards.FirstOrDefault(w => w.Value == cardId);

            if (card != null)
            {
                // Only the first entry with that id is removed; the list changes in place, so a
                // re-render is requested.
                PermanentCards.Remove(card);

                await InvokeStateHasChanged();
            }
        }
    }

    #endregion

    #region Refresh

    public ValueTask Refresh()
    {
        // Does nothing; the card list is loaded only at initialization.
        return ValueTask.CompletedTask;
    }

    #endregion
}
