/*
 * Text style holding the font, colors and size as strings, plus an alignment enum.
 */
using Newtonsoft.Json;

using MobileApp.DataObjects.Enums;

namespace MobileApp.DataObjects.DesignStyle
{
    public class DesignStyleText
    {
        #region Properties

        [JsonProperty("f")]
        public string Font { get; set; }
        
        [JsonProperty("tc")]
        public string TextColor { get; set; }

        [JsonProperty("bgc")]
        public string BackgroundColor { get; set; }

        [JsonProperty("ts")]
        public string TextSize { get; set; }

        /// <summary>
        /// Without a string enum converter, Newtonsoft reads and writes this enum as its underlying
        /// number.
        /// </summary>
        [JsonProperty("ta")]
        public DesignStyleTextAlignment TextAlignment { get; set; }

        #endregion
    }
}
