/*
 * Describes the device the app runs on: its type, platform, name, OS version and flags for rooted,
 * emulator and animation state.
 */
using Newtonsoft.Json;


using QuaroNo.Models;
using QuaroNo.Update;

namespace QuaroNo.Mobile.Update
{
    public enum DeviceType
    {
        UnSupported,
        Phone,
        Tablet,
        Desktop
    }

    public class DeviceInfo : ModelBase
    {
        public DeviceType DeviceType { get; set; }
        public PlatformType Platform { get; set; }
        public string DeviceName { get; set; }
        /// <summary>
        /// Newtonsoft.Json skips this property, so serialized output never contains the device
        /// identifier.
        /// </summary>
        [JsonIgnore]
        public string UniqueId { get; set; }
        public string VersionName { get; set; }
        public VersionNumber VersionNumber { get; set; }

        public bool IsRooted { get; set; }
        public bool IsEmulator { get; set; }
        public bool IsAnimationEnabled { get; set; }

        /// <summary>
        /// Leaves out UniqueId and IsAnimationEnabled.
        /// </summary>
        public override string ToString()
        {
            return $"DeviceType [{DeviceType}], Platform [{Platform}], DeviceName [{DeviceName}], " +
                   $"VersionName [{VersionName}], VersionNumber [{VersionNumber}], IsRooted [{IsRooted}], IsEmulator [{IsEmulator}]";
        }
    }
}
