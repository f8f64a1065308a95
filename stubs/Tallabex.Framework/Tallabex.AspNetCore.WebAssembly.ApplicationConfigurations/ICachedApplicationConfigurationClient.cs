// Stand-in for the maker's cached application configuration (Tallabex.AspNetCore.WebAssembly.ApplicationConfigurations).
using Tallabex.AspNetCore.Components.WebAssembly.ApplicationConfigurations;

namespace Tallabex.AspNetCore.WebAssembly.ApplicationConfigurations;

public interface ICachedApplicationConfigurationClient
{
    Task<ApplicationConfigurationDto> GetAsync();
}
