/*
 * News element that adds HTML content and an icon, both stored as strings.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.App
{
    public class ElementNews : ElementBase
    {
        [JsonProperty("en_hc")]
        public string HtmlContent { get; set; }

        [JsonProperty("en_ico")]
        public string NewsIcon { get; set; }
    }
}
