/*
 * Keeps one shared in-memory cache whose entries expire a fixed number of minutes after they are
 * set.
 */
using System;
using Microsoft.Extensions.Caching.Memory;

namespace MobileApp.Shared.Common.Helpers
{
    public static class CacheHelper
    {
        private static readonly IMemoryCache cache;

        static CacheHelper()
        {
            cache = new MemoryCache(new MemoryCacheOptions());
        }

        public static T Get<T>(string key)
        {
            // A missing or expired key yields default(T).
            return cache.Get<T>(key);
        }

        public static void Clear(string key)
        {
            cache.Remove(key);
        }

        public static void Set(string key, object value, CachePeriodMins cachePeriod)
        {
            // The enum value is the minute count, so HalfHour gives an expiry of 30 minutes.
            cache.Set(key, value, TimeSpan.FromMinutes((int)cachePeriod));
        }
    }
}
