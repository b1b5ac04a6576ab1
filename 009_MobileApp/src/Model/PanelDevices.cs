/*
 * Groups a panel's alarm-device record ("lun_device") and transmitter record ("central"). Each is
 * read through JsonObjectConverter for its own type.
 */
using MobileApp.Converters.Json;
using Newtonsoft.Json;

namespace MobileApp.Model
{
    public class PanelDevices
    {
        /// <summary>
        /// Оповещатели/Концентраторы
        /// </summary>
        [JsonProperty("lun_device"), JsonConverter(typeof(JsonObjectConverter<PanelLunDevice>))]
        public PanelLunDevice LunDevice { get; set; }

        /// <summary>
        /// Передатчики
        /// </summary>
        [JsonProperty("central"), JsonConverter(typeof(JsonObjectConverter<PanelCentral>))]
        public PanelCentral Central { get; set; }
    }
}
