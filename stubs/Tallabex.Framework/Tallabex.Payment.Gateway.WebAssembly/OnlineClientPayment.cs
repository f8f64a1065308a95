// Stand-in for the maker's online card payment client (Tallabex.Payment.Gateway.WebAssembly). It is a
// billing stand-in: the gateway step is answered by the portal's own API, which says unpaid unless a
// test's own call has set the tracking number as paid. There is no key and no way round it here.
using Flurl;
using Flurl.Http;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Tallabex.AspNetCore.WebAssembly.Http.Client;

namespace Tallabex.Payment.Gateway.WebAssembly;

/// <summary>Whether the client has a gateway step to run; every name but Gateway means it has none.</summary>
public enum TransportType
{
    Gateway = 0,
    NoAction = 1,
    NoCard = NoAction,
    Wallet = NoAction,
    Processing = NoAction
}

/// <summary>Who settles the payment after the gateway step: Server means the server confirms the transaction code.</summary>
public enum TransportFlow
{
    Client = 0,
    Server = 1,
    Verify = Server,
    OnDemand = Server,
    Capture = Server
}

/// <summary>The server's instructions for a card payment.</summary>
public class PaymentClientResult
{
    public TransportType Type { get; set; }
    public TransportFlow TransportFlow { get; set; }
    public string? TrackingNumber { get; set; }
}

public class PaymentTransportResult
{
    public bool IsSucceed { get; set; }
    public string? TransactionCode { get; set; }
    /// <summary>Where a hosted gateway page sends the browser when its step ends.</summary>
    public string? RedirectUrl { get; set; }
}

public interface IOnlineClientPayment
{
    /// <summary>Runs the gateway step for the payment the server set up.</summary>
    Task<PaymentTransportResult> TransportAsync(PaymentClientResult payment, CancellationToken cancellationToken = default);

    /// <summary>Hands the gateway's return to the server when a payment page is reached again.</summary>
    Task VerifyAsync(string gatewayName, CancellationToken cancellationToken = default);
}

/// <summary>A gateway a payment client module made available.</summary>
public sealed record PaymentGateway(string Name);

internal sealed class OnlineClientPayment(
    IHttpClientProxy http,
    NavigationManager navigation,
    IEnumerable<PaymentGateway> gateways) : IOnlineClientPayment
{
    public async Task<PaymentTransportResult> TransportAsync(PaymentClientResult payment, CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrEmpty(payment.TrackingNumber))
        {
            return new PaymentTransportResult();
        }

        var result = await http.Request("payment/gateway/transport", "Api")
            .AppendPathSegment(payment.TrackingNumber)
            .PostJsonAsync(payment, cancellationToken: cancellationToken)
            .ReceiveJson<PaymentTransportResult>() ?? new PaymentTransportResult();
        if (payment.TransportFlow == TransportFlow.Client && result.RedirectUrl is not null)
        {
            navigation.NavigateTo(result.RedirectUrl, forceLoad: true);
        }
        return result;
    }

    public async Task VerifyAsync(string gatewayName, CancellationToken cancellationToken = default)
    {
        if (!gateways.Any(g => string.Equals(g.Name, gatewayName, StringComparison.OrdinalIgnoreCase)))
        {
            return;
        }

        await http.Request("payment/gateway/verify", "Api")
            .AppendPathSegment(gatewayName)
            .SetQueryParams(new Url(navigation.Uri).QueryParams)
            .PostAsync(cancellationToken: cancellationToken);
    }
}

public static class OnlineClientPaymentServiceCollectionExtensions
{
    /// <summary>Makes <paramref name="gatewayName"/> available and registers the payment client once.</summary>
    public static IServiceCollection AddOnlineClientPayment(this IServiceCollection services, string gatewayName)
    {
        services.TryAddScoped<IOnlineClientPayment, OnlineClientPayment>();
        services.AddSingleton(new PaymentGateway(gatewayName));
        return services;
    }
}
