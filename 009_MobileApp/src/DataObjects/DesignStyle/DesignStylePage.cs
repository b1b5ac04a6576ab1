/*
 * Groups the per-component styles for one page: bar, background, image, gallery, button, list,
 * tile, text, news, web, padding, map and floating view.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MobileApp.DataObjects.DesignStyle
{
    /// <summary>
    /// The JsonIgnore on Version overrides its JsonProperty, so "v" is never written or read, as in
    /// DesignStyle.
    /// </summary>
    public class DesignStylePage
    {
        // Supprimé des exports
        [JsonIgnore]
        [JsonProperty("v")]
        public int? Version { get; set; }
        /// <summary>
        /// Uses DesignStyleBar under key "nb", while the root DesignStyle stores its bar under
        /// "bar".
        /// </summary>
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
        [JsonProperty("til")]
        public DesignStyleTile Tile { get; set; }
        [JsonProperty("t")]
        public DesignStyleText Text { get; set; }
        [JsonProperty("n")]
        public DesignStyleNews News { get; set; }
        [JsonProperty("w")]
        public DesignStyleWeb Web { get; set; }
        [JsonProperty("p")]
        public DesignStylePadding Padding { get; set; }
        [JsonProperty("m")]
        public DesignStyleMap Map { get; set; }
        /// <summary>
        /// Key "fw" here means the floating view, but in DesignStyleMenuBanner the same key means
        /// full width.
        /// </summary>
        [JsonProperty("fw")]
        public DesignStyleFloatingView FloatingView { get; set; }
    }
}
