// Stand-in for the maker's user helpers (Tallabex.AspNetCore.WebAssembly.Theming.Users).
using Tallabex.AspNetCore.WebAssembly.Users;

namespace Tallabex.AspNetCore.WebAssembly.Theming.Users;

public static class CurrentUserExtensions
{
    /// <summary>The signed-in guest's id, or null when signed out.</summary>
    public static int? GetGuestId(this ICurrentUser user) => int.TryParse(user.Id, out var id) ? id : null;
}
