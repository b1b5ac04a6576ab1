/*
 * News page styling for a banner (path, height, color and two layout flags), an image mask and a
 * template type.
 */
using Newtonsoft.Json;
using MobileApp.DataObjects.Enums;

namespace MobileApp.DataObjects.DesignStyle
{
	public class DesignStyleNews
	{
		/// <summary>
		/// Every key here has the "news_" prefix, unlike the other style classes.
		/// </summary>
		[JsonProperty("news_bp")]
		public string BannerPath { get; set; }

		[JsonProperty("news_bh")]
		public double BannerHeight { get; set; }

		[JsonProperty("news_bbgc")]
		public string BannerBackgroundColor { get; set; }

		[JsonProperty("news_bfw")]
		public bool BannerIsFullWidth { get; set; }

		[JsonProperty("news_bfz")]
		public bool BannerFillZone { get; set; }

		[JsonProperty("news_im")]
		public string ImageMask { get; set; }

		/// <summary>
		/// Template typed as the DesignStyleNewTemplateType enum.
		/// </summary>
		[JsonProperty("news_nt")]
		public DesignStyleNewTemplateType NewTemplate { get; set; }
	}
}
