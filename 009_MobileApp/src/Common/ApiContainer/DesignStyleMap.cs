/*
 * Carries a map's display height and route color string from JSON.
 */
using System;
using Newtonsoft.Json;
using MobileApp.Ui.Helper;

namespace MobileApp.Common.ApiContainer
{
    public class DesignStyleMap
    {
        [JsonProperty("h")]
        public double DisplayHeight { get; set; }

        /// <summary>
        /// A value up to 1 is a fraction of UiHelper.DeviceHeightFull, so the default 0.25 on 800
        /// gives 200; larger values are floored.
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
        
        [JsonProperty("rc")] 
        public string RouteColor { get; set; }
    }
}
