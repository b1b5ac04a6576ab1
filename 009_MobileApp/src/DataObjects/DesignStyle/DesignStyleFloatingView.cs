/*
 * Floating view styling with colors for the background, the title, subtitle and optional text, and
 * the border, plus a thumbnail width ratio and two paddings.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.DesignStyle
{
	public class DesignStyleFloatingView
    {
		[JsonProperty ("bgc")]
		public string BackgroundColor { get; set; }

		/// <summary>
		/// Stored as a double; a missing key gives 0.
		/// </summary>
		[JsonProperty ("twr")]
		public double ThumbnailWidthRatio { get; set; }

		[JsonProperty ("ttc")]
		public string TitleTextColor { get; set; }

		[JsonProperty ("stc")]
		public string SubtitleTextColor { get; set; }

		[JsonProperty ("otc")]
		public string OptionalTextColor { get; set; }

		/// <summary>
		/// HasBorder and BorderColor are read independently, so a color may be present while the
		/// flag is false.
		/// </summary>
		[JsonProperty ("hb")]
		public bool HasBorder { get; set; }

		[JsonProperty ("bc")]
		public string BorderColor { get; set; }

		/// <summary>
		/// Two separate paddings: key "tp" for the thumbnail and key "p" for the view itself.
		/// </summary>
		[JsonProperty ("tp")]
		public DesignStylePadding ThumbnailPadding { get; set; }

		[JsonProperty ("p")]
		public DesignStylePadding Padding { get; set; }
	}
}
