/*
 * List menu settings covering whether the menu starts open, row height, separator color and three
 * separate paddings.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.DesignStyle
{
    public class DesignStyleMenuList
    {
		/// <summary>
		/// A false value, which is also the default when "dnobs" is missing, leaves opening at
		/// start enabled.
		/// </summary>
		[JsonProperty("dnobs")]
		public bool DoNotOpenByStart { get; set; }

        [JsonProperty("h")]
        public double RowHeight { get; set; }

        [JsonProperty("sc")]
        public string SeparatorColor { get; set; }

        /// <summary>
        /// The three paddings are for the item, the item thumbnail ("ithp") and the item text
        /// ("itp").
        /// </summary>
        [JsonProperty("ip")]
        public DesignStylePadding ItemPadding { get; set; }

        [JsonProperty("ithp")]
        public DesignStylePadding ItemThumbnailPadding { get; set; }

        [JsonProperty("itp")]
        public DesignStylePadding ItemTextPadding { get; set; }
    }
}
