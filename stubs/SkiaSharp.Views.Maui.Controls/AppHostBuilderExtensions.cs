// Stands in for the SkiaSharp.Views.Maui.Controls package: the builder call that registers the SkiaSharp views' handlers.
using Microsoft.Maui.Hosting;

namespace SkiaSharp.Views.Maui.Controls.Hosting
{
    public static class AppHostBuilderExtensions
    {
        /// <summary>
        /// The app places no SkiaSharp view, so there is no handler to register.
        /// </summary>
        public static MauiAppBuilder UseSkiaSharp(this MauiAppBuilder builder)
        {
            return builder;
        }
    }
}
