/*
 * Gathers the per-element styles of a page into one object deserialized from JSON, and supplies a
 * built-in default. Each member is a style class of its own. Only Padding is converted here, and
 * only Default fills in values.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using MobileApp.Specific.Ui;
using Xamarin.Forms;

namespace MobileApp.Common.ApiContainer
{
    public class DesignStylePage
    {
        [JsonProperty("nb")]
        public DesignStyleBar Bar { get; set; }
        
        [JsonProperty("bg")]
        public DesignStyleBackground Background { get; set; }
        
        [JsonProperty("i")]
        public DesignStyleImage Image { get; set; }
        
        [JsonProperty("ig")]
        public DesignStyleImageGallery ImageGallery { get; set; }
        
        [JsonProperty("b")]
        public DesignStyleButton Button { get; set; }
        
        [JsonProperty("l")]
        public DesignStyleList List { get; set; }
        
        [JsonProperty("n")]
        public DesignStyleNews News { get; set; }
        
        [JsonProperty("t")]
        public DesignStyleText Text { get; set; }
        
        [JsonProperty("w")]
        public DesignStyleWeb Web { get; set; }

        [JsonProperty("p")]
        public DesignStylePadding Padding { get; set; }
        
        /// <summary>
        /// A null Padding becomes the double 0, which Xamarin.Forms converts implicitly into a
        /// uniform zero Thickness.
        /// </summary>
        public Thickness PaddingPlatform
        {
            get
            {
                if (Padding == null)
                {
                    return 0;
                }
                return new Thickness(Padding.Left, Padding.Top, Padding.Right, Padding.Bottom);
            }
        }
        
        [JsonProperty("m")]
        public DesignStyleMap Map { get; set; }
        
        [JsonProperty("fw")]
        public DesignStyleFloatingView FloatingView { get; set; }
        
        [JsonProperty("til")] public DesignStyleTile Tile { get; set; }

        /// <summary>
        /// Builds a new object graph on every read, so changes to one result never reach another.
        /// FloatingView, Web and Tile are left null.
        /// </summary>
        public static DesignStylePage Default
        {
            get
            {
                // Worked cases: Text.BackgroundColor "#00000000" has alpha 0, so
                // TextBackgroundColorReal returns the global color. TextSize "Default" matches no
                // case in TextSizeNamed and falls to NamedSize.Default. Map 0.25 and Image 0.33
                // are fractions of the device height, while ImageGallery.ThumbnailsPaneHeight 100
                // and List.RowHeight 100 are absolute. Both List paddings are set, so their
                // Thickness properties can be read. News is empty, so its ImageMaskSource gives
                // null.
                return new DesignStylePage
                {
                    Bar = new DesignStyleBar
                    {
                        StatusBarColor = SpecificUiConstants.DefaultStatusbarColor,
                        BackgroundColor = "#FFFFFF",
                        TextColor = "#000000"
                    },
                    Text = new DesignStyleText
                    {
                        TextColor = "#000000",
                        BackgroundColor = "#00000000",
                        TextSize = "Default"
                    },
                    News = new DesignStyleNews
                    {
                        
                    },
                    Background = new DesignStyleBackground
                    {
                        BackgroundColor = "#FFFFFF"
                    },
                    List = new DesignStyleList
                    {
                        BackgroundColor = "#FFFFFF",
                        ItemBackgroundColor = "#FFFFFF",
                        RowHeight = 100,
                        ItemThumbnailWidthRatio = 1.5,
                        ItemPadding = new DesignStylePadding(),
                        ItemThumbnailPadding = new DesignStylePadding()
                    },
                    Button = new DesignStyleButton
                    {
                        BackgroundColor = "#FFFFFF",
                        TextSize = "Default"
                    },
                    Padding = new DesignStylePadding(),
                    Map = new DesignStyleMap
                    {
                        DisplayHeight = 0.25
                    },
                    Image = new DesignStyleImage
                    {
                        DisplayHeight = 0.33
                    },
                    ImageGallery = new DesignStyleImageGallery
                    {
                        DisplayHeight = 0.5,
                        PreviewBackgroundColor = "#000000",
                        ThumbnailsPaneBackgroundColor = "#FFFFFF",
                        ThumbnailsPaneHeight = 100,
                        ThumbnailsPanePosition = DataObjects.Enums.ImageGallerySelectorPosition.Bottom
                    }
                };
            }
        }
    }
}
