// Stand-in for the maker's media query service (Tallabex.AspNetCore.Components.Web.BrowserWindowSize):
// its callers only use it as a logger category.
namespace Tallabex.AspNetCore.Components.Web.BrowserWindowSize;

public class MediaQueryService
{
}
