/*
 * Image display settings with a background color, a height, and three display-mode flags.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.DesignStyle
{
	public class DesignStyleImage
	{
		[JsonProperty("bgc")]
		public string BackgroundColor { get; set; }

		[JsonProperty("dh")]
		public double DisplayHeight { get; set; }

		/// <summary>
		/// The three mode flags each come from their own key and are each false when that key is
		/// missing.
		/// </summary>
		[JsonProperty("img_afil")]
		public bool DisplayAspectFill { get; set; }

		[JsonProperty("img_afit")]
		public bool DisplayAspectFit { get; set; }

		[JsonProperty("img_fil")]
		public bool DisplayFill { get; set; }
	}
}
