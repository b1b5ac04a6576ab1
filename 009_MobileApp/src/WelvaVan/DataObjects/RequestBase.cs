/*
 * Base for the request types, adding device identity, application and API version, and a
 * UniqueCall string to each request. Only DeviceId uses a lowercase wire name, "deviceid"; the
 * others keep their property names.
 */
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects
{
    [DataContract]
    public class RequestBase
    {
        [DataMember(Name = "deviceid")]
        public string DeviceId { get; set; }
        [DataMember(Name = "DeviceName")]
        public string DeviceName { get; set; }
        [DataMember(Name = "DeviceKind")]
        public string DeviceKind { get; set; }
        [DataMember(Name = "ApplicationVersion")]
        public string ApplicationVersion { get; set; }
        [DataMember(Name = "ApiVersion")]
        public int? ApiVersion { get; set; }
        [DataMember(Name = "UniqueCall")]
        public string UniqueCall { get; set; }
    }
}
