using System;
using MobileApp.Shared;
using MobileApp.Shared.PlatformSpecific.Interfaces;
using Xamarin.Forms;

namespace Cyveto
{
    public static class Program
    {
        // The brand comes from the app's name (Settings.IsCYVETO / IsCAM): the phone's app is "Northbrook Water".
        public const string AppName = "Northbrook Water";

        /// <summary>
        /// What the platform head does before it loads the app: the device, then the head's own services.
        /// Call on the thread that will run the app's main loop.
        /// </summary>
        public static void Init()
        {
            FormsDevice.Device.Init(AppName);
            DependencyService.Register<IFileDownloader, FileDownloader>();
            DependencyService.Register<IDocumentView, DocumentViewer>();
            DependencyService.Register<IWebViewHelperService, WebViewHelperService>();
        }

        /// <summary>The app as the head loads it.</summary>
        public static App LoadApplication()
        {
            return new App();
        }

        public static void Main()
        {
            Init();
            FormsDevice.Screen.Run(LoadApplication(), Console.In, Console.Out);
        }
    }
}
