/*
 * Carries menu colors from JSON: the menu background, the backgrounds of normal, selected and
 * disabled items and of their icons, title and subtitle text settings, and paths of four icons.
 * All of them are strings bound to short keys.
 */
using Newtonsoft.Json;

namespace MobileApp.Common.ApiContainer
{
    public class DesignStyleMenuCommon
    {
        [JsonProperty("bgc")]
        public string BackgroundColor { get; set; }

        [JsonProperty("ibgc")]
        public string ItemBackgroundColor { get; set; }

        [JsonProperty("iibgc")]
        public string ItemIconBackgroundColor { get; set; }

        [JsonProperty("isbgc")]
        public string ItemSelectedBackgroundColor { get; set; }

        [JsonProperty("iisbgc")]
        public string ItemIconSelectedBackgroundColor { get; set; }

        [JsonProperty("idbgc")]
        public string ItemDisabledBackgroundColor { get; set; }

        [JsonProperty("iidbgc")]
        public string ItemIconDisabledBackgroundColor { get; set; }

        [JsonProperty("itf")]
        public string ItemTitleFont { get; set; }

        [JsonProperty("ittc")]
        public string ItemTitleTextColor { get; set; }

        /// <summary>
        /// A size name given as a string, in the form that DesignStyleHelper.TextSizeNamed matches.
        /// </summary>
        [JsonProperty("itts")]
        public string ItemTitleTextSize { get; set; }

        [JsonProperty("istc")]
        public string ItemSubtitleTextColor { get; set; }

        /// <summary>
        /// Kept as raw path strings; nothing in this class resolves them.
        /// </summary>
        [JsonProperty("pip")]
        public string ParametersIconPath { get; set; }
        
        [JsonProperty("aip")]
        public string AccountIconPath { get; set; }
        
        [JsonProperty("fip")]
        public string FavoritesIconPath { get; set; }
        
        [JsonProperty("cnip")]
        public string NotificationIconPath { get; set; }
    }
}
