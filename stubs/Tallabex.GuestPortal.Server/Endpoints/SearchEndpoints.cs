// Stand-in for the portal's back end: the site search over the server's index of events, packages,
// seasonal packages, videos (seeded), news (the CMS posts) and other pages (the CMS pages).
using Microsoft.AspNetCore.Mvc;
using Tallabex.Cms.Models;
using Tallabex.GuestPortal.Search.Dtos;
using Tallabex.SearchProvider;

namespace Tallabex.GuestPortal.Server.Endpoints;

public class SearchSeed
{
    /// <summary>The search page the CMS answers for "search".</summary>
    public Tallabex.Cms.Pages.StandardPageDto Page { get; set; } = new();
    /// <summary>The searchable entries of the categories that are not CMS content, by category.</summary>
    public Dictionary<string, List<SearchEntity>> Index { get; set; } = new();
}

public static class SearchEndpoints
{
    public const string News = "News & Articles";
    public const string Other = "Other";
    private const int DefaultPerPage = 10;

    public static void MapSearchEndpoints(this WebApplication app)
    {
        // One result set per asked category, in the asked order: the entries whose title or
        // description holds every word of the text (all entries for no text), newest first, paged.
        app.MapGet("/api/search", (string? text, Guid? siteId, [FromQuery] string[]? categories, int? page, int? perPage, PortalStore store) =>
        {
            var words = (text ?? string.Empty).Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            var size = perPage is > 0 ? perPage.Value : DefaultPerPage;
            var pageNumber = page is > 0 ? page.Value : 1;
            var ofSite = siteId is null || siteId == Guid.Empty || siteId == store.Seed.Site.Id;
            var response = new SearchResponseDto();
            foreach (var category in categories ?? [])
            {
                var hits = (ofSite ? Entries(store, category) : [])
                    .Where(e => words.All(w => Contains(e.Title, w) || Contains(e.Description, w)))
                    .OrderByDescending(e => e.Published)
                    .ToList();
                response.SearchResults.Add(new SearchResults
                {
                    SearchCategory = category,
                    NumberOfResultsFound = hits.Count,
                    TotalPages = (hits.Count + size - 1) / size,
                    Hits = hits.Skip((pageNumber - 1) * size).Take(size).ToList(),
                });
            }
            return response;
        });
    }

    /// <summary>The category's entries: the CMS posts for news, the public CMS pages for other pages, else the seeded index.</summary>
    private static IEnumerable<SearchEntity> Entries(PortalStore store, string category)
    {
        var cms = store.Seed.Cms;
        return category switch
        {
            News => cms.Posts.Select(Entity),
            Other => cms.StandardPages.Where(p => !p.IsStartPage).Concat<PageBaseDto>(cms.AboutPages).Concat(cms.HelpPages)
                .Concat(cms.BlogPages).Append(store.Seed.Contact.Page)
                .Where(p => p.Id != Guid.Empty && !cms.MembersOnly.Contains(p.Slug ?? string.Empty, StringComparer.OrdinalIgnoreCase))
                .Select(Entity),
            _ => store.Seed.Search.Index.GetValueOrDefault(category) ?? [],
        };
    }

    private static SearchEntity Entity(RoutedContentBaseDto content) => new()
    {
        Id = content.Id.ToString(),
        Title = content.Title,
        Description = content.Excerpt ?? content.MetaDescription,
        BrowseUrl = content.Permalink ?? "/" + content.Slug,
        Published = content.Published,
        PrimaryImageUrl = content.PrimaryImage?.Media?.PublicUrl,
    };

    private static bool Contains(string? value, string word) => value?.Contains(word, StringComparison.OrdinalIgnoreCase) == true;
}
