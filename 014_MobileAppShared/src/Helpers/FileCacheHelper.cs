/*
 * Caches values as JSON files in the platform cache directory, one file per key. Set overwrites
 * the file. Get reads it back, optionally only when the last write is newer than maxAge, and
 * returns default(T) when the file is missing or too old.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace MobileApp.Shared.Helpers
{
    public static class FileCacheHelper
    {
        public static void Set<T>(string key, T value)
        {
            // The key goes into the path unchanged, so it must be a valid file name.
            var filePath = FileSystem.CacheDirectory + "/" + key + ".json";
            var contents = JsonConvert.SerializeObject(value);
            File.WriteAllText(filePath, contents);
        }

        public static T Get<T>(string key, TimeSpan maxAge)
        {
            var filePath = FileSystem.CacheDirectory + "/" + key + ".json";

            if (File.Exists(filePath))
            {
                var lastEditTime = File.GetLastWriteTime(filePath);
                // Both sides use local time; e.g. a maxAge of 30 minutes accepts a file written 10
                // minutes ago and rejects one written 40 minutes ago.
                if (lastEditTime > DateTime.Now.Subtract(maxAge))
                {
                    var contents = File.ReadAllText(filePath);
                    return JsonConvert.DeserializeObject<T>(contents);
                }
                return default;
            }

            return default;
        }

        public static T Get<T>(string key)
        {
            var filePath = FileSystem.CacheDirectory + "/" + key + ".json";

            if (File.Exists(filePath))
            {
                var contents = File.ReadAllText(filePath);
                return JsonConvert.DeserializeObject<T>(contents);
            }

            return default;
        }
    }
}
