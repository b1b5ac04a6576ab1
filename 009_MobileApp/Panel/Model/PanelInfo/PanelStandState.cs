using Newtonsoft.Json;
using System;

namespace MobileApp.Model.PanelInfo
{
    /// <summary>
    /// Whether the panel is on the test stand (its commands are only taken then), for how long, by
    /// which engineer, and its last signal level.
    /// </summary>
    public class PanelStandState
    {
        [JsonProperty("is_in_stands")]
        public bool IsInStands { get; set; }

        [JsonProperty("time_begin")]
        public DateTime? TimeBegin { get; set; }

        [JsonProperty("time_end")]
        public DateTime? TimeEnd { get; set; }

        [JsonProperty("signal_level")]
        public int? SignalLevel { get; set; }

        [JsonProperty("engineer_name")]
        public string EngineerName { get; set; }
    }
}
