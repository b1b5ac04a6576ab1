/*
 * Menu banner settings: visibility, height, background color, image path and two layout flags.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.DesignStyle
{
    public class DesignStyleMenuBanner
	{
		[JsonProperty("iv")]
		public bool IsVisible { get; set; }

		[JsonProperty("h")]
		public double Height { get; set; }

		[JsonProperty("bgc")]
		public string BackgroundColor { get; set; }

		[JsonProperty("bp")]
		public string BannerPath { get; set; }

		/// <summary>
		/// Key "fw" means full width here but floating view in DesignStylePage, because keys only
		/// need to be unique within one object.
		/// </summary>
		[JsonProperty("fw")]
		public bool IsFullWidth { get; set; }

		[JsonProperty("fz")]
		public bool FillZone { get; set; }
	}
}
