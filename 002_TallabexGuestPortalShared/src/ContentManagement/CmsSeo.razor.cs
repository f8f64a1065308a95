/*
 * Builds the SEO values for the current CMS page: a browser title plus robots, Open Graph title
 * and Open Graph description strings, each with a fallback. On init it reads the site name and
 * description from the content store, then subscribes to the current-page stream. On each emission
 * it recomputes the title and re-renders. The subscription is disposed together with the view.
 */
using System;
using System.ReactiveExtensions;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Tallabex.AspNetCore.Components;
using Tallabex.AspNetCore.Components.Web.Navigation.Urls;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.AspNetCore.WebAssembly.Theming.Navigation;
using Tallabex.Cms.Models;
using Tallabex.GuestPortal.Services;

namespace Tallabex.GuestPortal.Shared.ContentManagement
{
	public partial class CmsSeo : BaseView
	{
		private ISeoSchemaService SchemaService;

		[Inject] private IAppUrlProvider AppUrlProvider { get; set; }
		[Inject] private IMenuManager MenuManager { get; set; }
		private string Title { get; set; }
		private string SiteDescription { get; set; }
		private string SiteName { get; set; }
		private IMetaDto Content { get; set; }

		protected override void OnInitialized()
		{
			SchemaService = NonScopedServices.GetService<ISeoSchemaService>();
			SiteDescription = ContentStore.Site.Value.Description;
			SiteName = ContentStore.Site.Value.Title;
			SetTitle();
			ContentStore.CurrentPage.Subscribe(x =>
			{
				// A null or slugless emission keeps the previous Content, but the title is still
				// rebuilt.
				if (x != null && !string.IsNullOrEmpty(x.Slug))
				{
					Content = x;
				}
				SetTitle();
				StateHasChanged();
			})
				.DisposeWith(this);
			base.OnInitialized();
		}


		private void SetTitle()
		{
			var title = Content != null ? MetaTitle(Content) : string.Empty;
			var siteTitle = SiteName;
			// "Rooms" with site "Hotel" gives "Rooms | Hotel". With no page content it gives "
			// Hotel", with a leading space.
			Title = title + " " + (!string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(siteTitle) ? "| " + siteTitle : siteTitle);
		}

		private static string MetaTitle(IMetaDto content)
		{
			if (string.IsNullOrWhiteSpace(content.MetaTitle))
			{
				return content.Title;
			}
			return content.MetaTitle;
		}

		/// <summary>
		/// MetaIndex true and MetaFollow false yields "index,nofollow".
		/// </summary>
		private static string MetaRobots(IMetaDto content) =>
			(content.MetaIndex ? "index," : "noindex,") + (content.MetaFollow ? "follow" : "nofollow");


		private static string OgTitle(IMetaDto content)
		{
			if (string.IsNullOrWhiteSpace(content.OgTitle))
			{
				return MetaTitle(content);
			}
			return content.OgTitle;
		}

		private static string OgDescription(IMetaDto content)
		{
			if (string.IsNullOrWhiteSpace(content.OgDescription))
			{
				// The MetaDescription fallback is returned even if it is itself blank.
				return content.MetaDescription;
			}
			return content.OgDescription;
		}
	}
}
