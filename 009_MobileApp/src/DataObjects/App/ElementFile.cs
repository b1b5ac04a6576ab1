/*
 * Element subtype that adds a linked file and display text; the c_dt key is shared with both link
 * types.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.App
{
    public class ElementFile : ElementBase
    {
        [JsonProperty("ef_l")]
        public string LinkedFile { get; set; }

        [JsonProperty("c_dt")]
        public string DisplayText { get; set; }
    }
}
