/*
 * Builds Xamarin.Forms image sources from a URI, either cached for an hour or with caching turned
 * off.
 */
using System;
using Xamarin.Forms;

namespace MobileApp.BLL
{
    public static class ImageHelper
    {
        /// <summary>
        /// Caches for 60 minutes, so repeat loads of the same URI within that time can use the
        /// cache.
        /// </summary>
        public static ImageSource FromUri(Uri uri)
        {
            return new UriImageSource()
            {
                Uri = uri,
                CachingEnabled = true,
                CacheValidity = TimeSpan.FromMinutes(60),
            };
        }

        /// <summary>
        /// With caching off, every load fetches the URI again.
        /// </summary>
        public static ImageSource FromUriNoCache(Uri uri)
        {
            return new UriImageSource()
            {
                Uri = uri,
                CachingEnabled = false,
            };
        }
    }
}
