// Stand-in for the maker's search provider results (Tallabex.SearchProvider): hits per search category.
namespace Tallabex.SearchProvider;

public class SearchResults
{
    public string SearchCategory { get; set; } = string.Empty;
    public int NumberOfResultsFound { get; set; }
    public int TotalPages { get; set; }
    public List<SearchEntity> Hits { get; set; } = new();
}

public class SearchEntity
{
    public string Id { get; set; } = string.Empty;
    public string? Title { get; set; }
    public string? Description { get; set; }
    public string? BrowseUrl { get; set; }
    public DateTime? Published { get; set; }
    public string? PrimaryImageUrl { get; set; }
    public List<string>? ImageUrls { get; set; }
}
