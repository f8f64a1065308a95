// Stand-in for the maker's current user (Tallabex.AspNetCore.WebAssembly.Users): the user of the
// application configuration loaded last.
using Tallabex.AspNetCore.Components.WebAssembly.ApplicationConfigurations;

namespace Tallabex.AspNetCore.WebAssembly.Users;

public interface ICurrentUser
{
    bool IsAuthenticated { get; }

    string? Id { get; }

    string? UserName { get; }

    string? Name { get; }

    string? Email { get; }

    string? CountryIso { get; }
}

internal sealed class CurrentUser(WebAssemblyCachedApplicationConfigurationClient configuration) : ICurrentUser
{
    private CurrentUserDto User => configuration.Get().CurrentUser;

    public bool IsAuthenticated => User.IsAuthenticated;

    public string? Id => User.Id;

    public string? UserName => User.UserName;

    public string? Name => User.Name;

    public string? Email => User.Email;

    public string? CountryIso => User.CountryIso;
}
