/*
 * Element subtype that adds a linked page id, an image and the allowed barcode formats as a single
 * string; the c_lpid and ei_i keys are shared with other element types.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.App
{
    public class ElementBarcodeReader : ElementBase
    {
        [JsonProperty("c_lpid")]
        public int LinkedPageId { get; set; }

        [JsonProperty("ei_i")]
        public string Image { get; set; }

        [JsonProperty("elbcr_bpf")]
        public string BarcodePossibleFormats { get; set; }
    }
}
