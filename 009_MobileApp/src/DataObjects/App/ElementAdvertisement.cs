/*
 * Element subtype that adds an advertisement display time and whether the user may close it.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.App
{   
    public class ElementAdvertisement : ElementBase
    {
        [JsonProperty("c_advtime")]
        public int DisplayTime { get; set; }

        [JsonProperty("c_advclose")]
        public bool CanUserClose { get; set; }
    }
}
