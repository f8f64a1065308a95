/*
 * Renders a blog page loaded from the content store, filtered by query-string category, tag and
 * page number, or showing a single post when a post route is given. LoadPageAsync sends these
 * values to the page loader, stores the result, and throws NotFoundException when nothing comes
 * back. PageTo computes a clamped page number and navigates to the current URL with only the
 * pagenum query value changed.
 */
using System.ComponentModel;
using System.Extensions;
using Flurl;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Primitives;
using Tallabex.AspNetCore.Components.Web;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.Cms.Models;
using Tallabex.Cms.Pages;
using Tallabex.ExceptionHandling;
using Tallabex.GuestPortal.Shared.ContentManagement.Blocks;
using Tallabex.GuestPortal.Shared.ContentManagement.Fields;

namespace Tallabex.GuestPortal.Shared.Pages.Blog;

public sealed partial class BlogPage : ContentPage<BlogPageDto>
{
    private string _slug = "blog";

    public override string Slug
    {
        get => _slug;
        // A null assignment falls back to "blog", so Slug is never null.
        set => _slug = value ?? "blog";
    }

#pragma warning disable BL0007
    [SupplyParameterFromQuery]
    [Parameter]
    public string? Category { get; set; }

    [SupplyParameterFromQuery(Name = "tag")]
    [Parameter]
    public string? PageTag { get; set; }

    [SupplyParameterFromQuery]
    [Parameter]
    public int? Pagenum { get; set; }
#pragma warning restore BL0007

    [Parameter]
    public string? PostRoute { get; set; }

    [Inject]
    private PageLayout PageLayout { get; set; } = null!;

    /// <summary>
    /// Values are joined with no separator, e.g. slug "blog", category "news", page 2 gives
    /// "blognews2".
    /// </summary>
    protected override string Permalink => $"{Slug}{Category}{PageTag}{Pagenum}{PostRoute}";

    private void PageTo(PageNum page)
    {
        // This default of 1 also covers the First case.
        var pagenum = 1;

        switch (page)
        {
            case PageNum.First:
                pagenum = 1;
                break;
            case PageNum.Last:
                // Max keeps the page at 1 when TotalPages is 0.
                pagenum = Math.Max(1, Page.Archive!.TotalPages);
                break;
            case PageNum.Next:
                // Clamped at the last page, e.g. page 5 of 5 stays 5.
                pagenum = Math.Min(Page.Archive!.TotalPages, Page.Archive.CurrentPage + 1);
                break;
            case PageNum.Previous:
                pagenum = Math.Max(1, Page.Archive!.CurrentPage - 1);
                break;
        }

        // Other query values such as category and tag stay on the URL.
        var url = Navigation
            .CurrentUrl
            .SetQueryParam("pagenum", pagenum, NullValueHandling.Remove);

        Navigation.NavigateTo(url);
    }

    protected override async Task LoadPageAsync()
    {
        Page = await PageLoader.LoadPageAsync<BlogPageDto>(Slug, TokenSource.Token, new Dictionary<string, string>
        {
            ["route"] = PostRoute!,
            ["pagenum"] = Pagenum?.ToString()!,
            ["category"] = Category!,
            ["tag"] = PageTag!
        });

        // The page is stored before the not-found check, so a null result is stored too.
        ContentStore.SetPage(Page);

        // An empty Id counts as missing, just like null.
        if (Page == null || Page.Id == Guid.Empty)
        {
            Logger.LogWarning($"Page not found: {Slug}");
            throw new NotFoundException();
        }

        // A breadcrumb is only added when viewing a single post.
        if (!PostRoute.IsNullOrEmpty())
        {
            PageLayout.BreadcrumbItems.Add(new BreadcrumbItem(Page.NavigationTitle ?? Page.Title, Page.Permalink));
        }
    }

    private enum PageNum
    {
        First,
        Previous,
        Next,
        Last
    }
}
