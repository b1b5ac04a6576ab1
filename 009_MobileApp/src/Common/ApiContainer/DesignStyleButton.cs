/*
 * Carries a button's font, text color, text size name and background color as strings bound to
 * short JSON keys.
 */
using Newtonsoft.Json;

namespace MobileApp.Common.ApiContainer
{
    public class DesignStyleButton
    {
        [JsonProperty("f")]
        public string Font { get; set; }

        [JsonProperty("tc")]
        public string TextColor { get; set; }

        [JsonProperty("ts")]
        public string TextSize { get; set; }

        [JsonProperty("bgc")]
        public string BackgroundColor { get; set; }
    }
}
