// Stand-in for the Xam.Plugin.PushNotification package: registration with a push service and the
// listener it calls back, written from their callers. A machine has no push service, so
// registering hands out a token of its own and tells the listener at once; the console device's
// pushes (stubs/FormsDevice) are handed to the listener as messages.
using System;
using Newtonsoft.Json.Linq;
using PushNotification.Plugin.Abstractions;

namespace PushNotification.Plugin.Abstractions
{
    public enum DeviceType
    {
        Android,
        iOS,
        Windows
    }

    public interface IPushNotificationListener
    {
        void OnMessage(JObject values, DeviceType deviceType);

        void OnRegistered(string token, DeviceType deviceType);

        void OnUnregistered(DeviceType deviceType);

        void OnError(string message, DeviceType deviceType);

        bool ShouldShowNotification();
    }

    public interface IPushNotification
    {
        void Register();
    }
}

namespace PushNotification.Plugin
{
    public static class CrossPushNotification
    {
        static IPushNotificationListener listener;

        public static IPushNotification Current { get; } = new MachinePushNotification();

        public static void Initialize<T>(T pushListener, params string[] senderIds) where T : IPushNotificationListener
        {
            // The device's pushes (its `push` command) reach the listener last initialized.
            if (listener == null)
                FormsDevice.Device.PushReceived += data => listener.OnMessage(JObject.FromObject(data), MachinePushNotification.Platform);
            listener = pushListener;
        }

        private class MachinePushNotification : IPushNotification
        {
            internal static DeviceType Platform => OperatingSystem.IsIOS() ? DeviceType.iOS : OperatingSystem.IsWindows() ? DeviceType.Windows : DeviceType.Android;

            private string token;

            public void Register()
            {
                if (listener == null)
                {
                    throw new InvalidOperationException("CrossPushNotification.Initialize must be called before Register.");
                }

                token = token ?? Guid.NewGuid().ToString("N");
                listener.OnRegistered(token, Platform);
            }
        }
    }
}
