using System;
using System.Linq;
using System.Threading.Tasks;

namespace MatchReportDroid
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Start(args.FirstOrDefault());
            FormsDevice.Screen.Run(Xamarin.Forms.Application.Current, Console.In, Console.Out);
        }

        /// <summary>
        /// The phone: the Forms device, with Android joined to it, which makes the head's application (if it has one)
        /// and starts its launcher activity, where the head loads the app; push messages go to its messaging service, GPS fixes to its location manager.
        /// </summary>
        public static void Start(string launcher)
        {
            FormsDevice.Device.Init("MatchReportDroid");
            AndroidDevice.Joined.Init(typeof(MobileApp.Droid.MainApplication).Assembly, FormsDevice.Screen.Print, FormsDevice.Screen.Ask, () => !Xamarin.Forms.Device.IsInvokeRequired);
            FormsDevice.Device.PushReceived += AndroidDevice.Joined.Push;
            FormsDevice.Device.LocationChanged += AndroidDevice.Joined.Locate;
            FormsDevice.Device.Run(() =>
            {
                AndroidDevice.Joined.Launch(launcher);
                return Task.CompletedTask;
            });
        }
    }
}
