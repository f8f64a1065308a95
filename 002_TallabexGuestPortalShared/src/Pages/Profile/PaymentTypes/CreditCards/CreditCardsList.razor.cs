/*
 * Lists the guest's saved payment cards in a paged grid and lets the user add, edit or delete them
 * through modal dialogs. The grid pulls each page from the "payment/cards-grid" endpoint through a
 * provider built once at initialization. Adding, editing or deleting a card reloads the grid
 * afterwards. A deletion is also reported to the optional parent component.
 */
using Flurl.Http;
using Microsoft.AspNetCore.Components;
using Tallabex.AspNetCore.Components;
using Tallabex.AspNetCore.WebAssembly.Animation;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.GuestPortal.Payment.Dtos;
using Tallabex.GuestPortal.Shared.Icons;
using Tallabex.Grid;
using Tallabex.Grid.Blazor;
using Tallabex.Ordering.GuestCards.Dto;
using Tallabex.Ordering.Payment;
using OneOf;

namespace Tallabex.GuestPortal.Shared.Pages.Profile.PaymentTypes.CreditCards;

public partial class CreditCardsList : BaseView
{
    [Parameter] public IBlazorComponentParent? Parent { get; set; }
    [Parameter] public RenderFragment? Toolbar { get; set; }
    private HtmlGrid<GuestCardDto>? Grid { get; set; }
    private GridItemsProvider<GuestCardDto> itemsQueryable = default!;
    /// <summary>
    /// Each grid page holds 10 cards.
    /// </summary>
    PaginationState pagination = new PaginationState { ItemsPerPage = 10 };

    protected override async Task OnInitializedAsync()
    {
        // The grid calls this provider for every page, sort or refresh, so a fresh request is
        // built on each call.
        itemsQueryable = new GridItemsProvider<GuestCardDto>(async req =>
        {
            var request = Http.Request("payment/cards-grid", "Api");
            // Copies the grid's current sort and page into the request's query.
            req.SetSortAndPaging("CreditCards", request);
            try
            {
                // The fetch is handed to StateService as a factory under the key "GuestCardDto",
                // so the request only runs if that service invokes it.
                var response = await StateService.GetOrAddValue("GuestCardDto", () => request.GetJsonAsync<RemoteGrid<GuestCardDto>>(token: req.CancellationToken));
                return GridItemsProviderResult.From(response);
            }
            catch (Exception ex)
            {
                await AlertErrorAsync(ex);
                // On any failure the error is shown and an empty list is returned, so the grid
                // renders no rows.
                return GridItemsProviderResult.From(new List<GuestCardDto>());
            }
        });
        await base.OnInitializedAsync();
    }

    private async Task AddNewCard()
    {
        var response = await ModalService.Show<AddCreditCardModal>("Add New Card").Result;
        // A cancelled dialog leaves the grid as it is.
        if (!response.Cancelled)
            await Grid.RefreshDataAsync();
    }

    private async Task DeleteCard(int? cardId)
    {
        var response = await ModalService.ShowMessageBox("Delete", "Are you sure you want to delete the selected card?", "Delete",
            null, "Cancel", new DialogOptions
            {
                MaxWidth = "sm",
                CloseButton = false,
                TransitionEnter = AnimateBook.Build(AnimateBook.ZoomEntrances.ZoomIn),
            });
        
        // The result is a nullable bool, so a dismissed dialog (null) is treated like Cancel.
        if (response == true)
        {
            try
            {
                // A null card id is sent as 0.
                var apiRes = await Http.Request("payment/delete-card", "Api")
                    .SetQueryParam("cardId", cardId ?? 0)
                   .DeleteAsync(cancellationToken: TokenSource.Token)
                   .ReceiveJson<OperationResult<bool>>();
                // The grid is refreshed and the parent notified only when the server reports
                // success, not on a false or missing result.
                if (apiRes.Data == true)
                {
                    await Grid.RefreshDataAsync();
                    if (Parent != null)
                    {
                        // The parent receives a "CardId" entry holding the id as text and the
                        // marker "OnRemove".
                        await Parent.ReceiveData(new(new("CardId", cardId?.ToString())) { Text = "OnRemove" });
                    }
                }
            }
            catch (Exception ex)
            {
                await AlertErrorAsync(ex);
            }
        }
    }

    private async Task EditCard(GuestCardDto model)
    {
        // The grid row is copied into a CreditCardDto, which the edit modal receives as its
        // "Input" parameter.
        var response = await ModalService.Show<CreditCardModal>("Edit Credit Card", new DialogParameters()
        {
            ["Input"] = new CreditCardDto
            {
                Id = model.Id,
                CardName = model.CardName,
                Type = model.Type,
                StashId = model.StashId,
                EventId = model.EventId
            }
        }).Result;
        if (!response.Cancelled)
        {
            await Grid.RefreshDataAsync();
        }
    }
}
