using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MobileApp.Helpers;

namespace TelmerixDroid
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Start(args.FirstOrDefault());
            FormsDevice.Screen.Run(Xamarin.Forms.Application.Current, Console.In, Console.Out);
        }

        /// <summary>
        /// The phone: the Forms device with its address list (the one beside the program unless
        /// FORMSDEVICE_ADDRESSES names another) and TELMERIX_DEMO_APP's demo app, with Android joined to it, which makes the head's application and
        /// starts its launcher activity, where the head loads the engine's App; push messages go to its messaging
        /// service, GPS fixes to its location manager; Xamarin.Forms' Android platform makes the renderers the head exports for the
        /// elements shown, and a custom element one draws shows as drawn.
        /// </summary>
        public static void Start(string launcher)
        {
            if (Environment.GetEnvironmentVariable("FORMSDEVICE_ADDRESSES") == null)
            {
                Environment.SetEnvironmentVariable("FORMSDEVICE_ADDRESSES", Path.Combine(AppContext.BaseDirectory, "addresses.txt"));
            }

            FormsDevice.Device.Init("TelmerixDroid");
            // Another customer's app in the engine's demo mode, as hosts/Telmerix starts it.
            if (int.TryParse(Environment.GetEnvironmentVariable("TELMERIX_DEMO_APP"), out int demoApplicationId))
            {
                Settings.IsDemo = true;
                Settings.IsAccountApp = false;
                Settings.DemoApplicationId = demoApplicationId;
                Settings.DataContentVersion = null;
            }

            AndroidDevice.Joined.Init(typeof(MobileApp.Droid.MainActivity).Assembly, FormsDevice.Screen.Print, FormsDevice.Screen.Ask, () => !Xamarin.Forms.Device.IsInvokeRequired);
            FormsDevice.Device.PushReceived += AndroidDevice.Joined.Push;
            FormsDevice.Device.LocationChanged += AndroidDevice.Joined.Locate;
            FormsDevice.Device.ElementShown += element => Xamarin.Forms.Platform.Android.Platform.CreateRendererWithContext(element, Xamarin.Forms.Forms.Context);
            FormsDevice.Device.RendererLines = element => Xamarin.Forms.Platform.Android.Platform.GetRenderer(element) is { } renderer ? AndroidDevice.Joined.Lines(renderer.View) : null;
            FormsDevice.Device.Run(() =>
            {
                AndroidDevice.Joined.Launch(launcher);
                return Task.CompletedTask;
            });
        }
    }
}
