// Stand-in for the maker's Paystack payment client module (Tallabex.Payment.Paystack): it makes the Paystack gateway
// available to the online payment client (a billing stand-in, see Tallabex.Payment.Gateway.WebAssembly).
using Tallabex.Modularity;
using Tallabex.Payment.Gateway.WebAssembly;
using Tallabex.Payment.Paystack.Blazor;

namespace Tallabex.Payment.Paystack;

public sealed class PaystackPaymentClientModule : Module
{
    public override void ConfigureServices(ServiceConfigurationContext context)
        => context.Services.AddOnlineClientPayment(PaystackGateway.Name);
}
