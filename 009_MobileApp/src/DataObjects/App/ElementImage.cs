/*
 * Element subtype that adds an image, its legend and a single-image-viewer flag; the ei_i and
 * c_sive keys also appear on other element types.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.App
{
    public class ElementImage : ElementBase
    {
        #region Properties

        [JsonProperty("ei_i")]
        public string Image { get; set; }

        [JsonProperty("ei_l")]
        public string Legend { get; set; }

        [JsonProperty("c_sive")]
        public bool SingleImageViewerEnabled { get; set; }

        #endregion
    }
}
