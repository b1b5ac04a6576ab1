/*
 * Maps one channel's JSON record to properties through the snake_case keys in its JsonProperty
 * attributes, and adds computed properties for display. The computed properties are JsonIgnore, so
 * they never appear in serialized output. Null test timeouts read as DateTime.MinValue, and vpn_id
 * alone decides whether the channel counts as VPN, which in turn picks its localized network-type
 * label.
 */
using MobileApp.Enums;
using MobileApp.Resources;
using Newtonsoft.Json;
using System;

namespace MobileApp.Model
{
    public class ChannelData
    {
        [JsonProperty("channel_type_id")]
        public int ChannelTypeId { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("channel_no")]
        public string ChannelNo { get; set; }
        [JsonProperty("test_timeout")]
        public DateTime? TestTimeout { get; set; }

        /// <summary>
        /// Имя VPN сети (для каналов в интернет).
        /// </summary>
        [JsonProperty("vpn_name")]
        public string VPNName { get; set; }

        [JsonProperty("pair_num")]
        public int? PairNum { get; set; }

        [JsonProperty("bus_num")]
        public string BusNum { get; set; }

        [JsonProperty("channel_no_for_state")]
        public string ChannelNoForState { get; set; }
        [JsonProperty("test_timeout_reserved")]
        public DateTime? TestTimeoutReserved { get; set; }
        /// <summary>
        /// ID VPN сети (для каналов в интернет).
        /// </summary>
        [JsonProperty("vpn_id")]
        public int? VPN_ID { get; set; }

        /// <summary>
        /// Gives a non-nullable date; a missing or null test_timeout becomes DateTime.MinValue.
        /// </summary>
        [JsonIgnore]
        public DateTime TestTimeoutDate => TestTimeout ?? DateTime.MinValue;

        [JsonIgnore]
        public DateTime TestTimeoutReservedDate => TestTimeoutReserved ?? DateTime.MinValue;

        [JsonIgnore]
        public bool IsVPNNetworkType => VPN_ID.HasValue;

        /// <summary>
        /// Only HasValue is tested, so vpn_id 0 still gives AppResource.VPNType, while a missing or
        /// null vpn_id gives OpenInternetType.
        /// </summary>
        [JsonIgnore]
        public string NetworkType => IsVPNNetworkType ? AppResource.VPNType : AppResource.OpenInternetType;
    }
}
