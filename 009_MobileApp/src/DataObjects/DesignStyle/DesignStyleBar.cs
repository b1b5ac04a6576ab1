/*
 * Bar styling, used both at the root of the design and inside each page style, covering text,
 * background and status bar colors, title casing and a title icon.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.DesignStyle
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
        /// Both flags default to false when their keys are missing from the JSON.
        /// </summary>
        [JsonProperty("titup")]
        public bool TitleUppercase { get; set; }
        [JsonProperty("dsbhico")]
        public bool HideDefaultBarTitleIcon { get; set; }
        [JsonProperty("dsbicoimg")]
        public string BarTitleIconImage { get; set; }
        /// <summary>
        /// Int link target for the title icon; a missing key gives 0.
        /// </summary>
        [JsonProperty("dsbicolk")]
        public int BarTitleIconLinkedPage { get; set; }
    }
}
