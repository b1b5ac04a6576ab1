// Stand-in for the Xam.Plugin.DeviceInfo package, written from its callers: the device's model, version and platform
// are the ones Xamarin.Essentials.DeviceInfo reports; its id is this machine's.
using System;
using System.IO;
using Plugin.DeviceInfo.Abstractions;

namespace Plugin.DeviceInfo.Abstractions
{
    public enum Platform
    {
        Android,
        iOS,
        Unknown
    }

    public interface IDeviceInfo
    {
        string Id { get; }

        string Model { get; }

        string Version { get; }

        Platform Platform { get; }

        string GenerateAppId(bool usingPhoneId = false, string prefix = null, string suffix = null);
    }
}

namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
        public static IDeviceInfo Current { get; } = new MachineDeviceInfo();

        private class MachineDeviceInfo : IDeviceInfo
        {
            /// <summary>The machine id the system keeps (/etc/machine-id), else the machine's name.</summary>
            public string Id
            {
                get
                {
                    const string machineId = "/etc/machine-id";
                    return File.Exists(machineId) ? File.ReadAllText(machineId).Trim() : Environment.MachineName;
                }
            }

            public string Model => Xamarin.Essentials.DeviceInfo.Model;

            public string Version => Xamarin.Essentials.DeviceInfo.VersionString;

            public Platform Platform => Enum.TryParse<Platform>(Xamarin.Essentials.DeviceInfo.Platform.ToString(), out var platform) ? platform : Platform.Unknown;

            /// <summary>prefix + (the device id, or a new GUID) + suffix.</summary>
            public string GenerateAppId(bool usingPhoneId = false, string prefix = null, string suffix = null)
            {
                return prefix + (usingPhoneId ? Id : Guid.NewGuid().ToString()) + suffix;
            }
        }
    }
}
