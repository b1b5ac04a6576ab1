/*
 * Element subtype that adds a URL string and its display text.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.App
{
    public class ElementLink : ElementBase
    {
        [JsonProperty("c_u")]
        public string Url { get; set; }

        [JsonProperty("c_dt")]
        public string DisplayText { get; set; }
    }
}
