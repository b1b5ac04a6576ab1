/*
 * Defines the design settings that Json.NET reads and writes as nested objects with short JSON
 * keys. DesignStyle is the root: a font plus objects for default page styling, the menu banner,
 * shared menu styling, grid and list menus, and a bar. The JsonProperty strings fix the wire
 * format, so renaming a C# property keeps compatibility but editing a key string does not.
 */
using System;
using Newtonsoft.Json;

namespace MobileApp.DataObjects.DesignStyle
{
    /// <summary>
    /// Version is marked JsonIgnore, which wins over its JsonProperty name, so "v" is neither
    /// written nor read and Version stays null unless code sets it.
    /// </summary>
    public class DesignStyle
    {
        // Supprimé des exports
        [JsonIgnore]
        [JsonProperty("v")]
        public int? Version { get; set; }
        [JsonProperty("f")]
        public string Font { get; set; }
        /// <summary>
        /// Page defaults carry their own bar under key "nb", separate from the root Bar under key
        /// "bar".
        /// </summary>
        [JsonProperty("pd")]
        public DesignStylePage PageDefault { get; set; }
        [JsonProperty("mb")]
        public DesignStyleMenuBanner MenuBanner { get; set; }
        [JsonProperty("mc")]
        public DesignStyleMenuCommon MenuCommon { get; set; }
        [JsonProperty("mg")]
        public DesignStyleMenuGrid MenuGrid { get; set; }
        [JsonProperty("ml")]
        public DesignStyleMenuList MenuList { get; set; }
        [JsonProperty("bar")]
        public DesignStyleBar Bar { get; set; }
    }
}
