/*
 * Base for error pages that style their root element from a CMS content region. BuildStyles and
 * BuildClasses add either a background image with white text, or a background colour with a text
 * colour computed from it. They do this only while Content is set and no ChildContent was passed.
 * The base styles and classes are added after these. ContinueToHome sends the user to the home
 * page.
 */
using Microsoft.AspNetCore.Components;

using Tallabex.AspNetCore.WebAssembly.Helpers;
using Tallabex.AspNetCore.WebAssembly.Theming;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;

using Tallabex.Cms.Fields;
using Tallabex.Cms.Regions;
using Tallabex.GuestPortal.Services;
using Tallabex.GuestPortal.Shared.Stores;
using Tallabex.GuestPortal.Shared.Helpers;

namespace Tallabex.GuestPortal.Shared.Errors
{
    public class BaseErrorPage : BaseDomComponent
    {
        [Inject] protected IContentLoader PageLoader { get; set; }
        [Inject] protected UrlHelper UrlHelper { get; set; }
        [Inject] protected IContentStore AppStore { get; set; }

        [Parameter]
        public Exception Exception { get; set; }
        
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        protected SimpleContentRegionDto Content { get; set; }

        protected override void BuildStyles(StyleBuilder builder)
        {
            // An image background wins, because the colour rules require that Background has no
            // value, so at most one of image or colour applies. Each condition checks the null
            // chain that its value lambda then reads directly.
            builder
                .GetIf("background-image",
                    () => $"url('{UrlHelper.ToImageUrl(Content.Background.Media.PublicUrl)}')",
                    () => Content?.Background?.HasValue == true && ChildContent is null)
                .GetIf("background-color",
                    () => Content.BackgroundColor.Value,
                    () => !string.IsNullOrEmpty(Content?.BackgroundColor?.Value) && Content?.Background is not { HasValue: true }
                                                                                 && ChildContent is null)
                .GetIf("color",
                    () => Content.BackgroundColor.Value.ToThemeColor()
                        .GetTextColoring()
                        .ToHexString(),
                    () => !string.IsNullOrEmpty(Content?.BackgroundColor?.Value) && Content?.Background is not { HasValue: true }
                                                                                 && ChildContent is null);

            base.BuildStyles(builder);
        }

        protected override void BuildClasses(ClassBuilder builder)
        {
            // The text-white class pairs only with the background image. Colour backgrounds get a
            // text colour computed through ToThemeColor and GetTextColoring instead.
            builder.If("text-white", 
                        () => Content?.Background?.HasValue == true && ChildContent is null);

            base.BuildClasses(builder);
        }

        protected virtual void ContinueToHome()
        {
            Navigation.NavigateToHome();
        }


    }

}
