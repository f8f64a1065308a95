/*
 * Maps the Code parameter to a message shown after a cancelled or failed payment. Continue sends
 * the guest back to the returnUrl query parameter when the menu knows that page, and to home
 * otherwise. Subclasses supply the markup and may override Continue.
 */
using Flurl;
using Microsoft.AspNetCore.Components;
using Tallabex.AspNetCore.WebAssembly.Theming.Navigation;
using Tallabex.GuestPortal.Shared.Helpers;

namespace Tallabex.GuestPortal.Shared.Pages.Payments;

public abstract class BasePaymentCancelPage : BasePage
{
    [Parameter]
    public string Code { get; set; }

    [Inject]
    public UrlHelper UrlHelper { get; set; }
    
    [Inject]
    public IMenuManager MenuManager { get; set; }
    
    [Parameter, SupplyParameterFromQuery(Name = "returnUrl")]
    public string ReturnUrl { get; set; }
    
    protected string message;
    protected override void OnInitialized()
    {
        // Any code other than "1", "2" or "3", including a null one, gets the generic retry
        // message.
        message = Code switch
        {
            "1" => "The payment has already been processed!",
            "2" => "Your payment was rejected!",
            "3" => "The payment is being processed!",
            _ => "Please check the details entered and try again. If the issue persists, please inform our team via the enquiry form on our Contact Us page."
        };
    }

    public virtual async Task Continue()
    {
        var url = new Url(ReturnUrl);   
        // The Url is rebuilt with its own query parameters, and the resulting string is what gets
        // looked up in the menu and navigated to.
        var path = url.SetQueryParams(url.QueryParams).ToString();
        var menu = await MenuManager.GetMenuItemByUrlAsync(path);
        if (menu is not null)
        {
            Navigation.NavigateTo(path);
        }
        else
        {
            Navigation.NavigateToHome();
        }
    }
}
