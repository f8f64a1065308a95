// Stand-in for the maker's Worldpay payment client (Tallabex.Payment.Worldpay.Blazor): it makes the Worldpay gateway available
// to the online payment client (a billing stand-in, see Tallabex.Payment.Gateway.WebAssembly).
using Tallabex.Modularity;
using Tallabex.Payment.Gateway.WebAssembly;

namespace Tallabex.Payment.Worldpay.Blazor;

public static class WorldpayGateway
{
    public const string Name = "Worldpay";
}

public sealed class WorldpayPaymentClientModule : Module
{
    public override void ConfigureServices(ServiceConfigurationContext context)
        => context.Services.AddOnlineClientPayment(WorldpayGateway.Name);
}
