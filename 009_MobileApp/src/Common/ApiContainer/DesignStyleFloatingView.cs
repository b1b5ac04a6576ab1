/*
 * Carries the style of a floating view as deserialized JSON, and turns its two DesignStylePadding
 * values into Xamarin.Forms Thickness values on demand.
 */
using Newtonsoft.Json;
using Xamarin.Forms;

namespace MobileApp.Common.ApiContainer
{
    public class DesignStyleFloatingView
    {
        [JsonProperty("bgc")]
        public string BackgroundColor { get; set; }

        [JsonProperty("twr")]
        public double ThumbnailWidthRatio { get; set; }

        [JsonProperty("ttc")]
        public string TitleTextColor { get; set; }

        [JsonProperty("stc")]
        public string SubtitleTextColor { get; set; }

        [JsonProperty("otc")]
        public string OptionalTextColor { get; set; }

        [JsonProperty("hb")]
        public bool HasBorder { get; set; }

        [JsonProperty("bc")]
        public string BorderColor { get; set; }

        [JsonProperty("tp")]
        public DesignStylePadding ThumbnailPadding { get; set; }

        /// <summary>
        /// Builds a new Thickness on every read, reordering the sides to left, top, right, bottom;
        /// ThumbnailPadding has to be set before this is read.
        /// </summary>
        public Thickness ThumbnailPaddingPlatform => new Thickness(ThumbnailPadding.Left, ThumbnailPadding.Top, ThumbnailPadding.Right, ThumbnailPadding.Bottom);

        [JsonProperty("p")]
        public DesignStylePadding Padding { get; set; }

        /// <summary>
        /// Same conversion for the outer Padding, which also has to be set before it is read.
        /// </summary>
        public Thickness PaddingPlatform => new Thickness(Padding.Left, Padding.Top, Padding.Right, Padding.Bottom);
    }
}
