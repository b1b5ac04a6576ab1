/*
 * Four doubles bound to short JSON keys, where a missing key leaves zero. The Thickness
 * conversions in the other styles read them as left, top, right, bottom.
 */
using Newtonsoft.Json;

namespace MobileApp.Common.ApiContainer
{
    public class DesignStylePadding
    {
        [JsonProperty("l")]
        public double Left { get; set; }

        [JsonProperty("r")]
        public double Right { get; set; }

        [JsonProperty("t")] 
        public double Top { get; set; }

        [JsonProperty("b")]
        public double Bottom { get; set; }
    }
}
