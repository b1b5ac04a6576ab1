/*
 * Page background with a color string and an image flag that is false when "ie" is missing.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.DesignStyle
{
    public class DesignStyleBackground
    {
        [JsonProperty("bgc")]
        public string BackgroundColor { get; set; }
        [JsonProperty("ie")]
        public bool ImageEnabled { get; set; }
    }
}
