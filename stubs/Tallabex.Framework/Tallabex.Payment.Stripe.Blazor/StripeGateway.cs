// Stand-in for the maker's Stripe Blazor payment client (Tallabex.Payment.Stripe.Blazor): the gateway's name.
namespace Tallabex.Payment.Stripe.Blazor;

public static class StripeGateway
{
    public const string Name = "Stripe";
}
