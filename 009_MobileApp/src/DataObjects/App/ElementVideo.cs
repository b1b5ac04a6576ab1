/*
 * Video element that adds one URL string under its own ev_u key.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.App
{
    public class ElementVideo : ElementBase
    {
        [JsonProperty("ev_u")]
        public string Url { get; set; }
    }
}
