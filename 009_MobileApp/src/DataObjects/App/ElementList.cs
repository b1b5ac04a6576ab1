/*
 * List element that adds display flags, a pin icon and augmented-reality settings.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.App
{
    public class ElementList : ElementBase
    {
        [JsonProperty("el_wt")]
        public bool WideThumbnails { get; set; }

        [JsonProperty("el_aice")]
        public bool AddInCalendarEnabled { get; set; }

        [JsonProperty("el_oie")]
        public bool OptionalInfoEnabled { get; set; }

        [JsonProperty("c_pi")]
        public string PinIcon { get; set; }

        /// <summary>
        /// These three augmented-reality keys match ElementMap's, so both types read the same
        /// payload fields.
        /// </summary>
        [JsonProperty("c_are")]
        public bool AugmentedRealityEnabled { get; set; }

        [JsonProperty("c_armde")]
        public int AugmentedRealityMaxDisplayedElements { get; set; }

        [JsonProperty("c_ardr")]
        public int AugmentedRealityDisplayRange { get; set; }
    }
}
