/*
 * URL element that adds the address, a ScriptAfterload string and three toolbar and navigation
 * flags; c_u is the same key ElementLink uses for its URL.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.App
{
    public class ElementUrl : ElementBase
    {
        #region Properties

        [JsonProperty("c_u")]
        public string Url { get; set; }

        [JsonProperty("c_sal")]
        public string ScriptAfterload { get; set; }

        [JsonProperty("c_rtb")]
        public bool RefreshToolBar { get; set; }

        [JsonProperty("c_hebt")]
        public bool HideExternalBrowserToolBar { get; set; }

        [JsonProperty("c_hbfn")]
        public bool HideBackForwardNavigation { get; set; }

        #endregion
    }
}
