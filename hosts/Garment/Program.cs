using System;
using Devices;
using MobileApp.BLL;
using MobileApp.Forms;
using Xamarin.Forms;

namespace Garment
{
    public static class Program
    {
        public static void Main()
        {
            Start();
            FormsDevice.Screen.Run(new App(), Console.In, Console.Out);
        }

        /// <summary>
        /// What the platform head does before it loads the app: the device, the platform's IDevice that GlobalAccess
        /// takes from DependencyService, and the token its push service gave (sent to the server once signed in).
        /// </summary>
        public static void Start()
        {
            FormsDevice.Device.Init("Garment");
            DependencyService.Register<IDevice, EssentialsDevice>();
            GlobalAccess.SetNewUri(FormsDevice.Device.PushToken);
        }
    }
}
