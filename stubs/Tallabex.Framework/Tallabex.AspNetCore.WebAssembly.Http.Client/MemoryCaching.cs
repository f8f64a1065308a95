// Stand-in for the maker's response caching (Tallabex.AspNetCore.WebAssembly.Http.Client): a GET
// marked with ApplyMemoryCaching is answered from memory while its entry lives.
using System.Net;
using Flurl.Http;
using Microsoft.Extensions.Caching.Memory;

namespace Tallabex.AspNetCore.WebAssembly.Http.Client;

public static class MemoryCachingExtensions
{
    internal static readonly HttpRequestOptionsKey<MemoryCacheEntryOptions> CacheOptions = new("Tallabex.MemoryCaching");

    public static IFlurlRequest ApplyMemoryCaching(this IFlurlRequest request, MemoryCacheEntryOptions options)
        => request.BeforeCall(call => call.HttpRequestMessage.Options.Set(CacheOptions, options));
}

internal sealed class MemoryCachingHandler(IMemoryCache cache) : DelegatingHandler(new HttpClientHandler())
{
    private sealed record CachedResponse(HttpStatusCode Status, byte[] Body, string? ContentType);

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        if (request.Method != HttpMethod.Get || !request.Options.TryGetValue(MemoryCachingExtensions.CacheOptions, out var options))
        {
            return await base.SendAsync(request, cancellationToken);
        }
        var key = $"{request.RequestUri} {request.Headers.Authorization}";
        if (!cache.TryGetValue(key, out CachedResponse? cached) || cached is null)
        {
            using var response = await base.SendAsync(request, cancellationToken);
            cached = new CachedResponse(response.StatusCode, await response.Content.ReadAsByteArrayAsync(cancellationToken), response.Content.Headers.ContentType?.ToString());
            if (!response.IsSuccessStatusCode)
            {
                return ToResponse(cached, request);
            }
            cache.Set(key, cached, options);
        }
        return ToResponse(cached, request);
    }

    private static HttpResponseMessage ToResponse(CachedResponse cached, HttpRequestMessage request)
    {
        var content = new ByteArrayContent(cached.Body);
        if (cached.ContentType is not null)
        {
            content.Headers.TryAddWithoutValidation("Content-Type", cached.ContentType);
        }
        return new HttpResponseMessage(cached.Status) { Content = content, RequestMessage = request };
    }
}
