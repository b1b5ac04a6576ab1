// Stands in for the FFImageLoading.Maui package: CachedImage, an Image with the cache and placeholder settings the
// app gives it. The pictures of the console device are not drawn, so nothing is cached or shown in their place;
// the settings are kept.
using System;
using Microsoft.Maui.Controls;

namespace FFImageLoading.Maui
{
    public class CachedImage : Image
    {
        public TimeSpan? CacheDuration { get; set; }

        public ImageSource LoadingPlaceholder { get; set; }

        public ImageSource ErrorPlaceholder { get; set; }
    }
}
