/*
 * Holds references to symbols in one shared SVG sprite file. Each is built from the file path, a
 * version query and a fragment naming the symbol; for example, Basket becomes
 * shared/icons.svg?v13#Basket.
 */
namespace Tallabex.GuestPortal.Shared.Icons
{
    public static class CustomIcons
    {
        /// <summary>
        /// Changing the v13 query changes the URL of every icon at once, so browsers fetch the
        /// sprite again instead of reusing a cached copy. The values below are built once, so
        /// reassigning FilePath later leaves them unchanged.
        /// </summary>
        private static string FilePath = "shared/icons.svg?v13#";

        /// <summary>
        /// Static fields are initialised in the order they are written, so FilePath must stay above
        /// these. If it were declared below them, it would still be null here and Basket would
        /// become just Basket.
        /// </summary>
        public static string Basket = $"{FilePath}Basket";

        public static string Contact = $"{FilePath}Contact";

        public static string Star = $"{FilePath}Star";

        public static string Review = $"{FilePath}Review";

        public static string Box = $"{FilePath}Box";

        public static string Search = $"{FilePath}Search";

        public static string Phone = $"{FilePath}Phone";

        public static string Email = $"{FilePath}Email";

        public static string Location = $"{FilePath}Location";

        public static string Location2 = $"{FilePath}Location2";

        public static string Accessability = $"{FilePath}Accessability";

        public static string ContactUs = $"{FilePath}ContactUs";

        public static string World = $"{FilePath}World";

        public static string Calendar = $"{FilePath}Calendar";

        public static string CalendarOutline = $"{FilePath}CalendarOutline";

        public static string Avatar = $"{FilePath}Avatar";

        public static string TrashBin = $"{FilePath}TrashBin";

        /// <summary>
        /// The field name and the symbol name differ here: EditPen points at the Pen symbol.
        /// </summary>
        public static string EditPen = $"{FilePath}Pen";

        /// <summary>
        /// Check likewise points at the Tick symbol.
        /// </summary>
        public static string Check = $"{FilePath}Tick";

        public static string Close = $"{FilePath}Close";

        public static string ChevronDownTiny = $"{FilePath}ChevronDownTiny";

        public static string ChevronDown = $"{FilePath}ChevronDown";

        public static string CreditCard = $"{FilePath}CreditCard";

        public static string Tickets = $"{FilePath}Tickets";

        public static string Plane = $"{FilePath}Plane";

        public static string Parking = $"{FilePath}Parking";

        public static string Info = $"{FilePath}Info";

        public static string CircleInfo = $"{FilePath}CircleInfo";

        public static string Message = $"{FilePath}Message";

        public static string Food = $"{FilePath}Food";

        public static string Beverage = $"{FilePath}Beverage";

        public static string Martini = $"{FilePath}Martini";

        public static string Burger = $"{FilePath}Burger";

        public static string Shirt = $"{FilePath}Shirt";

        public static string Allergens = $"{FilePath}Allergens";

        public static string Trophy = $"{FilePath}Trophy";

        public static string Balance = $"{FilePath}Balance";

        public static string Stripe = $"{FilePath}Stripe";

        public static string Worldpay = $"{FilePath}Worldpay";

        public static string Freedompay = $"{FilePath}Freedompay";
    }
}
