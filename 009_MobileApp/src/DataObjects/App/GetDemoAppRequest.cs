/*
 * Request body for a demo app, carrying the application id and version, user name and password,
 * device type, id and name, a token, roles and the installed version.
 */
using System;

using Newtonsoft.Json;

namespace MobileApp.DataObjects.App
{
    public class GetDemoAppRequest : RequestBase
    {
        [JsonProperty("aid")]
        public int ApplicationId { get; set; }

        [JsonProperty("av")]
        public int ApplicationVersion { get; set; }

        [JsonProperty("un")]
        public string UserName { get; set; }

        [JsonProperty("p")]
        public string Password { get; set; }

        [JsonProperty("dt")]
        public int DeviceType { get; set; }

        [JsonProperty("did")]
        public string DeviceId { get; set; }

        [JsonProperty("dn")]
        public string DeviceName { get; set; }

        [JsonProperty("t")]
        public string Token { get; set; }

        /// <summary>
        /// Roles are sent as a single string here, not as an array as in GetAppRequest.
        /// </summary>
        [JsonProperty("rs")]
        public string Roles { get; set; }

        [JsonProperty("iav")]
        public string InstalledApplicationVersion { get; set; }
    }
}
