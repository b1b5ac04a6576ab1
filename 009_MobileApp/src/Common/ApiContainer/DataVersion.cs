/*
 * Model with a version hash, read from JSON key "Hash", extending CallBase.
 */
using Newtonsoft.Json;

namespace MobileApp.Common.ApiContainer
{
    public class DataVersion : CallBase
    {
        [JsonProperty("Hash")]
        public string Hash { get; set; }
    }
}
