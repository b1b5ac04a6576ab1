using System;
using Acr.UserDialogs;
using Application.MobileApp.Interfaces.Services;
using MobileApp;
using MobileApp.NotificationServices;
using Prism;
using Prism.Ioc;

namespace TaskApp
{
    /// <summary>The platform's services in the app's container.</summary>
    public class PlatformInitializer : IPlatformInitializer
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterInstance(typeof(IDeviceInstallationService), ServiceContainer.Resolve<IDeviceInstallationService>());
        }
    }

    public static class Program
    {
        public static void Main()
        {
            FormsDevice.Device.Init("TaskApp");
            Start();

            // The platform's confirm dialogs wait for the user's answer on the screen.
            ((ConsoleUserDialogs)UserDialogs.Instance).ConfirmResponder = async (message, title, ok, cancel) =>
                await FormsDevice.Screen.Ask(title, message, ok, cancel) == ok;

            FormsDevice.Screen.Run(new App(new PlatformInitializer()), Console.In, Console.Out);
        }

        /// <summary>The platform's part before the app is made: the app's services with this device's installation, and its pushes.</summary>
        public static void Start()
        {
            Startup.Init(() => new DeviceInstallationService());

            // A push reaching the device goes to the app's action service, as the platform's push receiver does.
            FormsDevice.Device.PushReceived += data =>
                ServiceContainer.Resolve<IPushNotificationActionService>().TriggerAction(data.TryGetValue("action", out var action) ? action : null);
        }
    }
}
