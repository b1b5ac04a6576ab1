// Stand-in for the Xam.Plugins.Settings package: app settings kept by key, written from its callers.
using System;
using System.Globalization;
using Plugin.Settings.Abstractions;
using Xamarin.Essentials;

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// Keeps every setting as invariant-culture text in the "Plugin.Settings" preferences store,
    /// with Get parsing it back to the type of the default value. For example 2.5 is stored as
    /// "2.5", and a DateTime is stored in round-trip "O" form.
    /// </summary>
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);

        bool AddOrUpdateValue(string key, string value);

        bool GetValueOrDefault(string key, bool defaultValue);

        bool AddOrUpdateValue(string key, bool value);

        int GetValueOrDefault(string key, int defaultValue);

        bool AddOrUpdateValue(string key, int value);

        double GetValueOrDefault(string key, double defaultValue);

        bool AddOrUpdateValue(string key, double value);

        DateTime GetValueOrDefault(string key, DateTime defaultValue);

        bool AddOrUpdateValue(string key, DateTime value);

        void Remove(string key);
    }
}

namespace Plugin.Settings
{
    /// <summary>
    /// The settings are the device's preferences of the app (Xamarin.Essentials.Preferences), in a store of their
    /// own, as the plugin keeps its own preferences file on the phone.
    /// </summary>
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new DeviceSettings();

        private class DeviceSettings : ISettings
        {
            private const string SharedName = "Plugin.Settings";

            public string GetValueOrDefault(string key, string defaultValue) => Get(key, defaultValue);

            public bool AddOrUpdateValue(string key, string value) => Set(key, value);

            public bool GetValueOrDefault(string key, bool defaultValue) => Get(key, defaultValue);

            public bool AddOrUpdateValue(string key, bool value) => Set(key, value);

            public int GetValueOrDefault(string key, int defaultValue) => Get(key, defaultValue);

            public bool AddOrUpdateValue(string key, int value) => Set(key, value);

            public double GetValueOrDefault(string key, double defaultValue) => Get(key, defaultValue);

            public bool AddOrUpdateValue(string key, double value) => Set(key, value);

            public DateTime GetValueOrDefault(string key, DateTime defaultValue) => Get(key, defaultValue);

            public bool AddOrUpdateValue(string key, DateTime value) => Set(key, value);

            public void Remove(string key) => Preferences.Remove(key, SharedName);

            private static T Get<T>(string key, T defaultValue)
            {
                var text = Preferences.Get(key, null, SharedName);
                if (text == null)
                {
                    return defaultValue;
                }

                if (typeof(T) == typeof(DateTime)) return (T)(object)DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
            }

            private static bool Set<T>(string key, T value)
            {
                string text = value is DateTime date ? date.ToString("O", CultureInfo.InvariantCulture)
                    : value is IFormattable formattable ? formattable.ToString(null, CultureInfo.InvariantCulture)
                    : value?.ToString();
                var old = Preferences.Get(key, null, SharedName);
                Preferences.Set(key, text, SharedName);
                // Returns true only when the stored text changes, so writing the same value again
                // gives false.
                return old != text;
            }
        }
    }
}
