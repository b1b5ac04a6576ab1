/*
 * Carries the style of an image gallery, a preview area plus a thumbnails pane. It derives the
 * pixel heights of both from values that are either fractions or absolute sizes.
 */
using System;
using MobileApp.DataObjects.Enums;
using Newtonsoft.Json;
using MobileApp.Ui.Helper;
using Xamarin.Forms;

namespace MobileApp.Common.ApiContainer
{
    public class DesignStyleImageGallery
    {
        [JsonProperty("dh")]
        public double DisplayHeight { get; set; }

        /// <summary>
        /// Unlike DesignStyleImage there is no zero case, so 0 gives 0. A value up to 1 is a
        /// fraction of UiHelper.DeviceHeightFull, so 0.5 on 800 gives 400.
        /// </summary>
        [JsonIgnore]
        public int DisplayHeightPlatform
        {
            get
            {
                if (DisplayHeight <= 1)
                {
                    return (int) Math.Floor(UiHelper.DeviceHeightFull * DisplayHeight);
                }

                return (int) Math.Floor(DisplayHeight);
            }
        }

        [JsonProperty("tpp")]
        public ImageGallerySelectorPosition ThumbnailsPanePosition { get; set; }

        [JsonProperty("pbgc")]
        public string PreviewBackgroundColor { get; set; }

        [JsonProperty("tpbgc")]
        public string ThumbnailsPaneBackgroundColor { get; set; }

        [JsonProperty("tph")]
        public double ThumbnailsPaneHeight { get; set; }

        /// <summary>
        /// A fraction here is taken of DisplayHeightPlatform, not of the device: with the gallery
        /// at 400, 0.25 gives 100. The default of 100 is above 1 and stays 100.
        /// </summary>
        [JsonIgnore]
        public int ThumbnailsPaneHeightPlatform
        {
            get
            {
                if (ThumbnailsPaneHeight <= 1)
                {
                    return (int) Math.Floor(DisplayHeightPlatform * ThumbnailsPaneHeight);
                }

                return (int) Math.Floor(ThumbnailsPaneHeight);
            }
        }

        [JsonProperty("thb")]
        public bool ThumbnailHasBorder { get; set; }

        [JsonProperty("tbc")]
        public string ThumbnailBorderColor { get; set; }

        [JsonProperty("tb")]
        public DesignStylePadding ThumbnailBorder { get; set; }

        /// <summary>
        /// Zero when "tb" is absent; the default page style does not set it.
        /// </summary>
        [JsonIgnore]
        public Thickness ThumbnailBorderPlatform => ThumbnailBorder == null ? new Thickness(0) : new Thickness(ThumbnailBorder.Left, ThumbnailBorder.Top, ThumbnailBorder.Right, ThumbnailBorder.Bottom);
    }
}
