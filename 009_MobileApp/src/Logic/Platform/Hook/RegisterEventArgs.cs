/*
 * Event data for a device registration, holding a numeric device type, a device name and a
 * registration id. All three are set once through the constructor and are read-only afterwards.
 */
using System;

namespace MobileApp.Logic.Platform.Hook
{
    public class RegisterEventArgs : EventArgs
    {
        public RegisterEventArgs(int deviceType, string deviceName, string registrationId)
        {
            DeviceType = deviceType;
            DeviceName = deviceName;
            RegistrationId = registrationId;
        }

        public int DeviceType { get; private set; }

        public string DeviceName { get; private set; }

        public string RegistrationId { get; private set; }
    }
}
