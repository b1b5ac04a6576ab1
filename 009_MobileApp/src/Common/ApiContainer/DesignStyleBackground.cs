/*
 * Background style: a color string from key "bgc" and an image-enabled flag from "ie".
 */
using Newtonsoft.Json;

namespace MobileApp.Common.ApiContainer
{
    public class DesignStyleBackground 
    {
        [JsonProperty("bgc")]
        public string BackgroundColor { get; set; }
        [JsonProperty("ie")]
        public bool ImageEnabled { get; set; }
    }
}
