using MobileApp.Common.Enums;
using System;
using Xamarin.Forms;
using System.Linq;

namespace MobileApp.Logic
{
    public static class LogicConstants
    {
        /// <summary>
        /// The name of the data content file
        /// </summary>
        public const string FileNameDataContent = "datacontent.json";

        /// <summary>
        /// The key for the messages in the application properties
        /// </summary>
        public const string MessagesIdKey = "MessagesIdKey";

        /// <summary>
        /// The msp pin background name for getting specific msp pin icon
        /// </summary>
        public const string MapPinIdentifier = "telmerix";

        /// <summary>
        /// Basic constants
        /// </summary>
        internal const int TrueConstant = 1;
        internal const int FalseConstant = 0;

        /// <summary>
        /// The min time interval in minutes for the hash check of the data content.
        /// </summary>
        internal const int DataContentHashCheckTimeIntervalInMinutes = 15;

        /// <summary>
        /// The maximal picture size for uploads
        /// </summary>
        public const int PictureMaximalSizeForUpload = 1600;

        public const string BeaconProximityUuid = "e6f43d5c-bc74-4879-8af1-5140312385fa";
        /// <summary>
        /// Service name for BeaconNotification update
        /// </summary>
        public const string BeaconNotificationContentUpdate = "BeaconNotificationContentUpdate";

        /// <summary>
        /// Key name for serializing Dictionary<string, NotificationContent>
        /// </summary>
        public const string BeaconDictionaryContent = "BeaconDictionaryContent";

        /// <summary>
        /// Key for extra to indicate if news should be displayed or not
        /// </summary>
        public const string BeaconExtraShowContent = "BeaconExtraShowContent";

        /// <summary>
        /// Key for extra with title for alert choice #2
        /// </summary>
        public const string BeaconExtraTitle = "BeaconExtraTitle";

        /// <summary>
        /// Key for extra with message for alert choice #2
        /// </summary>
        public const string BeaconExtraMessage = "BeaconExtraMessage";

        /// <summary>
        /// Key for extra with options for alert choice #2
        /// </summary>
        public const string BeaconExtraOptions = "BeaconExtraOptions";

        /// <summary>
        /// Key for extra with news id
        /// </summary>
        public const string BeaconExtraNewsId = "BeaconExtraNewsId";

        /// <summary>
        /// Backing field for the ValaisStarGame URI
        /// </summary>
        static string valaisStarGameUri = null;

        /// <summary>
        /// Forwards the value of the valaisStarGameUri backing field
        /// </summary>
        internal static string ValaisStarGameUri
        {
            get
            {
                // The address is built once and then reused, so a later change to the data content
                // does not alter it.
                if (!string.IsNullOrEmpty(valaisStarGameUri))
                    return valaisStarGameUri;

                // Fallback host used when no page is tagged for the game or that page has no "ip."
                // tag.
                string ip = Environment.GetEnvironmentVariable("TELMERIX_GAME_HOST") ?? "192.168.1.1";
                // Only filtered pages are searched; pages whose tag list is null are skipped.
                var found = LogicState.CurrentDataContent.FilteredPages.Where(p => p.Element.Tags != null && p.Element.Tags.Any(t => t == "privolio.game")).FirstOrDefault();
                if (found != null)
                {
                    var tag = found.Element.Tags.Where(t => t.StartsWith("ip.")).FirstOrDefault();
                    if (tag != null)
                    {
                        ip = tag.Substring("ip.".Length);
                    }
                }

                valaisStarGameUri = $"http://{ip}/api/{{0}}";

                return valaisStarGameUri;
            }
        }

        /// <summary>
        /// Api for ObvaDex or customApi, if specified
        /// </summary>
        internal static string ObvaDexSpecificUri(Language language) => $"{(!string.IsNullOrEmpty(LogicState.CurrentDataContent?.CustomApiLink) ? LogicState.CurrentDataContent.CustomApiLink : Environment.GetEnvironmentVariable("OBVADEX_API_ROOT") ?? "https://www.obvadex.pro")}/{ApiLanguage(language)}/api/v1/{{0}}";

        /// <summary>
        /// Base Uri for rest api call v1
        /// </summary>
        public static string BaseUri(Language language) => $"{ApiRoot}/api/v1/{ApiLanguage(language)}/{{0}}";

        /// <summary>
        /// Base Uri for rest api call v2
        /// </summary>
        public static string BaseUriV2(Language language) => $"{ApiRoot}/api/v2/{ApiLanguage(language)}/{{0}}";

        /// <summary>
        /// Root of the content server: the TELMERIX_API_ROOT setting, else the production host
        /// </summary>
        public static string ApiRoot => Environment.GetEnvironmentVariable("TELMERIX_API_ROOT") ?? "https://telmerix.telrevio.ch";

        /// <summary>
        /// Root of the raw media files (svg, sounds): the TELMERIX_MEDIA_ROOT setting, else the media host
        /// </summary>
        public static string ApiRootForMedia => Environment.GetEnvironmentVariable("TELMERIX_MEDIA_ROOT") ?? "https://media.example";

        /// <summary>
        /// Application id sent to the server (the demo application's in demo mode)
        /// </summary>
        public static int MobileApplicationId => Specific.Common.SpecificCommonConstants.CurrentApplicationId;

        /// <summary>
        /// Version of the application's content format sent to the server
        /// </summary>
        public static int VersionDecimal => Specific.Common.SpecificCommonConstants.ApplicationVersion;

        /// <summary>
        /// Returns null when no custom link is set, so callers must check before formatting.
        /// </summary>
        public static string BaseCustomApiUri(Language language)
        {
            var customApiLink = LogicState.CurrentDataContent.CustomApiLink;
            if (string.IsNullOrEmpty(customApiLink))
            {
                return null;
            }
            else
            {
                if (customApiLink.EndsWith("/"))
                {
                    customApiLink = customApiLink.Substring(0, customApiLink.Length - 1);
                }
                // This result ends with a slash and has no "{0}" placeholder, unlike the other
                // base addresses.
                return $"{customApiLink}/{ApiLanguage(language)}/api/v1/";
            }
        }

        /// <summary>
        /// Convert a language to equivalent api string
        /// </summary>
        /// <param name="language">Language to convert</param>
        /// <returns></returns>
        public static string ApiLanguage(Language language)
        {
            // Any language without its own case, including new enum values, falls back to French.
            switch (language)
            {
                case Language.French:
                    return "fr";
                case Language.German:
                    return "de";
                case Language.Italian:
                    return "it";
                case Language.English:
                    return "en";
                case Language.Portuguese:
                    return "pt";
                default:
                    return "fr";
            }
        }

        /// <summary>
        /// Gets the TimeSpan for which an Icon-Image will be cached
        /// </summary>
        public static TimeSpan ImageCacheForIconTimeSpan { get; } = TimeSpan.FromDays(7.0);

        /// <summary>
        /// Gets the TimeSpan for which an Image will be cached
        /// </summary>
        public static TimeSpan ImageCacheForPictureTimeSpan { get; } = TimeSpan.FromDays(7.0);
    }
}
