/*
 * Gallery element that adds only the single-image-viewer flag, under the same key ElementImage
 * uses.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.App
{
    public class ElementImageGallery : ElementBase
    {
        #region Properties

        [JsonProperty("c_sive")]
        public bool SingleImageViewerEnabled { get; set; }

        #endregion
    }
}
