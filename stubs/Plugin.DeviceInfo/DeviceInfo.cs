// Stand-in for the Xam.Plugin.DeviceInfo package: facts about the device, read from this machine, written from their callers.
using System;
using System.IO;
using Plugin.DeviceInfo.Abstractions;

namespace Plugin.DeviceInfo.Abstractions
{
    public enum Platform
    {
        Android,
        iOS,
        WindowsPhone,
        Windows,
        macOS,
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

            public string Model => Environment.MachineName;

            public string Version => Environment.OSVersion.Version.ToString();

            public Platform Platform => OperatingSystem.IsAndroid() ? Platform.Android
                : OperatingSystem.IsIOS() ? Platform.iOS
                : OperatingSystem.IsWindows() ? Platform.Windows
                : OperatingSystem.IsMacOS() ? Platform.macOS
                : Platform.Unknown;

            /// <summary>prefix + (the device id, or a new GUID) + suffix.</summary>
            public string GenerateAppId(bool usingPhoneId = false, string prefix = null, string suffix = null)
            {
                return prefix + (usingPhoneId ? Id : Guid.NewGuid().ToString()) + suffix;
            }
        }
    }
}
