using Tallabex.AspNetCore.WebAssembly.Theming.Navigation;
using Tallabex.AspNetCore.WebAssembly.Theming.Routing;
using Tallabex.GuestPortal.Contacts.Dtos;
using Tallabex.GuestPortal.Shared;
using Tallabex.GuestPortal.Shared.Themes;
using Tallabex.Modularity;

namespace Tallabex.Hospitality.Blazor;

/// <summary>
/// The startup module of the hospitality portal; the module engine runs its dependencies first.
/// </summary>
[DependsOn(typeof(SharedModule))]
public sealed class HospitalityBlazorModule : Module
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        Configure<RouterOptions>(options => options.AppAssembly = typeof(HospitalityBlazorModule).Assembly);
        ThemeRegister.ConfigureThemes(context.Services);
        // The contact form's country list: the "Countries" array of appsettings.json.
        context.Services.Configure<CountriesDto>(context.Configuration);

        // The signed-in guest's menu in the header.
        Configure<MenuOptions>(options => options.Get("User").Items.AddRange(
        [
            new ApplicationMenuItem("AccountDetails", "Account details", "profile/account-details"),
            new ApplicationMenuItem("MyEvents", "My events", "profile/my-events"),
            new ApplicationMenuItem("Messages", "Messages", "profile/messages"),
            new ApplicationMenuItem("PurchaseHistory", "Purchase history", "profile/purchase-history"),
            new ApplicationMenuItem("Invoices", "Invoices", "profile/invoices"),
            new ApplicationMenuItem("PaymentType", "Payment type", "profile/payment-type"),
            new ApplicationMenuItem("ChangePassword", "Change password", "profile/change-password"),
        ]));
    }
}
