/*
 * List styling for rows and items: row height, colors, separator, thumbnail ratio and fit, and
 * font, color and line count for each of the three text lines, plus border and padding settings.
 * Numeric values default to 0, flags to false, and strings and nested paddings to null when their
 * keys are missing.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.DesignStyle
{
	public class DesignStyleList
	{
		/// <summary>
		/// Row height and thumbnail width ratio are doubles, unlike the line counts below, which
		/// are whole numbers.
		/// </summary>
		[JsonProperty("rh")]
		public double RowHeight { get; set; }
                
		[JsonProperty("bgc")]
		public string BackgroundColor { get; set; }

		[JsonProperty("sc")]
		public string SeparatorColor { get; set; }

		[JsonProperty("ibgc")]
		public string ItemBackgroundColor { get; set; }

		[JsonProperty("itwr")]
		public double ItemThumbnailWidthRatio { get; set; }

		/// <summary>
		/// Key "itacc" maps to a flag whose true value hides the accessory.
		/// </summary>
		[JsonProperty("itacc")]
		public bool IsAccessoryHidden { get; set; }

		[JsonProperty("itfit")]
		public bool ItemThumbnailFit { get; set; }

		[JsonProperty("ittc")]
		public string ItemTitleTextColor { get; set; }

		[JsonProperty("itf")]
		public string ItemTitleFont { get; set; }

		/// <summary>
		/// Title, subtitle and optional text each get their own font, color and line count, keyed
		/// with the "it", "is" and "io" prefixes.
		/// </summary>
		[JsonProperty("itlc")]
		public int ItemTitleLineCount { get; set; }

		[JsonProperty("istc")]
		public string ItemSubtitleTextColor { get; set; }

		[JsonProperty("isf")]
		public string ItemSubtitleFont { get; set; }

		[JsonProperty("islc")]
		public int ItemSubtitleLineCount { get; set; }

		[JsonProperty("iotc")]
		public string ItemOptionalTextColor { get; set; }

		[JsonProperty("iof")]
		public string ItemOptionalFont { get; set; }

		[JsonProperty("iolc")]
		public int ItemOptionalLineCount { get; set; }

		[JsonProperty("ihb")]
		public bool ItemHasBorder { get; set; }
                
		[JsonProperty("ibc")]
		public string ItemBorderColor { get; set; }

		/// <summary>
		/// Key "itp" holds the thumbnail padding here, while DesignStyleMenuList uses "itp" for
		/// text padding and "ithp" for thumbnail padding.
		/// </summary>
		[JsonProperty("itp")]
		public DesignStylePadding ItemThumbnailPadding { get; set; }

		[JsonProperty("ip")]
		public DesignStylePadding ItemPadding { get; set; }
	}
}
