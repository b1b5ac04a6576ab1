/*
 * One origin–destination cell of a distance reply, pairing its distance and duration with a status
 * string for that element.
 */
using Newtonsoft.Json;

namespace CYVETO.Api.PublicInterface.Models
{
    public class DistanceResponseElement
    {
        [JsonProperty("distance")]
        public DistanceResponseDistance Distance{ get; set; }

        [JsonProperty("duration")]
        public DistanceResponseDuration Duration { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }
    }
}
