using Newtonsoft.Json;

using MobileApp.DataObjects.Enums;

namespace MobileApp.DataObjects.DesignStyle
{
    public class DesignStyleTile
    {
        #region Public Properties

        /// <summary>
        /// Every key in this class carries the "til_" prefix. New keys should keep the prefix so
        /// they stay apart from other style keys.
        /// </summary>
        [JsonProperty("til_fill")]
        public bool FillHeight { get; set; }

        [JsonProperty("til_pos")]
        public DesignStyleVerticalAlignment VerticalPosition { get; set; }

        /// <summary>
        /// The attribute adjust the item (element) width to the element page width,
        /// by allowing a maximum number of elements at the same time on the width of the element page.
        /// This is done by dividing the element page's width by the ratio.
        /// In example, a value of 2 indicates that there should not be more than 2 elements displayed 
        /// on the element page's width. A value of 1 means that the item width is as large as the element page's width.
        /// </summary>
        [JsonProperty("til_dispr")]
        public double ItemDisplayRatio { get; set; }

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

        /// <summary>
        /// Radius as a whole number. Zero gives square corners.
        /// </summary>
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

        /// <summary>
        /// The column count is separate from ItemDisplayRatio. Both are sent, and nothing here
        /// checks that they agree.
        /// </summary>
        [JsonProperty("til_cc")]
        public int ColumnCount { get; set; }

        [JsonProperty("til_ibs")]
        public int ItemBorderSize { get; set; }

        [JsonProperty("til_ibc")]
        public string ItemBorderColor { get; set; }

        /// <summary>
        /// Border size and color are sent even when this flag is false, so the flag alone decides
        /// whether a border is drawn.
        /// </summary>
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
