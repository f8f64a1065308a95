// Stand-in for the maker's CMS post DTOs (Tallabex.Cms.Posts).
using Tallabex.Cms.Models;
using Tallabex.Cms.Regions;

namespace Tallabex.Cms.Posts;

public class StandardPostDto : PostBaseDto
{
    public List<SimpleHeroRegionDto> Hero { get; set; } = new();
}

public class EventPostDto : PostBaseDto;
