/*
 * Map element that holds a map type code, display and zoom options, a content type code, a circle
 * overlay radius, augmented-reality limits, GPS tracking and landscape support.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.App
{
    public class ElementMap : ElementBase
    {
        #region Properties

        [JsonProperty("em_mt")]
        public int MapType { get; set; }

        [JsonProperty("em_msul")]
        public bool MapShowUserLocation { get; set; }

        [JsonProperty("em_msts")]
        public bool MapShowTypeSwitch { get; set; }

        /// <summary>
        /// The zoom level is a float, unlike the integer codes around it, so fractional levels pass
        /// through unchanged.
        /// </summary>
        [JsonProperty("em_mzl")]
        public float MapZoomLevel { get; set; }

        [JsonProperty("em_mze")]
        public bool MapZoomEnabled { get; set; }

        [JsonProperty("em_mct")]
        public int MapContentType { get; set; }

        [JsonProperty("em_cor")]
        public int CircleOverlayRadius { get; set; }

        /// <summary>
        /// c_are, c_armde and c_ardr are the same keys ElementList uses for its augmented-reality
        /// settings.
        /// </summary>
        [JsonProperty("c_are")]
        public bool AugmentedRealityEnabled { get; set; }

        [JsonProperty("c_armde")]
        public int AugmentedRealityMaxDisplayedElements { get; set; }

        [JsonProperty("c_ardr")]
        public int AugmentedRealityDisplayRange { get; set; }

        [JsonProperty("em_gpstrack")]
        public bool GpsPositionTracking { get; set; }

        [JsonProperty("elem_land")]
        public bool SupportLandscape { get; set; }

        #endregion
    }
}
