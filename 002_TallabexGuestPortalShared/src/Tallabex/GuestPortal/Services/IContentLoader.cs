/*
 * Declares asynchronous loaders for CMS content: typed pages, archives, posts and generic content
 * items, each typed load restricted to a DTO type with a parameterless constructor. It also
 * declares an untyped page load by slug and a batch load that caches pages. Overloads without a
 * slug leave the choice of target to the implementation, and slugged page loads accept an optional
 * query dictionary.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Tallabex.Cms.Models;

namespace Tallabex.GuestPortal.Services;

public partial interface IContentLoader
{
	Task<TPageType> LoadPageAsync<TPageType>(CancellationToken cancellationToken = default)
		where TPageType : PageBaseDto, new();

	Task<TPageType> LoadPageAsync<TPageType>(string slug, CancellationToken cancellationToken = default,
		Dictionary<string, string> query = null)
		where TPageType : PageBaseDto, new();

	/// <summary>
	/// Archive types must be PageDto of themselves.
	/// </summary>
	Task<TPageType> LoadArchiveAsync<TPageType>(string slug, CancellationToken cancellationToken = default,
		Dictionary<string, string> query = null)
		where TPageType : PageDto<TPageType>, new();

	Task<TPostType> LoadPostAsync<TPostType>(CancellationToken cancellationToken = default) where TPostType : PostBaseDto, new();

	Task<TPostType> LoadPostAsync<TPostType>(string pageSlug, string slug, CancellationToken cancellationToken = default)
		where TPostType : PostBaseDto, new();

	Task<TContentType> LoadContentAsync<TContentType>(string typeId, CancellationToken cancellationToken = default)
		where TContentType : GenericContentDto, new();
	
	/// <summary>
	/// Returns the page through its base type when the concrete type is not known in advance.
	/// </summary>
	Task<RoutedContentBaseDto> LoadPageAsync(string slug, CancellationToken cancellationToken = default,
		Dictionary<string, string> query = null);	
	
	Task LoadAndCachePagesAsync(string[] slugs, CancellationToken cancellationToken = default);
}
