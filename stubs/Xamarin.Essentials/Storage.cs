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

        public static int Get(string key, int defaultValue) => Get(key, defaultValue, s => int.Parse(s, CultureInfo.InvariantCulture));

        public static double Get(string key, double defaultValue) => Get(key, defaultValue, s => double.Parse(s, CultureInfo.InvariantCulture));

        public static float Get(string key, float defaultValue) => Get(key, defaultValue, s => float.Parse(s, CultureInfo.InvariantCulture));

        public static long Get(string key, long defaultValue) => Get(key, defaultValue, s => long.Parse(s, CultureInfo.InvariantCulture));

        public static DateTime Get(string key, DateTime defaultValue) => Get(key, defaultValue, s => DateTime.FromBinary(long.Parse(s, CultureInfo.InvariantCulture)));

        public static void Set(string key, string value) => Put(key, value);

        public static void Set(string key, bool value) => Put(key, value.ToString());

        public static void Set(string key, int value) => Put(key, value.ToString(CultureInfo.InvariantCulture));

        public static void Set(string key, double value) => Put(key, value.ToString("R", CultureInfo.InvariantCulture));

        public static void Set(string key, float value) => Put(key, value.ToString("R", CultureInfo.InvariantCulture));

        public static void Set(string key, long value) => Put(key, value.ToString(CultureInfo.InvariantCulture));

        public static void Set(string key, DateTime value) => Put(key, value.ToBinary().ToString(CultureInfo.InvariantCulture));

        internal static string GetRaw(string section, string key) => Store.Get(section, key);

        internal static void SetRaw(string section, string key, string value) => Store.Set(section, key, value);

        // As on the phone, a null value removes the key.
        static void Put(string key, string value)
        {
            if (value == null)
                Store.Remove(DefaultSection, key);
            else
                Store.Set(DefaultSection, key, value);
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
