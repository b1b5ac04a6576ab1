/*
 * JSON shape of a session record; each JsonProperty attribute maps a property to a short lowercase
 * key for Newtonsoft serialization.
 */
using System;
using Newtonsoft.Json;

namespace MobileApp.Logic.Containers
{
    public class SessionContainer
    {

        [JsonProperty("user")]
        public string User { get; set; }

        [JsonProperty("device")]
        public string DeviceId { get; set; }

        [JsonProperty("start")]
        public DateTime StartDate { get; set; }

        [JsonProperty("appversion")]
        public string AppVersion { get; set; }

        [JsonProperty("devicetype")]
        public string DeviceType { get; set; }

    }
}
