// Stand-in for the maker's cookie service (Tallabex.AspNetCore.Components.Web.Http): the content
// store takes it but calls none of its members.
namespace Tallabex.AspNetCore.Components.Web.Http;

public interface ICookieService
{
}

internal sealed class CookieService : ICookieService
{
}
