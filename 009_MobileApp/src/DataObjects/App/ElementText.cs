/*
 * Text element that adds content under c_c, the same key ElementHtml uses.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.App
{
    public class ElementText : ElementBase
    {
        [JsonProperty("c_c")]
        public string Content { get; set; }
    }
}
