/*
 * Element subtype that adds contact details, all as unchecked strings. The c_e and c_a keys are
 * shared with the form and map-mark types, while the other keys use the ect_ prefix.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.App
{
    public class ElementContact : ElementBase
    {
        [JsonProperty("c_e")]
        public string Email { get; set; }

        [JsonProperty("ect_t")]
        public string Tel { get; set; }

        [JsonProperty("c_a")]
        public string Address { get; set; }

        [JsonProperty("ect_c")]
        public string City { get; set; }

        [JsonProperty("ect_ct")]
        public string Country { get; set; }

        [JsonProperty("ect_w")]
        public string Website { get; set; }
    }
}
