/*
 * Pages shown when an online payment finishes. After the first render, the base page reads the
 * payment provider setting, turns it into a gateway name and verifies the payment through that
 * gateway. Continue then sends the guest back to the return URL if it matches a menu page, and
 * otherwise to home. The completed and cancelled pages each set a page header titled for their
 * outcome, with the current path as the slug.
 */
using Tallabex.AspNetCore.WebAssembly.Theming.Navigation;
using Tallabex.GuestPortal.Shared.Helpers;
using Tallabex.GuestPortal.Shared.Stores;
using Tallabex.Ordering.Payments;
using Tallabex.Payment.Gateway.WebAssembly;
using Flurl;
using Microsoft.AspNetCore.Components;

namespace Tallabex.GuestPortal.Shared.Pages.Payments;

public abstract class BasePaymentCompletePage : BasePage
{
    [Inject]
    protected IOnlineClientPayment OnlinePayment { get; set; }
    
    [Inject]
    protected PreorderStore BasketStore { get; set; }
    
    [Inject]
    protected IMenuManager MenuManager { get; set; }
    
    [Inject]
    protected UrlHelper UrlHelper { get; set; }

    [Parameter]
    public string Code { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "returnUrl")]
    public string ReturnUrl { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "orderCode")]
    public string OrderCode { get; set; }


    protected override async Task OnFirstAfterPrerenderAsync()
    {
        // Get the Payment gateway
        string gatewayName = PaymentProviderParser.GetGatewayName(await SettingProvider.GetAsync("TransactionPaymentProvider", (short)0));

        await OnlinePayment.VerifyAsync(gatewayName, TokenSource.Token);

        await base.OnFirstAfterPrerenderAsync();
    }

    public virtual async Task Continue()
    {
    
        var url = new Url(ReturnUrl);
        // Rebuilding the query with NullValueHandling.Remove drops any parameter whose value is
        // null.
        var decodedREturnUrl = url.SetQueryParams(url.QueryParams, NullValueHandling.Remove).ToString();
        if(decodedREturnUrl.Contains("orderCode"))
        {
            // This cuts everything from the last "orderCode" onward. For example,
            // /menu/food?table=3&orderCode=AB12 becomes /menu/food?table=3&, so the order code is
            // not part of the URL used for the menu lookup.
            decodedREturnUrl = decodedREturnUrl.Remove(decodedREturnUrl.LastIndexOf("orderCode"));
        } 

        // Only a URL that resolves to a menu item is navigated to; any other URL sends the guest
        // home.
        var page = await MenuManager.GetMenuItemByUrlAsync(decodedREturnUrl);
        if (page is not null)
        {
            Navigation.NavigateTo(UrlHelper.Url(decodedREturnUrl));
        }
        else
        {
            Navigation.NavigateToHome();
        }
    }
}

public sealed partial class PaymentCompletedPage : BasePaymentCompletePage
{
    protected override void OnInitialized()
    {
        var pageHeader = new Cms.Models.PageInfoDto
        {
            Title = "Payment completed",
            Slug = Navigation.CurrentUrl.Path
        };

        SetPage(pageHeader);

        base.OnInitialized();
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        var decodedReturnUrl = new Url(ReturnUrl);
    }

    public override async Task Continue()
    {
        await base.Continue();
    }
}

public partial class PaymentCancelPage : BasePaymentCancelPage
{
    protected override void OnInitialized()
    {
        var pageHeader = new Cms.Models.PageInfoDto
        {
            Title = "Payment cancelled",
            Slug = Navigation.CurrentUrl.Path
        };

        SetPage(pageHeader);

        base.OnInitialized();
    }
}
