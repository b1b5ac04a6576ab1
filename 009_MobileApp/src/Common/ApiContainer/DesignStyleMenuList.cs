/*
 * Carries a menu list's opening flag, row height, separator color and three paddings from JSON. It
 * converts the height to a platform value and each padding to a Xamarin.Forms Thickness.
 */
using System;
using Newtonsoft.Json;
using MobileApp.Ui.Helper;
using Xamarin.Forms;

namespace MobileApp.Common.ApiContainer
{
    public class DesignStyleMenuList
    {
        [JsonProperty("dnobs")]
        public bool DoNotOpenByStart { get; set; }
        
        [JsonProperty("h")]
        public double RowHeight { get; set; }

        /// <summary>
        /// A value up to 1 is a fraction of UiHelper.DeviceHeightFull, so 0.1 on 800 gives 80;
        /// larger values are floored.
        /// </summary>
        [JsonIgnore]
        public int RowHeightPlatform
        {
            get
            {
                if (RowHeight <= 1)
                {
                    return (int) Math.Floor(UiHelper.DeviceHeightFull * RowHeight);
                }

                return (int) Math.Floor(RowHeight);
            }
        }

        [JsonProperty("sc")]
        public string SeparatorColor { get; set; }
        
        [JsonProperty("ip")]
        public DesignStylePadding ItemPadding { get; set; }

        /// <summary>
        /// This and the two Thickness properties below build a new Thickness on each read, and each
        /// needs its padding to be set.
        /// </summary>
        public Thickness ItemPaddingPlatform => new Thickness(ItemPadding.Left, ItemPadding.Top, ItemPadding.Right, ItemPadding.Bottom);
        
        [JsonProperty("ithp")]
        public DesignStylePadding ItemThumbnailPadding { get; set; }

        public Thickness ItemThumbnailPaddingPlatform => new Thickness(ItemThumbnailPadding.Left, ItemThumbnailPadding.Top, ItemThumbnailPadding.Right, ItemThumbnailPadding.Bottom);
        
        [JsonProperty("itp")]
        public DesignStylePadding ItemTextPadding { get; set; }

        public Thickness ItemTextPaddingPlatform => new Thickness(ItemTextPadding.Left, ItemTextPadding.Top, ItemTextPadding.Right, ItemTextPadding.Bottom);
    }
}
