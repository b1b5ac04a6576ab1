using System;
using Xamarin.Essentials;

namespace MobileApp.Services
{
    /// <summary>
    /// This device for the server: its maker and model, and an id made on the first run of the app and kept in
    /// its preferences, so sign-in and device registration name the same device every time.
    /// </summary>
    public class DeviceService : IDeviceService
    {
        private const string DeviceIdKey = "DeviceId";

        public string GetModel()
        {
            return DeviceInfo.Manufacturer + " " + DeviceInfo.Model;
        }

        public string GetId()
        {
            var id = Preferences.Get(DeviceIdKey, null);
            if (string.IsNullOrEmpty(id))
            {
                id = Guid.NewGuid().ToString("N");
                Preferences.Set(DeviceIdKey, id);
            }

            return id;
        }
    }
}
