/*
 * Map styling with a display height under key "h" and a route color.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.DesignStyle
{
    public class DesignStyleMap
	{
		[JsonProperty("h")]
		public double DisplayHeight { get; set; }

		[JsonProperty("rc")]
		public string RouteColor { get; set; }
	}
}
