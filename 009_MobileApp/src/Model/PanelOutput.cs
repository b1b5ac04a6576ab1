using Newtonsoft.Json;

namespace MobileApp.Model
{
    /// <summary>
    /// One output of a device, numbered by Num, with an optional on or off state.
    /// </summary>
    public class PanelOutput
    {
        /// <summary>
        /// Порядковый номер выхода
        /// </summary>
        [JsonProperty("num")]
        public int Num { get; set; }

        /// <summary>
        /// Название выхода
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Состояние выхода
        /// </summary>
        [JsonProperty("state")]
        public bool? State { get; set; }
    }
}
