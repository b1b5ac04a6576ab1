/*
 * Carries a menu banner's visibility, height, background color, image path and two layout flags
 * from JSON, and turns the height into a platform value.
 */
using System;
using Newtonsoft.Json;
using MobileApp.Ui.Helper;

namespace MobileApp.Common.ApiContainer
{
    public class DesignStyleMenuBanner
    {
        [JsonProperty("iv")]
        public bool IsVisible { get; set; }

        [JsonProperty("h")]
        public double Height { get; set; }

        /// <summary>
        /// Exactly 1 still counts as a fraction and yields the full UiHelper.DeviceHeightFull; 1.9
        /// is above 1 and floors to 1.
        /// </summary>
        [JsonIgnore]
        public int HeightPlatform
        {
            get
            {
                if (Height <= 1)
                {
                    return (int) Math.Floor(UiHelper.DeviceHeightFull * Height);
                }

                return (int) Math.Floor(Height);
            }
        }
        [JsonProperty("bgc")]
        public string BackgroundColor { get; set; }
        
        [JsonProperty("bp")]
        public string BannerPath { get; set; }

        [JsonProperty("fw")]
        public bool IsFullWidth { get; set; }
        
        [JsonProperty("fz")]
        public bool FillZone { get; set; }
    }
}
