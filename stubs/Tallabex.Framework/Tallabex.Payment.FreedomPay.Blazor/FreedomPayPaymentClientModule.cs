// Stand-in for the maker's FreedomPay payment client (Tallabex.Payment.FreedomPay.Blazor): it makes the FreedomPay gateway available
// to the online payment client (a billing stand-in, see Tallabex.Payment.Gateway.WebAssembly).
using Tallabex.Modularity;
using Tallabex.Payment.Gateway.WebAssembly;

namespace Tallabex.Payment.FreedomPay.Blazor;

public static class FreedomPayGateway
{
    public const string Name = "FreedomPay";
}

public sealed class FreedomPayPaymentClientModule : Module
{
    public override void ConfigureServices(ServiceConfigurationContext context)
        => context.Services.AddOnlineClientPayment(FreedomPayGateway.Name);
}
