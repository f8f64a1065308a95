// Stand-in for the maker's Paystack Blazor payment client (Tallabex.Payment.Paystack.Blazor): the gateway's name.
namespace Tallabex.Payment.Paystack.Blazor;

public static class PaystackGateway
{
    public const string Name = "Paystack";
}
