// Stand-in for the maker's Stripe payment client module (Tallabex.Payment.Stripe): it makes the Stripe gateway
// available to the online payment client (a billing stand-in, see Tallabex.Payment.Gateway.WebAssembly).
using Tallabex.Modularity;
using Tallabex.Payment.Gateway.WebAssembly;
using Tallabex.Payment.Stripe.Blazor;

namespace Tallabex.Payment.Stripe;

public sealed class StripePaymentClientModule : Module
{
    public override void ConfigureServices(ServiceConfigurationContext context)
        => context.Services.AddOnlineClientPayment(StripeGateway.Name);
}
