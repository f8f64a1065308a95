/*
 * Builds addresses of server resources such as food menus, PDFs, stock-item images, events,
 * lounges and parking zones. Each method reads the RTSAddress setting afresh and appends its own
 * path segment with Flurl. Some return Task and others ValueTask, with the same behaviour.
 */
using Flurl;

using System.Threading.Tasks;
using Tallabex.AspNetCore.WebAssembly.Settings;

namespace Tallabex.GuestPortal.Shared.Extensions
{
    public static class SettingProviderExtensions
    {
        public static async Task<string> GetFoodMenuImageAddressAsync(this ISettingProvider settingProvider)
        {
            var address = await settingProvider.GetOrNullAsync("RTSAddress");

            // Flurl joins the segment to the address with one slash, so a setting of "root" or
            // "root/" gives "root/FoodMenus".
            return address.AppendPathSegment("FoodMenus", false);
        }

        public static async Task<string> GetPdfAddressAsync(this ISettingProvider settingProvider)
        {
            var address = await settingProvider.GetOrNullAsync("RTSAddress");

            return address.AppendPathSegment("PDFImages", false);
        }

        public static async Task<string> GetStockUnitImageAddressAsync(this ISettingProvider settingProvider)
        {
            var address = await settingProvider.GetOrNullAsync("RTSAddress");

            // Because the segment isn't fully encoded, the slash in "Ultra/StockItemImages" stays
            // a path separator, giving two segments rather than one encoded segment.
            return address.AppendPathSegment("Ultra/StockItemImages", false);
        }

        public static async Task<string> GetEventAddressAsync(this ISettingProvider settingProvider)
        {
            var address = await settingProvider.GetOrNullAsync("RTSAddress");

            return address.AppendPathSegment("Events", false);
        }

        public static async ValueTask<string> GetEventsCompetitionAddressAsync(this ISettingProvider settingProvider)
        {
            var address = await settingProvider.GetOrNullAsync("RTSAddress");

            return address.AppendPathSegment("EventsCompetitions", false);
        }

        public static async ValueTask<string> GetEventsAddressAsync(this ISettingProvider settingProvider)
        {
            var address = await settingProvider.GetOrNullAsync("RTSAddress");

            // This "Ultra/Events" path differs from the plain "Events" segment used by
            // GetEventAddressAsync, so the two methods address different paths.
            return address.AppendPathSegment("Ultra/Events", false);
        }

        public static async ValueTask<string> GetLoungesAddressAsync(this ISettingProvider settingProvider)
        {
            var address = await settingProvider.GetOrNullAsync("RTSAddress");

            return address.AppendPathSegment("Lounges", false);
        }

        public static async ValueTask<string> GetParkZoneAddressAsync(this ISettingProvider settingProvider)
        {
            var address = await settingProvider.GetOrNullAsync("RTSAddress");

            return address.AppendPathSegment("ParkingZones", false);
        }
    }
}
