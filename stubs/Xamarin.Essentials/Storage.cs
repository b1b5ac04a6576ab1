// Stands in for Xamarin.Essentials 1.8.1 Preferences, SecureStorage and FileSystem: preferences and secure
// storage are JSON files in the device's folder for the app (see StandIn.DataDirectory), the app's folders
// sit beside them.
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        const string DefaultSection = "";
        static readonly JsonStore Store = new JsonStore("preferences.json");

        public static bool ContainsKey(string key) => Store.Contains(DefaultSection, key);

        public static void Remove(string key) => Store.Remove(DefaultSection, key);

        public static void Clear() => Store.Clear(DefaultSection);

        public static string Get(string key, string defaultValue) => Get(key, defaultValue, s => s);

        public static bool Get(string key, bool defaultValue) => Get(key, defaultValue, bool.Parse);

        public static long Get(string key, long defaultValue) => Get(key, defaultValue, s => long.Parse(s, CultureInfo.InvariantCulture));

        public static void Set(string key, string value) => Set(key, value, DefaultSection);

        public static void Set(string key, bool value) => Set(key, value.ToString());

        public static void Set(string key, long value) => Set(key, value.ToString(CultureInfo.InvariantCulture));

        // A shared name is a store of its own (another preferences file on the phone).
        public static string Get(string key, string defaultValue, string sharedName) => Store.Get(sharedName, key) ?? defaultValue;

        public static void Remove(string key, string sharedName) => Store.Remove(sharedName, key);

        // As on the phone, a null value removes the key.
        public static void Set(string key, string value, string sharedName)
        {
            if (value == null)
                Store.Remove(sharedName, key);
            else
                Store.Set(sharedName, key, value);
        }

        // A value stored under another type reads as the default.
        static T Get<T>(string key, T defaultValue, Func<string, T> parse)
        {
            var value = Store.Get(DefaultSection, key);
            if (value == null)
                return defaultValue;
            try
            {
                return parse(value);
            }
            catch (FormatException)
            {
                return defaultValue;
            }
        }
    }

    // Kept in its own file under the app's folder; the file is readable by the user only.
    public static class SecureStorage
    {
        const string Section = "secure";
        static readonly JsonStore Store = new JsonStore("securestorage.json");

        public static Task<string> GetAsync(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException(nameof(key));
            return Task.FromResult(Store.Get(Section, key));
        }

        public static Task SetAsync(string key, string value)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException(nameof(key));
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            Store.Set(Section, key, value);
            if (!OperatingSystem.IsWindows())
                File.SetUnixFileMode(StandIn.PathOf("securestorage.json"), UnixFileMode.UserRead | UnixFileMode.UserWrite);
            return Task.CompletedTask;
        }

        public static bool Remove(string key) => Store.Remove(Section, key);
    }

    public static class FileSystem
    {
        public static string CacheDirectory => Directory.CreateDirectory(StandIn.PathOf("cache")).FullName;

        public static string AppDataDirectory => Directory.CreateDirectory(StandIn.PathOf("files")).FullName;
    }
}
