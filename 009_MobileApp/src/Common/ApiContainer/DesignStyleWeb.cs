/*
 * Carries a CSS string that is deserialized from the JSON key "css".
 */
using Newtonsoft.Json;

namespace MobileApp.Common.ApiContainer
{
    public class DesignStyleWeb
    {
        [JsonProperty("css")]
        public string Css { get; set; }
    }
}
