/*
 * Builds the internal-error page. It loads CMS content, turns the component's Exception, when
 * there is one, into a message and details pair, and uses a built-in region when no CMS content
 * was assigned. Then it stores the page title and path.
 */
using Microsoft.Extensions.Logging;
using Tallabex.Cms.Contents;
using Tallabex.Cms.Fields;
using Tallabex.Cms.Models;
using Tallabex.Cms.Regions;

namespace Tallabex.GuestPortal.Shared.Errors;

public partial class Unhandled : BaseErrorPage
{
    private string? Message { get; set; }
    private string? Details { get; set; }
    private bool ShowException { get; set; }

    protected override async Task OnInitializedAsync()
    {
        string? message = "Internal error";

        try
        {
            var content = await PageLoader.LoadContentAsync<ErrorContentDto>(
                "InternalErrorContent");

            message = content?.Title ?? message;

            // Check if exception ...
            if (Exception != null)
            {
                (Message, Details) = ExceptionToErrorInfoConverter.Convert(Exception);
            }

            if (content != null && content.Id != Guid.Empty)
            {
                Content = content.Content;
            }
        }
        catch (Exception ex)
        {
            // The exception conversion runs after the load inside this try, so a failed load
            // leaves Message and Details unset, and the error is only logged.
            Logger.LogingException(ex);
        }

        if (Content == null)
        {
            Content = new SimpleContentRegionDto
            {
                Title = new StringFieldDto { Value = "SOMETHING'S GONE WRONG HERE..." },
                Content = new HtmlFieldDto { Value = "<p>Internal error! Please try again later.</p>" }
            };
        }

        AppStore.SetPage(new PageInfoDto
        {
            Title = message,
            Slug = Navigation.CurrentUrl.Path
        });

        // Base initialization runs last, once Content and the page info are already set.
        await base.OnInitializedAsync();
    }
}
