/*
 * Turns CMS slugs, links and media paths into URLs for the portal. The Url overloads for pages,
 * posts, blocks and fields prefer the redirect URL over the permalink when it is set, and funnel
 * into GenerateUrl. GenerateUrl handles preview mode, absolute links and the app root. Page and
 * post links get the root prefix, while navigation items and images don't. ToImageUrl,
 * AbsoluteContentUrl and IsExternalLink resolve paths against the navigation state's root and base
 * URIs.
 */
using Flurl;
using System.Extensions;
using System.Text.RegularExpressions;
using Tallabex.AspNetCore.WebAssembly.Location;
using Tallabex.Cms.Blocks;
using Tallabex.Cms.Fields;
using Tallabex.Cms.Models;
using Tallabex.GuestPortal.Shared.Stores;

namespace Tallabex.GuestPortal.Shared.Helpers
{
    public class UrlHelper
    {
        private readonly IContentStore _app;
        private readonly INavigationState _navigation;

        /// <summary>
        /// Matches "/packages", anything below it, and "/upcoming-events/" followed by at least one
        /// character. "/upcoming-events/" on its own doesn't match.
        /// </summary>
        private static readonly Regex UrlsToOverwriteInPreview = new Regex(@"^(?:/packages(?:/.*)?|/upcoming-events/(?!$).+)$", RegexOptions.Compiled);
        
        public UrlHelper(IContentStore app, INavigationState navigation)
        {
            _app = app;
            _navigation = navigation;
        }

        public string ToImageUrl(string url)
        {
            if (string.IsNullOrEmpty(url)) return null;

            return $"{_navigation.RootUri}{url.RemoveStart("/")}";
        }

        public string Url(string slug)
            => GenerateUrl(slug, prefix: true);

        public string ContentUrl(string url)
            => GenerateUrl(url, prefix: false);
        
        public string AbsoluteContentUrl(string url)
        {

            var contentUrl = ContentUrl(url);
            // GenerateUrl returns null for a null slug, and that null is mapped to an empty string
            // here.
            if (contentUrl == null)
                return string.Empty;
            
            return contentUrl.ToLower().StartsWith("http")
                ? contentUrl
                : _navigation.ToAbsoluteUri(contentUrl).ToString();

        }
            

        public string Url(ImageFieldDto image)
            => image?.HasValue == true
                ? ContentUrl(image.Media.PublicUrl)
                : "";

        public string Url(PageListDto nav)
            => nav == null
                ? ""
                : ContentUrl(string.IsNullOrWhiteSpace(nav.RedirectUrl)
                    ? nav.Permalink
                    : nav.RedirectUrl);

        public string Url(PageBaseDto page)
            => page == null
                ? ""
                : Url(string.IsNullOrWhiteSpace(page.RedirectUrl)
                    ? page.Permalink
                    : page.RedirectUrl);


        public string Url(PageBlockDto block)
            => block == null
                ? ""
                : Url(block.Body);

        public string Url(PageFieldDto field)
            => field == null
                ? ""
                : Url((PageBaseDto)field.Page);

        public string Url(PostBaseDto post)
            => post == null
                ? ""
                : Url(string.IsNullOrWhiteSpace(post.RedirectUrl)
                    ? post.Permalink
                    : post.RedirectUrl);

        public string Url(PostBlockDto block)
            => block == null
                ? ""
                : Url(block.Body);

        public string Url(PostFieldDto field)
            => field == null
                ? ""
                : Url((PostBaseDto)field.Post);

        public string GenerateUrl(string slug, bool prefix)
        {
            // The preview override runs before the null check, so slug is tested for null here
            // too. In preview mode with a sales site URL set, a slug such as "/packages/x" returns
            // that site URL.
            if (_app.Site.Value.PreviewModeIsEnabled
                && !string.IsNullOrWhiteSpace(_app.Site.Value.ThirdPartySalesSiteUrl)
                && slug != null
                && UrlsToOverwriteInPreview.IsMatch(slug))
            {
                return _app.Site.Value.ThirdPartySalesSiteUrl;
            }

            if (slug == null)
                return null;

            // Slugs starting with "http", in any letter case, count as absolute and skip the root
            // handling.
            if (slug.ToLower().StartsWith("http"))
                return slug;

            if (slug.StartsWith("~/"))
                slug = slug.Replace("~/", "");

            if (slug.StartsWith("/"))
                slug = slug[1..];

            // A slug that names the root itself becomes empty, so the root isn't appended to
            // itself.
            if (_navigation.RootUri.Trim('/').Equals(slug.Trim('/'), StringComparison.OrdinalIgnoreCase))
                slug = string.Empty;
            
            // For example, with prefix set, "~/about" becomes "about" and then RootUri, ending in
            // one slash, followed by "about".
            if (prefix)
                slug = _navigation.RootUri
                           .EnsureEndsWith('/')
                       + slug.RemoveStart("/");

            return slug;
        }

        public bool IsExternalLink(string link)
        {
            var baseUri = new Uri(_navigation.BaseUri);
            Uri.TryCreate(link, UriKind.RelativeOrAbsolute, out var parsedUri);

            // A path like "/x" is excluded outright, because Uri can parse it as an absolute file
            // URI on some platforms. Paths starting with "//" don't count as site-relative.
            var isSiteRelative = link != null && link.StartsWith("/") && !link.StartsWith("//");

            // A link is external only if it parsed as absolute and its scheme or host differs from
            // the base URI. So a "mailto:" link is external, while an absolute link with the base
            // host and scheme isn't.
            return !isSiteRelative && parsedUri != null && parsedUri.IsAbsoluteUri && (parsedUri.Scheme != baseUri.Scheme || parsedUri.Host != baseUri.Host);
        }
    }
}
