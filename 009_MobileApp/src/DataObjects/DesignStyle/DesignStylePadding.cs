/*
 * Four-sided spacing used by several style classes for paddings and borders, with doubles that
 * default to 0.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.DesignStyle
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
