/*
 * Grid menu layout settings: column count, item border size, color and visibility, item padding,
 * and row and column spacing.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.DesignStyle
{
    public class DesignStyleMenuGrid
    {
        /// <summary>
        /// Whole number; a missing "cc" key leaves it at 0.
        /// </summary>
        [JsonProperty("cc")]
        public int ColumnCount { get; set; }

        /// <summary>
        /// Border size is an int, while the spacings below are doubles.
        /// </summary>
        [JsonProperty("ibs")]
        public int ItemBorderSize { get; set; }

        [JsonProperty("ibc")]
        public string ItemBorderColor { get; set; }

        [JsonProperty("ibid")]
        public bool ItemBorderIsDisplayed { get; set; }

        [JsonProperty("ip")]
        public DesignStylePadding ItemPadding { get; set; }

        [JsonProperty("rs")]
        public double RowSpacing { get; set; }

        [JsonProperty("cs")]
        public double ColumnSpacing { get; set; }
    }
}
