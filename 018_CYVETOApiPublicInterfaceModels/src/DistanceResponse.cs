/*
 * Maps a distance-matrix style JSON reply. It holds the origin and destination address lists, rows
 * of elements and an overall status, with snake_case keys bound through JsonProperty.
 */
namespace CYVETO.Api.PublicInterface.Models
{
    using Newtonsoft.Json;

    public class DistanceResponse
    {
        [JsonProperty("destination_addresses")]
        public string[] DestinationAddresses { get; set; }

        [JsonProperty("origin_addresses")]
        public string[] OriginAddresses { get; set; }

        [JsonProperty("rows")]
        public DistanceResponseRow[] Rows { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }
    }
}
