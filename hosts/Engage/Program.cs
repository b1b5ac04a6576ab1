using System;
using MobileApp;
using Plugin.Toasts;
using Xamarin.Forms;

namespace Engage
{
    public static class Program
    {
        public static void Main()
        {
            Init();
            FormsDevice.Screen.Run(new App(), Console.In, Console.Out);
        }

        /// <summary>
        /// What the platform head does before the App is created: the device (Forms.Init), the toast notificator and
        /// the device services, registered as the platform's [assembly: Dependency] attributes would.
        /// </summary>
        public static void Init(string appName = "Engage")
        {
            FormsDevice.Device.Init(appName);
            ToastNotification.Init();
            DependencyService.Register<ICredentialsService, CredentialsService>();
            DependencyService.Register<IInfoService, InfoService>();
            DependencyService.Register<ILocalize, LocalizeService>();
            DependencyService.Register<IFile, FileService>();
            DependencyService.Register<IDialer, DialerService>();
            DependencyService.Register<IMediaService, MediaService>();
            DependencyService.Register<IShortcutBadger, ShortcutBadger>();
        }
    }
}
