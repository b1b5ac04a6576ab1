/*
 * Element subtype that adds one wide-thumbnail flag, which is false when es_wt is missing.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.App
{
    public class ElementSimple : ElementBase
    {
        [JsonProperty("es_wt")]
        public bool WideThumbnail { get; set; }
    }
}
