/*
 * Carries the style of a page's top bar as deserialized by Newtonsoft.Json, with each property
 * bound to a short JSON key; colors and fonts stay as raw strings.
 */
using Newtonsoft.Json;

namespace MobileApp.Common.ApiContainer
{
    public class DesignStyleBar
    {
        [JsonProperty("tc")]
        public string TextColor { get; set; }

        [JsonProperty("bgc")]
        public string BackgroundColor { get; set; }

        [JsonProperty("sbc")]
        public string StatusBarColor { get; set; }
        
        [JsonProperty("sbf")]
        public string StatusBarFont { get; set; }

        /// <summary>
        /// A key missing from the JSON leaves these flags false and the linked page zero.
        /// </summary>
        [JsonProperty("titup")]
        public bool TitleUppercase { get; set; }

        [JsonProperty("dsbhico")]
        public bool HideDefaultBarTitleIcon { get; set; }

        [JsonProperty("dsbicoimg")]
        public string BarTitleIconImage { get; set; }

        [JsonProperty("dsbicolk")]
        public int BarTitleIconLinkedPage { get; set; }
    }
}
