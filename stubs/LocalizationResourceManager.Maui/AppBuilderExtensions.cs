// Stands in for the LocalizationResourceManager.Maui package: the builder call that sets the manager up.
using System;
using Microsoft.Maui.Hosting;

namespace LocalizationResourceManager.Maui
{
    public static class AppBuilderExtensions
    {
        public static MauiAppBuilder UseLocalizationResourceManager(this MauiAppBuilder builder, Action<ILocalizationSettings> settings)
        {
            settings?.Invoke(LocalizationResourceManager.Current);
            return builder;
        }
    }
}
