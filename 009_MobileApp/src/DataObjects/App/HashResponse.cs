/*
 * Response that adds a single Hash string, read from the JSON key hash.
 */
namespace MobileApp.DataObjects.App
{
    using Newtonsoft.Json;

    public class HashResponse : ResponseBase
    {
        [JsonProperty("hash")]
        public string Hash { get; set; }
    }
}
