/*
 * Element subtype that adds one audio string, read from the key ea_a.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.App
{
    public class ElementAudio : ElementBase
    {
        [JsonProperty("ea_a")]
        public string Audio { get; set; }
    }
}
