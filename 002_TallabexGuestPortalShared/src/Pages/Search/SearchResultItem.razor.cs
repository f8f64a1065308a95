/*
 * Renders one search hit and works out which image to show from the entity's URLs.
 */
using Microsoft.AspNetCore.Components;
using System.Linq;
using System.Reactive.Linq;
using Tallabex.AspNetCore.WebAssembly.Theming.Components;
using Tallabex.Cms.Fields;
using Tallabex.Cms.Models;
using Tallabex.SearchProvider;

namespace Tallabex.GuestPortal.Shared.Pages.Search
{
    public sealed partial class SearchResultItem : BaseView
    {
        [Parameter] public SearchEntity Entity { get; set; } = default!;

        /// <summary>
        /// Uses PrimaryImageUrl unless it is blank, then the first non-blank entry of ImageUrls,
        /// otherwise null. A new DTO is built on each read.
        /// </summary>
        private ImageFieldDto Image
        {
            get
            {
                return new ImageFieldDto()
                {
                    Media = new MediaDto()
                    {
                        PublicUrl = string.IsNullOrWhiteSpace(Entity.PrimaryImageUrl) ? Entity.ImageUrls?.FirstOrDefault(image => !string.IsNullOrWhiteSpace(image)) : Entity.PrimaryImageUrl
                    }
                };
            }
        }
    }
}
