/*
 * Builds the app's service provider and registers the notification services that the view models
 * resolve later. Init builds a generic host with the infrastructure registrations and keeps its
 * provider in the static ServiceProvider. It then adds factory delegates to ServiceContainer, so
 * Init must run before any view model reads its NotificationRegistrationService property.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using MobileApp.NotificationServices;
using Application.MobileApp.Interfaces.Services;
using Infrastructure.MobileApp;
using System;
using Xamarin.Essentials;

namespace MobileApp
{
    public static class Startup
    {
        public static IServiceProvider ServiceProvider { get; set; }

        public static void Init(Func<IDeviceInstallationService> deviceInstallationService)
        {
            ServiceProvider = new HostBuilder()
                .ConfigureHostConfiguration(configuration =>
                {
                    // The content root is passed as a command-line style pair pointing at the
                    // app's private data directory.
                    configuration.AddCommandLine(new[] { $"ContentRoot={FileSystem.AppDataDirectory}" });
                })
                .ConfigureServices((services) =>
                {
                    ServiceRegistrations.AddInfrastructureLayer(services);
                })
                .Build().Services;

            // The caller's factory is stored as given and is not invoked here.
            ServiceContainer.Register(deviceInstallationService);
            ServiceContainer.Register<IPushNotificationActionService>(() => new PushNotificationActionService());
            ServiceContainer.Register<INotificationRegistrationService>(() => new NotificationRegistrationService());
        }
    }
}
