/*
 * Describes one app session as user, device and start time, serialized under the lowercase member
 * names user, device and start.
 */
using System;
using System.Runtime.Serialization;

namespace WelvaVan.DataObjects.Business.Containers
{
    [DataContract]
    public class AppSessionContainer
    {
        [DataMember(Name = "user")]
        public string User { get; set; }

        [DataMember(Name = "device")]
        public string Device { get; set; }

        [DataMember(Name = "start")]
        public DateTime Start { get; set; }
    }
}
