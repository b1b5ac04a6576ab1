/*
 * Carries a menu grid's column count, spacing and item border and padding settings from JSON;
 * missing numeric keys leave zero.
 */
using Newtonsoft.Json;

namespace MobileApp.Common.ApiContainer
{
    public class DesignStyleMenuGrid
    {
        [JsonProperty("cc")]
        public int ColumnCount { get; set; }

        [JsonProperty("ibs")]
        public int ItemBorderSize { get; set; }

        [JsonProperty("ibc")]
        public string ItemBorderColor { get; set; }

        [JsonProperty("ibid")]
        public bool ItemBorderIsDisplayed { get; set; }

        /// <summary>
        /// Kept as a DesignStylePadding with no Thickness property here, unlike the list styles.
        /// </summary>
        [JsonProperty("ip")]
        public DesignStylePadding ItemPadding { get; set; }

        [JsonProperty("rs")]
        public double RowSpacing { get; set; }

        [JsonProperty("cs")]
        public double ColumnSpacing { get; set; }
    }
}
