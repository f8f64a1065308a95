/*
 * Builds the unauthorized error page the same way. It loads CMS content under this page's key,
 * logs any load failure instead of rethrowing it, and fills in a built-in access-denied region
 * when no content was assigned.
 */
using Microsoft.Extensions.Logging;
using Tallabex.Cms.Contents;
using Tallabex.Cms.Fields;
using Tallabex.Cms.Models;
using Tallabex.Cms.Regions;

namespace Tallabex.GuestPortal.Shared.Errors;

public partial class Unauthorized : BaseErrorPage
{
    protected override async Task OnInitializedAsync()
    {
        string? message = "Unauthorized";

        try
        {
            var content = await PageLoader.LoadContentAsync<ErrorContentDto>(
                "UnauthorizedContent");

            message = content?.Title ?? message;

            if (content != null && content.Id != Guid.Empty)
            {
                Content = content.Content;
            }
        }
        catch (Exception ex)
        {
            Logger.LogingException(ex);
        }

        // This runs after both a successful load and a caught exception, so the page has a region
        // to render either way.
        if (Content == null)
        {
            Content = new SimpleContentRegionDto
            {
                Title = new StringFieldDto { Value = "ACCESS DENIED" },
                Content = new HtmlFieldDto { Value = "<p>You must be logged in to your account to view this page.</p>" }
            };
        }

        // The title is the CMS title or "Unauthorized", and the slug is the path of the current
        // URL.
        AppStore.SetPage(new PageInfoDto
        {
            Title = message,
            Slug = Navigation.CurrentUrl.Path
        });

        await base.OnInitializedAsync();
    }
}
