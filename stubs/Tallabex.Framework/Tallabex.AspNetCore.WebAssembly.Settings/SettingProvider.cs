// Stand-in for the maker's setting provider (Tallabex.AspNetCore.WebAssembly.Settings): the setting
// values of the application configuration the server returns.
using System.Globalization;
using Tallabex.AspNetCore.Components.WebAssembly.ApplicationConfigurations;

namespace Tallabex.AspNetCore.WebAssembly.Settings;

public interface ISettingProvider
{
    Task<string?> GetOrNullAsync(string name);

    async Task<bool> IsTrueAsync(string name)
        => string.Equals(await GetOrNullAsync(name), "true", StringComparison.OrdinalIgnoreCase);

    async Task<bool> HasValueAsync(string name)
        => !string.IsNullOrEmpty(await GetOrNullAsync(name));

    /// <summary>The value converted to <typeparamref name="T"/>; the default when it is missing or doesn't convert.</summary>
    async Task<T> GetAsync<T>(string name, T defaultValue = default!)
    {
        var value = await GetOrNullAsync(name);
        if (string.IsNullOrEmpty(value))
        {
            return defaultValue;
        }
        try
        {
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return (T)(type.IsEnum ? Enum.Parse(type, value, true) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture));
        }
        catch (Exception ex) when (ex is FormatException or InvalidCastException or OverflowException or ArgumentException)
        {
            return defaultValue;
        }
    }
}

internal sealed class SettingProvider(WebAssemblyCachedApplicationConfigurationClient configuration) : ISettingProvider
{
    public async Task<string?> GetOrNullAsync(string name)
        => (await configuration.GetAsync()).Setting.Values.GetValueOrDefault(name);
}
