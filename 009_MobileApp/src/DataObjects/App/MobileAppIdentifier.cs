/*
 * Describes an app by id, name, version, default web page and picture, each mapped to a compact
 * JSON key; the picture uses the key pref.
 */
namespace MobileApp.DataObjects.App
{
    using Newtonsoft.Json;

    public class MobileAppIdentifier
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("n")]
        public string Name { get; set; }

        [JsonProperty("v")]
        public int Version { get; set; }

        [JsonProperty("dwp")]
        public string DefaultWebPage { get; set; }

        [JsonProperty("pref")]
        public string Picture { get; set; }
    }
}
