/*
 * Holds app-wide settings: the API and website base addresses, the API version, per-platform App
 * Center keys, version banner switches, a short date pattern and UI colours.
 */
using Xamarin.Forms;

namespace MobileApp
{
    public static class Constants
    {


        public const string API_BASE_URL = "https://api.matchapp.example/";
        public const string WEBSITE_BASE_URL = "https://www.matchapp.example/";

        public const bool SHOW_VERSION_BANNER = false;
        public const string VERSION_BANNER_TEXT = null;
        public static Color VERSION_BANNER_COLOUR = Color.White;


        public const int APP_API_VERSION = 3;
        public const string APP_CENTER_KEY_ANDROID = "<APP_CENTER_ANDROID_SECRET>";
        public const string APP_CENTER_KEY_IOS = "<APP_CENTER_IOS_SECRET>";

        public const bool SHOW_TITLE_IN_BACKBUTTON = false;

        /// <summary>
        /// Day without a leading zero, then the abbreviated month name for the current culture.
        /// </summary>
        public const string SHORT_DATE_FORMAT = "d MMM";

        /// <summary>
        /// These colour values are bare hex digits without '#', while NavigationBarColorHex
        /// includes it.
        /// </summary>
        public const string COLOR_MENU_BACKGROUND = "444444";
        public const string SELECTED_LIST_ITEM_COLOR = "1CA7E6";
        public const string SELECTED_LIST_TEXT_COLOR = "FFFFFF";
        public static readonly string NavigationBarColorHex = "#005699";
    }
}
