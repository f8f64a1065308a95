using Tallabex.SearchProvider;

namespace Tallabex.GuestPortal.Search.Dtos;

/// <summary>The query of the "search" endpoint, sent as query parameters.</summary>
public class SearchRequestDto
{
    public string? Text { get; set; }

    public Guid SiteId { get; set; }

    public string[] Categories { get; set; } = [];

    public int Page { get; set; } = 1;

    public int PerPage { get; set; }
}

public class SearchResponseDto
{
    /// <summary>One result set per searched category.</summary>
    public List<SearchResults> SearchResults { get; set; } = new();
}
