using MobileApp.Services;
using Xamarin.Essentials;

namespace Canvass
{
    /// <summary>
    /// The platform's device service: this device's maker and model, and its id (the one the device keeps for the app),
    /// so sign-in and device registration name the same device every time.
    /// </summary>
    public class DeviceService : IDeviceService
    {
        public string GetModel()
        {
            return DeviceInfo.Manufacturer + " " + DeviceInfo.Model;
        }

        public string GetId()
        {
            return FormsDevice.Device.DeviceId;
        }
    }
}
