/*
 * Carries an image's background color, display height and three display-mode flags from JSON, and
 * turns the height into a platform value.
 */
using System;
using Newtonsoft.Json;
using MobileApp.Ui.Helper;

namespace MobileApp.Common.ApiContainer
{
    public class DesignStyleImage
    {
        [JsonProperty("bgc")]
        public string BackgroundColor { get; set; }

        [JsonProperty("dh")]
        public double DisplayHeight { get; set; }

        /// <summary>
        /// A height of 0 gives -1. A value up to 1 is a fraction of UiHelper.DeviceHeightFull, so
        /// 0.25 on 800 gives 200. A larger value is floored, so 250.7 gives 250.
        /// </summary>
        [JsonIgnore]
        public int DisplayHeightPlatform
        {
            get
            {
                if (DisplayHeight == 0)
                {
                    return -1;
                }
                if (DisplayHeight <= 1)
                {
                    return (int) Math.Floor(UiHelper.DeviceHeightFull * DisplayHeight);
                }

                return (int) Math.Floor(DisplayHeight);
            }
        }

        [JsonProperty("img_afil")]
        public bool DisplayAspectFill { get; set; }
        
        [JsonProperty("img_afit")]
        public bool DisplayAspectFit { get; set; }
                
        [JsonProperty("img_fil")]
        public bool DisplayFill { get; set; }
    }
}
