/*
 * Holds the JSON-mapped data common to every element: identity, parent link, titles, position,
 * color, flags, map coordinates and street-view settings. Nested dates, tags and child elements
 * turn elements into a tree, and subclasses add their own type-specific keys on top of this
 * mapping.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

using MobileApp.DataObjects.DesignStyle;

namespace MobileApp.DataObjects.App
{
    public class ElementBase
    {
        #region ctor
        /// <summary>
        /// Starts the three lists empty, so a payload that omits tags, ds or cs leaves empty lists
        /// instead of null; an explicit JSON null still replaces them with null.
        /// </summary>
        public ElementBase()
        {
            Tags = new List<string>();
            Dates = new List<DateItem>();
            Childs = new List<ElementBase>();
        }
        #endregion

        #region Properties

        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// This is nullable, so an absent or null pid stays null and is kept apart from a parent id
        /// of 0.
        /// </summary>
        [JsonProperty("pid")]
        public int? ParentId { get; set; }

        [JsonProperty("tp")]
        public int Type { get; set; }

        [JsonProperty("stp")]
        public int Subtype { get; set; }

        [JsonProperty("t")]
        public string Title { get; set; }

        [JsonProperty("st")]
        public string Subtitle { get; set; }

        [JsonProperty("oi")]
        public string OptionalInfo { get; set; }

        [JsonProperty("ti")]
        public string ThumbImage { get; set; }
        
        [JsonProperty("p")]
        public int Position { get; set; }

        [JsonProperty("c")]
        public string Color { get; set; }

        [JsonProperty("if")]
        public bool IsFeatured { get; set; }
          
        [JsonProperty("smi")]
        public bool IsSlidingMenuInactive { get; set; }

        /// <summary>
        /// Longitude and latitude are stored as float, which keeps about seven significant digits,
        /// so 12.3456789 is held as roughly 12.34568.
        /// </summary>
        [JsonProperty("lg")]
        public float Longitude { get; set; }

        [JsonProperty("lt")]
        public float Latitude { get; set; }

        /// <summary>
        /// This is nullable, so a missing radius is kept apart from a radius of 0.
        /// </summary>
        [JsonProperty("detrad")]
        public int? DetectionRadius { get; set; }

        [JsonProperty("a")]
        public int Altitude { get; set; }

        [JsonProperty("sve")]
        public bool StreetViewEnabled { get; set; }

        [JsonProperty("svr")]
        public string StreetViewReference { get; set; }

        [JsonProperty("sva")]
        public int StreetViewAltitude { get; set; }

        [JsonProperty("tags")]
        public List<string> Tags { get; set; }

        [JsonProperty("ds")]
        public List<DateItem> Dates { get; set; }

        /// <summary>
        /// The list is typed as the base class, so by default Newtonsoft creates plain ElementBase
        /// children and drops subclass-only keys unless serializer settings pick the subtype.
        /// </summary>
        [JsonProperty("cs")]
        public List<ElementBase> Childs { get; set; }

        [JsonProperty("dsp")]
        public DesignStylePage DesignStylePage { get; set; }

        #endregion Properties

    }
}
