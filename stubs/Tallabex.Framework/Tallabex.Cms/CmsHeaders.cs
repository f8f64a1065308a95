// Stand-in for the maker's CMS conventions (Tallabex.Cms).
namespace Tallabex.Cms;

public static class CmsHeaders
{
    /// <summary>Response header naming the page model of a content response ("Room" means RoomDto).</summary>
    public const string PageContent = "Page-Content";
}
