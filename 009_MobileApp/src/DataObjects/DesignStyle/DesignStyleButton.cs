/*
 * Button styling whose font, color, size and background are all strings, so their format is left
 * to the code that reads them.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.DesignStyle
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
