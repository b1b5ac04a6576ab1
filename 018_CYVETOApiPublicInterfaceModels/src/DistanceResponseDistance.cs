/*
 * One distance in the reply: display text and a numeric value read as a long.
 */
namespace CYVETO.Api.PublicInterface.Models
{
    using Newtonsoft.Json;

    public class DistanceResponseDistance
    {
        [JsonProperty("text")]
        public string Text { get; set; }

        [JsonProperty("value")]
        public long Value { get; set; }
    }
}
