// Stand-in for the maker's application configuration client
// (Tallabex.AspNetCore.Components.WebAssembly.ApplicationConfigurations): the settings, the current
// user and the token, as the server answers GET api/application-configuration, cached in memory.
using Flurl.Http;
using Tallabex.AspNetCore.WebAssembly.Http.Client;

namespace Tallabex.AspNetCore.Components.WebAssembly.ApplicationConfigurations;

public class ApplicationConfigurationDto
{
    public ApplicationAuthConfigurationDto Auth { get; set; } = new();

    public CurrentUserDto CurrentUser { get; set; } = new();

    public ApplicationSettingConfigurationDto Setting { get; set; } = new();
}

public class ApplicationAuthConfigurationDto
{
    public string? Token { get; set; }
}

public class CurrentUserDto
{
    public bool IsAuthenticated { get; set; }

    public string? Id { get; set; }

    public string? UserName { get; set; }

    public string? Name { get; set; }

    public string? Email { get; set; }

    public string? CountryIso { get; set; }

    public string[] Roles { get; set; } = [];
}

public class ApplicationSettingConfigurationDto
{
    public Dictionary<string, string?> Values { get; set; } = new(StringComparer.OrdinalIgnoreCase);
}

public class WebAssemblyCachedApplicationConfigurationClient(IHttpClientProxy http) : Tallabex.AspNetCore.WebAssembly.ApplicationConfigurations.ICachedApplicationConfigurationClient
{
    private ApplicationConfigurationDto? _configuration;
    private Task? _loading;

    /// <summary>The configuration loaded last; empty before the first load.</summary>
    public ApplicationConfigurationDto Get() => _configuration ?? new ApplicationConfigurationDto();

    public async Task<ApplicationConfigurationDto> GetAsync()
    {
        if (_configuration is null)
        {
            await (_loading ??= InitializeAsync());
        }
        return Get();
    }

    /// <summary>Loads the configuration again (after sign-in or sign-out).</summary>
    public async Task InitializeAsync()
    {
        _configuration = await http.Request("api/application-configuration").GetJsonAsync<ApplicationConfigurationDto>();
        _loading = null;
    }
}
