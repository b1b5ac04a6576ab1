/*
 * Holds the tile layout style read from JSON. Newtonsoft.Json maps each short key named in a
 * JsonProperty attribute onto its property, so a property can be renamed freely but changing a key
 * string stops existing data from filling it. A key missing from the JSON leaves the property at
 * its default: false, zero, null, or Top for the two alignment enums, whose zero member is Top.
 */
using WelvaVan.DataObjects.Enums;
using MobileApp.DataObjects.Enums;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace MobileApp.Common.ApiContainer
{
    public class DesignStyleTile
    {
        #region General

        [JsonProperty("til_fill")]
        public bool FillHeight { get; set; }

        [JsonProperty("til_pos")]
        public DesignStyleVerticalAlignment VerticalPosition { get; set; }

        [JsonProperty("til_dispr")]
        public double ItemDisplayRatio { get; set; }

        /// <summary>
        /// Colours, fonts, text sizes and picture paths are kept as raw strings; this class does no
        /// parsing or checking of them.
        /// </summary>
        [JsonProperty("til_bgc")]
        public string BackgroundColor { get; set; }

        [JsonProperty("til_ibgc")]
        public string ItemBackgroundColor { get; set; }

        [JsonProperty("til_iabgc")]
        public string ItemAlternateBackgroundColor { get; set; }

        [JsonProperty("til_itf")]
        public string ItemTitleFont { get; set; }

        [JsonProperty("til_ittc")]
        public string ItemTitleTextColor { get; set; }

        [JsonProperty("til_itts")]
        public string ItemTitleTextSize { get; set; }

        [JsonProperty("til_corr")]
        public int ItemRoundCornerRadius { get; set; }

        [JsonProperty("til_bgp")]
        public string BackgroundPicture { get; set; }

        [JsonProperty("til_biv")]
        public bool BannerIsVisible { get; set; }

        [JsonProperty("til_bh")]
        public double BannerHeight { get; set; }

        [JsonProperty("til_bbgc")]
        public string BannerBackgroundColor { get; set; }

        [JsonProperty("til_bp")]
        public string BannerPath { get; set; }

        [JsonProperty("til_bfw")]
        public bool BannerIsFullWidth { get; set; }

        [JsonProperty("til_bfz")]
        public bool BannerFillZone { get; set; }

        [JsonProperty("til_bpos")]
        public DesignStyleVerticalAlignment BannerPosition { get; set; }

        #endregion

        #region Grid specific

        /// <summary>
        /// Column count for the grid layout; it stays zero when the key is absent, so callers see
        /// zero rather than a missing value.
        /// </summary>
        [JsonProperty("til_cc")]
        public int ColumnCount { get; set; }
        #endregion

        #region Nested - old version retrocompatibility

        /// <summary>
        /// Border, padding and spacing values under the retrocompatibility region; they are read
        /// from the same JSON like the members above.
        /// </summary>
        [JsonProperty("til_ibs")]
        public int ItemBorderSize { get; set; }

        [JsonProperty("til_ibc")]
        public string ItemBorderColor { get; set; }

        [JsonProperty("til_ibid")]
        public bool ItemBorderIsDisplayed { get; set; }

        [JsonProperty("til_ip")]
        public DesignStylePadding ItemPadding { get; set; }

        [JsonProperty("til_rs")]
        public double RowSpacing { get; set; }

        [JsonProperty("til_cs")]
        public double ColumnSpacing { get; set; }

        #endregion
    }
}
