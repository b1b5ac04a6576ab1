/*
 * One row of a distance reply, holding its array of elements.
 */
namespace CYVETO.Api.PublicInterface.Models
{
    using Newtonsoft.Json;

    public class DistanceResponseRow
    {
        [JsonProperty("elements")]
        public DistanceResponseElement[] Elements { get; set; }
    }
}
