/*
 * Carries the style of a list and its items from JSON, and derives from it the row height, the
 * item background actually used and padding Thickness values. The row height grows with the line
 * counts of the item's three text parts. The item background falls back to the list background
 * when it is nearly transparent.
 */
using System;
using Newtonsoft.Json;
using MobileApp.Ui.Helper;
using Xamarin.Forms;

namespace MobileApp.Common.ApiContainer
{
    public class DesignStyleList
    {
        [JsonProperty("rh")]
        public double RowHeight { get; set; }

        /// <summary>
        /// Fractions here use UiHelper.DeviceHeight, not the DeviceHeightFull used by the image,
        /// gallery and map styles.
        /// </summary>
        [JsonIgnore]
        public int RowHeightPlatform
        {
            get
            {
                var realHeight = 0;
                if (RowHeight <= 1)
                {
                    realHeight = (int) Math.Floor(UiHelper.DeviceHeight * RowHeight);
                }
                else
                {
                    realHeight = (int) Math.Floor(RowHeight);
                }

                // Worked: RowHeight 100 with 2 title, 1 subtitle and 0 optional lines and an extra
                // height of 4.6 gives 100 + floor(13.8) = 113. The sum is floored once, not per
                // line.
                realHeight += (int) Math.Floor((ItemTitleLineCount + ItemSubtitleLineCount + ItemOptionalLineCount) * UiHelper.TextAdditionalHeightForFontScale());
                
                return realHeight;
            }
        }

        [JsonProperty("bgc")]
        public string BackgroundColor { get; set; }

        [JsonProperty("sc")]
        public string SeparatorColor { get; set; }
        
        [JsonProperty("ibgc")]
        public string ItemBackgroundColor { get; set; }

        [JsonIgnore]
        public string ItemBackgroundColorReal
        {
            get
            {
                // Color.A runs from 0 to 1, so "#00FFFFFF" (alpha 0) yields BackgroundColor, while
                // "#1AFFFFFF" (alpha 26/255 ≈ 0.102) keeps the item color. A null or empty value
                // parses to opaque black and is itself returned.
                if (DesignStyleHelper.ConvertFromHex(ItemBackgroundColor).A < 0.1)
                {
                    return BackgroundColor;
                }

                return ItemBackgroundColor;
            }
        }

        [JsonProperty("itwr")]
        public double ItemThumbnailWidthRatio { get; set; }

        [JsonProperty("itfit")]
        public bool ItemThumbnailFit { get; set; }

        [JsonProperty("itacc")]
        public bool IsAccessoryHidden { get; set; }

        [JsonProperty("itf")]
        public string ItemTitleFont { get; set; }

        [JsonProperty("ittc")]
        public string ItemTitleTextColor { get; set; }

        /// <summary>
        /// These three line counts feed RowHeightPlatform.
        /// </summary>
        [JsonProperty("itlc")]
        public int ItemTitleLineCount { get; set; }

        [JsonProperty("isf")]
        public string ItemSubtitleFont { get; set; }

        [JsonProperty("istc")]
        public string ItemSubtitleTextColor { get; set; }

        [JsonProperty("islc")]
        public int ItemSubtitleLineCount { get; set; }

        [JsonProperty("iof")]
        public string ItemOptionalFont { get; set; }

        [JsonProperty("iotc")]
        public string ItemOptionalTextColor { get; set; }

        [JsonProperty("iolc")]
        public int ItemOptionalLineCount { get; set; }

        [JsonProperty("ihb")]
        public bool ItemHasBorder { get; set; }

        [JsonProperty("ibc")]
        public string ItemBorderColor { get; set; }

        [JsonProperty("itp")]
        public DesignStylePadding ItemThumbnailPadding { get; set; }

        /// <summary>
        /// Needs ItemThumbnailPadding to be set; DesignStylePage.Default sets both this and
        /// ItemPadding.
        /// </summary>
        public Thickness ItemThumbnailPaddingPlatform => new Thickness(ItemThumbnailPadding.Left, ItemThumbnailPadding.Top, ItemThumbnailPadding.Right, ItemThumbnailPadding.Bottom);

        [JsonProperty("ip")]
        public DesignStylePadding ItemPadding { get; set; }

        public Thickness ItemPaddingPlatform => new Thickness(ItemPadding.Left, ItemPadding.Top, ItemPadding.Right, ItemPadding.Bottom);
    }
}
