/*
 * Holds a duration's display text and integer value, using lower-case property names with no
 * JsonProperty attributes.
 */
namespace CYVETO.Api.PublicInterface.Models
{
    public class DistanceResponseDuration
    {
        public string text { get; set; }

        public int value { get; set; }
    }
}
