// Stand-in for the maker's HTTP client (Tallabex.AspNetCore.WebAssembly.Http.Client): Flurl requests
// on the base URL configured for a client name, with the bearer token and the error-call pipeline.
using Flurl.Http;
using Flurl.Http.Configuration;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Tallabex.AspNetCore.WebAssembly.Authorization;
using Tallabex.AspNetCore.WebAssembly.Json;
using Tallabex.ExceptionHandling;
using Tallabex.Pipelines;

namespace Tallabex.AspNetCore.WebAssembly.Http.Client;

public interface IHttpClientProxy
{
    /// <summary>A request for <paramref name="path"/> on the base URL of the named client ("Default" when none).</summary>
    IFlurlRequest Request(string path, string clientName = "Default");
}

public class HttpPipelineOptions
{
    /// <summary>Handlers that see every call that failed, in order.</summary>
    public PipelineCollection<FlurlCall> ErrorCallPipelines { get; } = new();
}

/// <summary>
/// Base URLs come from the "RemoteServices:{name}:BaseUrl" settings (names matched without regard to
/// case); a client with none uses the site's own address.
/// </summary>
internal sealed class HttpClientProxy(
    IConfiguration configuration,
    IWebAssemblyHostEnvironment environment,
    ITokenProvider tokenProvider,
    IServiceProvider services,
    IOptions<HttpPipelineOptions> pipelineOptions,
    IOptions<SystemTextJsonSerializerOptions> jsonOptions,
    IMemoryCache cache) : IHttpClientProxy
{
    private readonly DefaultJsonSerializer _serializer = new(jsonOptions.Value.JsonSerializerOptions);
    private readonly FlurlClient _client = new(new HttpClient(new MemoryCachingHandler(cache)));

    public IFlurlRequest Request(string path, string clientName = "Default")
    {
        var baseUrl = configuration.GetSection("RemoteServices").GetChildren()
            .FirstOrDefault(s => string.Equals(s.Key, clientName, StringComparison.OrdinalIgnoreCase))?["BaseUrl"];
        var url = new Flurl.Url(string.IsNullOrEmpty(baseUrl) ? environment.BaseAddress : new Uri(new Uri(environment.BaseAddress), baseUrl).ToString())
            .AppendPathSegment(path);
        return new FlurlRequest(url) { Client = _client }
            .WithSettings(s => s.JsonSerializer = _serializer)
            .BeforeCall(async call =>
            {
                var token = await tokenProvider.RequestAccessToken();
                if (!string.IsNullOrEmpty(token))
                {
                    call.Request.WithOAuthBearerToken(token);
                }
            })
            .OnError(async call =>
            {
                await pipelineOptions.Value.ErrorCallPipelines.RunAsync(services, call);
                // A handler that turned the failure into a typed exception has it reach the caller
                // (Flurl would otherwise hand back the failed response as if the call succeeded).
                if (call.ExceptionHandled && call.Exception is FlurlHttpException { InnerException: TallabexException })
                {
                    throw call.Exception;
                }
                // A request the back end refused carries its reason for the user.
                if (!call.ExceptionHandled && call.Response is { StatusCode: >= 400 and < 500 } && await RefusalAsync(call.Response) is { } message)
                {
                    throw new FlurlHttpException(call, new UserFriendlyException(message));
                }
            });
    }

    /// <summary>The message of an error answer <c>{ "error": { "message": ... } }</c>, if it is one.</summary>
    private static async Task<string?> RefusalAsync(IFlurlResponse response)
    {
        try
        {
            using var body = System.Text.Json.JsonDocument.Parse(await response.GetStringAsync());
            return body.RootElement.ValueKind == System.Text.Json.JsonValueKind.Object
                && body.RootElement.TryGetProperty("error", out var error) && error.ValueKind == System.Text.Json.JsonValueKind.Object
                && error.TryGetProperty("message", out var message) && message.ValueKind == System.Text.Json.JsonValueKind.String
                ? message.GetString()
                : null;
        }
        catch (System.Text.Json.JsonException)
        {
            return null;
        }
    }
}
