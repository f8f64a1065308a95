// Stand-in for the portal's back end: the CMS content the client's `cms` client reads (pages by
// slug, the blog archive, posts, banner contents), on the seeded site.
using System.Text.Json;
using Tallabex.Cms;
using Tallabex.Cms.Contents;
using Tallabex.Cms.Dtos;
using Tallabex.Cms.Models;
using Tallabex.Cms.Pages;
using Tallabex.Cms.Posts;

namespace Tallabex.GuestPortal.Server.Endpoints;

/// <summary>The seeded CMS site: pages by type, the blog posts and the banner contents.</summary>
public class CmsSeed
{
    /// <summary>Standard pages; the one with IsStartPage answers the site root.</summary>
    public List<StandardPageDto> StandardPages { get; set; } = new();
    public List<AboutPageDto> AboutPages { get; set; } = new();
    public List<HelpPageDto> HelpPages { get; set; } = new();
    public List<BlogPageDto> BlogPages { get; set; } = new();
    public List<StandardPostDto> Posts { get; set; } = new();
    public List<BannerContentDto> Banners { get; set; } = new();
    /// <summary>Slugs of pages only a signed-in guest may read; others get a "401" page.</summary>
    public List<string> MembersOnly { get; set; } = new();
    public int PostsPerPage { get; set; } = 4;
    /// <summary>The site's menus: the slugs of the pages in each.</summary>
    public Dictionary<string, string[]> Navigation { get; set; } = new();
}

public static class CmsEndpoints
{
    public static void MapCmsEndpoints(this WebApplication app)
    {
        app.MapGet("/api/cms/content", (HttpContext context, PortalStore store,
            string? path, string? pageSlug, string? slug, int? pagenum, string? category) =>
        {
            var cms = store.Seed.Cms;
            if (pageSlug is not null || slug is not null)
            {
                // The blog's posts and the events' posts (seeded with the guests' events, "invitations").
                var post = cms.Posts.Concat<PostBaseDto>(store.Seed.Invitations.EventPosts).FirstOrDefault(p => Same(p.Slug, slug) && Same(p.BlogPermalink?.Trim('/'), pageSlug));
                return Answer(context, post ?? new StandardPostDto { TypeId = "404" });
            }

            var key = path?.Trim('/');
            RoutedContentBaseDto? page = string.IsNullOrEmpty(key)
                ? cms.StandardPages.FirstOrDefault(p => p.IsStartPage)
                : cms.StandardPages.Concat<PageBaseDto>(cms.AboutPages).Concat(cms.HelpPages).Concat(cms.BlogPages)
                    .Concat(store.Seed.Profile.AccountPages)
                    // The contact and search pages are seeded with their areas ("contact", "search").
                    .Append(store.Seed.Contact.Page).Append(store.Seed.Search.Page)
                    .FirstOrDefault(p => Same(p.Slug, key));

            if (page is null)
                return Answer(context, new StandardPageDto { TypeId = "404" });
            if (cms.MembersOnly.Any(s => Same(s, page.Slug)) && store.CurrentGuest(context) is null)
                return Answer(context, new StandardPageDto { TypeId = "401" });
            if (page is BlogPageDto blog)
                return Answer(context, Archive(cms, blog, pagenum ?? 1, category));
            return Answer(context, page);
        });

        // Each menu's pages with their navigation titles, permalinks and images.
        app.MapGet("/api/cms/sites/hospitality/navigation", (PortalStore store) =>
        {
            var cms = store.Seed.Cms;
            var pages = cms.StandardPages.Concat<PageBaseDto>(cms.AboutPages).Concat(cms.HelpPages).Concat(cms.BlogPages).ToList();
            PageListDto[] Menu(string name) => cms.Navigation.GetValueOrDefault(name, []).Select(slug => pages.Single(p => p.Slug == slug))
                .Select(p => new PageListDto { Id = p.Id, Title = p.NavigationTitle ?? p.Title, Permalink = p.Permalink, ImageUrl = p.PrimaryImage.Media?.PublicUrl })
                .ToArray();
            return new NavigationDto { Main = Menu("main"), Abouts = Menu("abouts"), Faqs = Menu("faqs"), SubMenu = Menu("subMenu") };
        });

        app.MapGet("/api/cms/content/banner/{id:guid}", (Guid id, PortalStore store)
            => store.Seed.Cms.Banners.FirstOrDefault(b => b.Id == id) is { } banner ? Results.Ok(banner) : Results.NotFound());
    }

    /// <summary>
    /// A copy of the blog page holding page N of its posts (newest first), of one category when
    /// asked.
    /// </summary>
    private static BlogPageDto Archive(CmsSeed cms, BlogPageDto blog, int pagenum, string? category)
    {
        var posts = cms.Posts
            .Where(p => Same(p.BlogPermalink?.Trim('/'), blog.Slug))
            .Where(p => string.IsNullOrEmpty(category) || Same(p.Category?.Slug, category))
            .OrderByDescending(p => p.Published)
            .ToList();
        var size = Math.Max(1, cms.PostsPerPage);
        var totalPages = Math.Max(1, (posts.Count + size - 1) / size);
        var current = Math.Clamp(pagenum, 1, totalPages);

        var page = JsonSerializer.Deserialize<BlogPageDto>(JsonSerializer.SerializeToUtf8Bytes(blog, Program.Json), Program.Json)!;
        page.Archive = new PostArchiveDto<PostInfoDto>
        {
            CurrentPage = current,
            TotalPages = totalPages,
            Posts = posts.Skip((current - 1) * size).Take(size).Select(p => new PostInfoDto
            {
                Id = p.Id,
                TypeId = p.TypeId,
                Title = p.Title,
                Slug = p.Slug,
                Permalink = p.Permalink,
                Excerpt = p.Excerpt,
                Published = p.Published,
                PrimaryImage = p.PrimaryImage,
                BlogTitle = p.BlogTitle,
                BlogPermalink = p.BlogPermalink,
                Category = p.Category,
            }).ToList(),
        };
        return page;
    }

    /// <summary>The content as its own type's JSON, named in the Page-Content header ("StandardPage").</summary>
    private static IResult Answer(HttpContext context, RoutedContentBaseDto content)
    {
        var type = content.GetType();
        context.Response.Headers[CmsHeaders.PageContent] = type.Name[..^"Dto".Length];
        return Results.Json((object)content, Program.Json);
    }

    private static bool Same(string? a, string? b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
}
