/*
 * Maps a device's JSON record, including its nested channels_data list, and picks out its voice
 * and GPRS channels. The list is read through JsonListObjectConverter into an
 * ObservableCollection. VoiceChannel and GPRSChannel each cast a channel's type id to ChannelTypes
 * and return the first channel whose type is in the matching per-instance list, or null when none
 * is.
 */
using MobileApp.Converters.Json;
using MobileApp.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace MobileApp.Model {
    public class DeviceChannels {
        [JsonProperty("type_id")]
        public int TypeId { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("sim_number")]
        public string SimNumber { get; set; }
        [JsonProperty("operator_name")]
        public string OperatorName { get; set; }
        [JsonProperty("voice_orlan_bus_id")]
        public int? VoiceOrlanBusId { get; set; }
        [JsonProperty("test_timeout_reserver")]
        public DateTime? TestTimeoutReserver { get; set; }
        [JsonProperty("version")]
        public int? Version { get; set; }

        [JsonProperty("channels_data")]
        [JsonConverter(typeof(JsonListObjectConverter<ChannelData>))]
        public ObservableCollection<ChannelData> ChannelData { get; set; }

        [JsonIgnore]
        public DateTime TestTimeoutReserverDate => TestTimeoutReserver ?? DateTime.MinValue;
        /// <summary>
        /// Contains is an ordinal, case-sensitive match, so "SIM card" is not a communicator but
        /// "sim card" is; Name must be non-null here.
        /// </summary>
        [JsonIgnore]
        public bool IsCommunicator => !Name.Contains("SIM");

        /// <summary>
        /// ChannelData must be set before either lookup. Collection order decides ties: with a
        /// Voice entry listed before a CSD entry, the Voice entry is returned.
        /// </summary>
        [JsonIgnore]
        public ChannelData VoiceChannel => ChannelData.FirstOrDefault(c => voiceTypes.Contains((ChannelTypes)c.ChannelTypeId));
        [JsonIgnore]
        public ChannelData GPRSChannel => ChannelData.FirstOrDefault(c => gprsTypes.Contains((ChannelTypes)c.ChannelTypeId));
        // Список возможных типов для голосового канала.
        List<ChannelTypes> voiceTypes = new List<ChannelTypes>() { ChannelTypes.CSD, ChannelTypes.Voice };
        // Список возможных типов для gprs канала.
        List<ChannelTypes> gprsTypes = new List<ChannelTypes>() { ChannelTypes.GPRS, ChannelTypes.OpenInternet };
    }
}
