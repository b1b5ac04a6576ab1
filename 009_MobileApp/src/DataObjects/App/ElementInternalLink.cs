/*
 * Element subtype that points at another page by integer id and adds the text to display.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.App
{
    public class ElementInternalLink : ElementBase
    {
        [JsonProperty("c_lpid")]
        public int LinkedPageId { get; set; }

        [JsonProperty("c_dt")]
        public string DisplayText { get; set; }
    }
}
