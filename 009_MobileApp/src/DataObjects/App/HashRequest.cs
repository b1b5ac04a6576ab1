/*
 * Request sent with Newtonsoft.Json using the short property names id, v, dt, t and r, adding
 * these fields to those of RequestBase.
 */
namespace MobileApp.DataObjects.App
{
    using Newtonsoft.Json;

    public class HashRequest : RequestBase
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("v")]
        public int Version { get; set; }

        [JsonProperty("dt")]
        public int DeviceType { get; set; }

        [JsonProperty("t")]
        public string Token { get; set; }

        [JsonProperty("r")]
        public string Roles { get; set; }
    }
}
