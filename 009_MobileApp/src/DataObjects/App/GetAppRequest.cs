/*
 * Request body that asks for an app by id and version, together with the device type, cache
 * culture, token, roles and installed version.
 */
using System;

using Newtonsoft.Json;

namespace MobileApp.DataObjects.App
{
    public class GetAppRequest : RequestBase
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("v")]
        public int Version { get; set; }

        [JsonProperty("dt")]
        public int DeviceType { get; set; }

        [JsonProperty("cfc")]
        public string CultureForCache { get; set; }

        [JsonProperty("t")]
        public string Token { get; set; }

        /// <summary>
        /// Roles are sent as an array here, while GetDemoAppRequest sends them as one string under
        /// rs.
        /// </summary>
        [JsonProperty("r")]
        public string[] Roles { get; set; }

        [JsonProperty("iav")]
        public string InstalledApplicationVersion { get; set; }
    }
}
