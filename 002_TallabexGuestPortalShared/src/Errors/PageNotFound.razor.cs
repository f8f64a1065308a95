/*
 * Sets up the not-found error page. It tries to load CMS error content by key and falls back to
 * built-in text when the load fails or returns nothing usable. It then records the page title and
 * current path in the app store before running the base page initialization.
 */
using Microsoft.Extensions.Logging;
using Tallabex.Cms.Contents;
using Tallabex.Cms.Fields;
using Tallabex.Cms.Models;
using Tallabex.Cms.Regions;

namespace Tallabex.GuestPortal.Shared.Errors;

public partial class PageNotFound : BaseErrorPage
{
    protected override async Task OnInitializedAsync()
    {
        string? message = "Page not found";

        try
        {
            var content = await PageLoader.LoadContentAsync<ErrorContentDto>(
                "PageNotFoundContent");

            // A loaded item with a null Title keeps the default "Page not found" text.
            message = content?.Title ?? message;

            // An empty Id means no real CMS item was found, so its region is ignored and the
            // fallback below applies.
            if (content != null && content.Id != Guid.Empty)
            {
                Content = content.Content;
            }
        }
        catch (Exception ex)
        {
            Logger.LogingException(ex);
        }

        if (Content == null)
        {
            Content = new SimpleContentRegionDto
            {
                Title = new StringFieldDto { Value = "SOMETHING'S GONE WRONG HERE..." },
                Content = new HtmlFieldDto { Value = "<p>The page you're looking for may have been moved, or doesn't exist.</p>" }
            };
        }

        AppStore.SetPage(new PageInfoDto
        {
            Title = message,
            Slug = Navigation.CurrentUrl.Path
        });

        await base.OnInitializedAsync();
    }
}
