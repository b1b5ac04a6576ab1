/*
 * Supplier lookup response whose JSON keys contain spaces, mapped with JsonProperty. The two
 * billed-by fields have no attribute, so they bind by their own property names.
 */
using Newtonsoft.Json;

namespace CYVETO.Api.PublicInterface.Models
{
    public class WaterUkSupplierResponse
    {
        [JsonProperty("result")]
        public string Result { get; set; }

        [JsonProperty("water service is provided by")]
        public string WaterServiceProvider { get; set; }

        [JsonProperty("sewerage service is provided by")]
        public string SewageServiceProvider { get; set; }

        public string WaterServiceBilledBy { get; set; }

        public string SewageServiceBilledBy { get; set; }
    }
}
