/*
 * Base data for an app page, each field under a short JSON key: id, title, position, state, type,
 * tab icon, its design style and one ElementBase. NewsPage extends it with a news list.
 */
namespace MobileApp.DataObjects.App
{
    using MobileApp.DataObjects.DesignStyle;
    using Newtonsoft.Json;

    public class Page
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("t")]
        public string Title { get; set; }

        [JsonProperty("p")]
        public int Position { get; set; }

        [JsonProperty("s")]
        public int State { get; set; }

        [JsonProperty("ti")]
        public string TabIcon { get; set; }

        [JsonProperty("dsp")]
        public DesignStylePage DesignStylePage { get; set; }

        [JsonProperty("e")]
        public ElementBase Element { get; set; }

        [JsonProperty("ty")]
        public int Type { get; set; }
    }
}
