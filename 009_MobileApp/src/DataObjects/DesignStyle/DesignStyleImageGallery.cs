/*
 * Image gallery styling with a display height, the thumbnails pane position and height, preview
 * and pane colors, and thumbnail border settings.
 */
using Newtonsoft.Json;
using MobileApp.DataObjects.Enums;

namespace MobileApp.DataObjects.DesignStyle
{
	public class DesignStyleImageGallery
	{
		[JsonProperty("dh")]
		public double DisplayHeight { get; set; }

		/// <summary>
		/// Typed as the ImageGallerySelectorPosition enum rather than a raw number or string.
		/// </summary>
		[JsonProperty("tpp")]
		public ImageGallerySelectorPosition ThumbnailsPanePosition { get; set; }

		[JsonProperty("pbgc")]
		public string PreviewBackgroundColor { get; set; }

		[JsonProperty("tpbgc")]
		public string ThumbnailsPaneBackgroundColor { get; set; }

		/// <summary>
		/// Pane height and display height are doubles that default to 0 when their keys are
		/// missing.
		/// </summary>
		[JsonProperty("tph")]
		public double ThumbnailsPaneHeight { get; set; }

		[JsonProperty("thb")]
		public bool ThumbnailHasBorder { get; set; }

		[JsonProperty("tbc")]
		public string ThumbnailBorderColor { get; set; }

		/// <summary>
		/// Reuses the four-sided padding type, so border widths are set per side.
		/// </summary>
		[JsonProperty("tb")]
		public DesignStylePadding ThumbnailBorder { get; set; }
	}
}
