/*
 * Map marker element that adds an address, a pin icon, a pin content image and thumbnail, a linked
 * page id and notification text; the c_a, c_pi and c_lpid keys are shared with other element
 * types.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.App
{
    public class ElementMapMark : ElementBase
    {
        #region Properties

        [JsonProperty("c_a")]
        public string Address { get; set; }

        [JsonProperty("c_pi")]
        public string PinIcon { get; set; }

        [JsonProperty("emm_pci")]
        public string PinContentImage { get; set; }

        [JsonProperty("emm_pct")]
        public string PinContentThumbnail { get; set; }

        [JsonProperty("c_lpid")]
        public int LinkedPageId { get; set; }

        [JsonProperty("emm_nott")]
        public string NotificationText { get; set; }
        #endregion
    }
}
