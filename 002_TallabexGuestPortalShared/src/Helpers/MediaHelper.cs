/*
 * Builds a resized image URL for a CMS image block or banner block by adding a width, and a height
 * derived from the block's aspect, as query parameters on the media's public URL. The two
 * overloads run identical steps on the two block types, so a change to the ratios must be made in
 * both. A missing block, body or media gives null instead of a URL.
 */
using Flurl;
using Tallabex.Cms.Blocks;

namespace Tallabex.GuestPortal.Shared.Helpers
{
    public class MediaHelper
    {
        public string ResizeImage(ImageBlockDto block, int width)
        {
            if (block is null || block.Body is null || block.Body.Media is null)
            {
                return null;
            }

            var height = default(int?);

            // Integer arithmetic truncates the height: Widescreen at width 1000 gives 9000 / 16 =
            // 562, and Foursquare at width 300 gives 600 / 3 = 200.
            if (block.Aspect.Value == ImageAspect.Foursquare)
            {
                height = Convert.ToInt32((width * 2) / 3);
            }
            else if (block.Aspect.Value == ImageAspect.Threesquare)
            {
                height = Convert.ToInt32((width * 3) / 2);
            }
            else if (block.Aspect.Value == ImageAspect.Widescreen)
            {
                height = Convert.ToInt32((width * 9) / 16);
            }
            else if (block.Aspect.Value == ImageAspect.Square)
            {
                height = width;
            }

            // An aspect outside the four cases leaves height null, and NullValueHandling.Remove
            // drops it, so only width is sent.
            return block
                .Body
                .Media
                .PublicUrl
                .SetQueryParams(new
                {
                    width,
                    height
                }, NullValueHandling.Remove);
        }

        public string ResizeImage(BannerBlockDto block, int width)
        {
            if (block is null || block.Body is null || block.Body.Media is null)
            {
                return null;
            }

            var height = default(int?);

            if (block.Aspect.Value == ImageAspect.Foursquare)
            {
                height = Convert.ToInt32((width * 2) / 3);
            }
            else if (block.Aspect.Value == ImageAspect.Threesquare)
            {
                height = Convert.ToInt32((width * 3) / 2);
            }
            else if (block.Aspect.Value == ImageAspect.Widescreen)
            {
                height = Convert.ToInt32((width * 9) / 16);
            }
            else if (block.Aspect.Value == ImageAspect.Square)
            {
                height = width;
            }

            return block
                .Body
                .Media
                .PublicUrl
                .SetQueryParams(new
                {
                    width,
                    height
                }, NullValueHandling.Remove);
        }
    }
}
