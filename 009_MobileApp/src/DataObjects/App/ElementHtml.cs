/*
 * Element subtype that adds HTML content, a header script, a landscape flag and a
 * no-picture-resize flag; the c_c key is the same content key ElementText uses.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.App
{
    public class ElementHtml : ElementBase
    {
        #region Properties

        [JsonProperty("c_c")]
        public string Content { get; set; }

        [JsonProperty("elem_land")]
        public bool SupportLandscape { get; set; }

        [JsonProperty("c_sih")]
        public string ScriptInHeader { get; set; }

        [JsonProperty("c_norop")]
        public bool NoResizeOfPictures { get; set; }
        #endregion
    }
}
