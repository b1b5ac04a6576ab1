/*
 * Request that carries only the device type, under the key dt.
 */
using Newtonsoft.Json;

namespace MobileApp.DataObjects.App
{
    public class GetDemoAppsRequest : RequestBase
    {
        [JsonProperty("dt")]
        public int DeviceType { get; set; }
    }
}
