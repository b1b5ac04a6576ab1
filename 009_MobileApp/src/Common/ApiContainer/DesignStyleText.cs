/*
 * Carries a text block's font, colors, size name and alignment from JSON, with a method that picks
 * which background color to paint.
 */
using MobileApp.DataObjects.Enums;
using Newtonsoft.Json;

namespace MobileApp.Common.ApiContainer
{
    public class DesignStyleText
    {
        [JsonProperty("f")]
        public string Font { get; set; }
        
        [JsonProperty("tc")]
        public string TextColor { get; set; }
        
        /// <summary>
        /// An alpha under 0.1 hands back globalBackgroundColor, so "#00000000" yields the caller's
        /// color. A null or empty value parses to opaque black and is returned as is.
        /// </summary>
        public string TextBackgroundColorReal(string globalBackgroundColor)
        {
            if (DesignStyleHelper.ConvertFromHex(BackgroundColor).A < 0.1)
            {
                return globalBackgroundColor;
            }

            return BackgroundColor;
        }
        
        [JsonProperty("bgc")]
        public string BackgroundColor { get; set; }
        
        [JsonProperty("ts")]
        public string TextSize { get; set; }
        
        [JsonProperty("ta")]
        public DesignStyleTextAlignment TextAlignment { get; set; }
    }
}
