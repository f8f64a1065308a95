// Stand-in for the maker's token provider (Tallabex.AspNetCore.WebAssembly.Authorization): the access
// token kept in the browser's local storage.
using Microsoft.JSInterop;

namespace Tallabex.AspNetCore.WebAssembly.Authorization;

public interface ITokenProvider
{
    Task<string?> RequestAccessToken();

    /// <summary>Stores the token; null removes it.</summary>
    Task SetAccessToken(string? token);
}

internal sealed class LocalStorageTokenProvider(IJSRuntime js) : ITokenProvider
{
    private const string Key = "access_token";

    public async Task<string?> RequestAccessToken() => await js.InvokeAsync<string?>("localStorage.getItem", Key);

    public async Task SetAccessToken(string? token)
    {
        if (string.IsNullOrEmpty(token))
        {
            await js.InvokeVoidAsync("localStorage.removeItem", Key);
        }
        else
        {
            await js.InvokeVoidAsync("localStorage.setItem", Key, token);
        }
    }
}
