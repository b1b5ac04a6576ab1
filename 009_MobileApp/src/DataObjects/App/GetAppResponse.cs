/*
 * Response that describes a whole app: identity and hash, design style, service codes,
 * notification and beacon settings, sharing, navigation, pages, languages, notification categories
 * and roles. Its JSON keys belong to this class only; st and ds mean different fields on
 * ElementBase.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

using MobileApp.DataObjects.DesignStyle;

namespace MobileApp.DataObjects.App
{
    public class GetAppResponse : ResponseBase
    {
        #region ctor
        /// <summary>
        /// Starts Pages, LinkablePages, Languages and NotificationCategories empty so missing keys
        /// give empty collections. Message, Roles and DesignStyle are not set here and stay null
        /// when their keys are absent.
        /// </summary>
        public GetAppResponse()
        {
            Pages = new List<Page>();
            LinkablePages = new List<Page>();
            Languages = new List<string>();
            NotificationCategories = new List<NotificationCategory>();
        }
        #endregion

        #region Properties
        
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("hash")]
        public string Hash { get; set; }
        
        [JsonProperty("n")]
        public string Name { get; set; }

        /// <summary>
        /// The type is written as DesignStyle.DesignStyle because, inside this namespace, the bare
        /// name resolves to the MobileApp.DataObjects.DesignStyle namespace rather than to the
        /// class.
        /// </summary>
        [JsonProperty("ds")]
        public DesignStyle.DesignStyle DesignStyle { get; set; }

        [JsonProperty("itid")]
        public int ITheatreApplicationId { get; set; }

        [JsonProperty("cal")]
        public string CustomApiLink { get; set; }

        [JsonProperty("gac")]
        public string GoogleAnalyticsCode { get; set; }

        [JsonProperty("anc")]
        public string AndroidNotificationsCode { get; set; }

        [JsonProperty("xic")]
        public string XamarinInsightsCode { get; set; }

        [JsonProperty("pckn")]
        public string PackageName { get; set; }

        [JsonProperty("appleid")]
        public string AppleIdentifier { get; set; }

        [JsonProperty("pna")]
        public bool PushNotificationsActivated { get; set; }

        [JsonProperty("nbee")]
        public bool NotificationByEmailEnabled { get; set; }

        [JsonProperty("nbse")]
        public bool NotificationBySmsEnabled { get; set; }

        [JsonProperty("ao")]
        public bool AlwaysOnline { get; set; }

        [JsonProperty("omm")]
        public bool OfflineMixMode { get; set; }

        [JsonProperty("raf")]
        public int RatingAlertFrequency { get; set; }

        [JsonProperty("csflv")]
        public bool CheckStoreForLatestVersion { get; set; }

        [JsonProperty("sl")]
        public string ShareLink { get; set; }

        [JsonProperty("st")]
        public string ShareText { get; set; }

        /// <summary>
        /// The navigation type is an integer code, and this class does not define its values.
        /// </summary>
        [JsonProperty("nt")]
        public int NavigationType { get; set; }

        [JsonProperty("cn")]
        public string CssName { get; set; }

        /// <summary>
        /// The beacon settings are plain integers with no units or ranges set here, and any missing
        /// key reads as 0.
        /// </summary>
        [JsonProperty("bf")]
        public int BeaconFeature { get; set; }

        [JsonProperty("bp")]
        public int BeaconProximity { get; set; }

        [JsonProperty("bpd")]
        public int BeaconProximityDistance { get; set; }

        /// <summary>
        /// A separate distance value kept for iOS alongside BeaconProximityDistance.
        /// </summary>
        [JsonProperty("bpdi")]
        public int BeaconProximityDistanceIos { get; set; }

        [JsonProperty("cborl")]
        public bool CleanBeaconsOnRegionLeft { get; set; }
         
        [JsonProperty("nrt")]
        public int NewRegionTimeout { get; set; }

        [JsonProperty("nbt")]
        public int NewBeaconTimeout { get; set; }

        [JsonProperty("bten")]
        public string BeaconRegionEntryNotification { get; set; }
         
        [JsonProperty("brln")]
        public string BeaconRegionLeftNotification { get; set; }

        [JsonProperty("brem")]
        public string BeaconRegionEntryMessage { get; set; }

        [JsonProperty("brlm")]
        public string BeaconRegionLeftMessage { get; set; }

        [JsonProperty("fe")]
        public bool FavoriteEnabled { get; set; }

        [JsonProperty("ps")]
        public List<Page> Pages { get; set; }

        /// <summary>
        /// A second page list kept separate from Pages; this class does not link the two lists.
        /// </summary>
        [JsonProperty("lps")]
        public List<Page> LinkablePages { get; set; }

        [JsonProperty("ms")]
        public Message Message { get; set; }

        [JsonProperty("ls")]
        public List<string> Languages { get; set; }

        [JsonProperty("ncs")]
        public List<NotificationCategory> NotificationCategories { get; set; }

        [JsonProperty("ek")]
        public string EncryptionKey { get; set; }

        /// <summary>
        /// Unlike the request's string array, roles arrive here as a list under the key roles and
        /// are not created by the constructor.
        /// </summary>
        [JsonProperty("roles")]
        public List<string> Roles { get; set; }
        #endregion
    }
}
