// Stand-in for the Xam.Plugins.Settings package: app settings kept by key, written from its callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);

        bool AddOrUpdateValue(string key, string value);

        bool GetValueOrDefault(string key, bool defaultValue);

        bool AddOrUpdateValue(string key, bool value);

        int GetValueOrDefault(string key, int defaultValue);

        bool AddOrUpdateValue(string key, int value);

        long GetValueOrDefault(string key, long defaultValue);

        bool AddOrUpdateValue(string key, long value);

        double GetValueOrDefault(string key, double defaultValue);

        bool AddOrUpdateValue(string key, double value);

        float GetValueOrDefault(string key, float defaultValue);

        bool AddOrUpdateValue(string key, float value);

        decimal GetValueOrDefault(string key, decimal defaultValue);

        bool AddOrUpdateValue(string key, decimal value);

        DateTime GetValueOrDefault(string key, DateTime defaultValue);

        bool AddOrUpdateValue(string key, DateTime value);

        Guid GetValueOrDefault(string key, Guid defaultValue);

        bool AddOrUpdateValue(string key, Guid value);

        void Remove(string key);
    }
}

namespace Plugin.Settings
{
    /// <summary>
    /// The settings live in a JSON file: the file named by PLUGIN_SETTINGS_FILE, else
    /// settings.json under the user's local application data, in a folder named after the program.
    /// </summary>
    public static class CrossSettings
    {
        private static readonly Lazy<ISettings> current = new Lazy<ISettings>(() => new FileSettings(SettingsFile()));

        public static ISettings Current => current.Value;

        private static string SettingsFile()
        {
            var file = Environment.GetEnvironmentVariable("PLUGIN_SETTINGS_FILE");
            if (!string.IsNullOrEmpty(file))
            {
                return file;
            }

            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
                "Plugin.Settings", AppDomain.CurrentDomain.FriendlyName);
            return Path.Combine(folder, "settings.json");
        }

        private class FileSettings : ISettings
        {
            private readonly object locker = new object();
            private readonly string file;
            private readonly Dictionary<string, string> values;

            public FileSettings(string file)
            {
                this.file = file;
                values = File.Exists(file)
                    ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) ?? new Dictionary<string, string>()
                    : new Dictionary<string, string>();
            }

            public string GetValueOrDefault(string key, string defaultValue) => Get(key, defaultValue);

            public bool AddOrUpdateValue(string key, string value) => Set(key, value);

            public bool GetValueOrDefault(string key, bool defaultValue) => Get(key, defaultValue);

            public bool AddOrUpdateValue(string key, bool value) => Set(key, value);

            public int GetValueOrDefault(string key, int defaultValue) => Get(key, defaultValue);

            public bool AddOrUpdateValue(string key, int value) => Set(key, value);

            public long GetValueOrDefault(string key, long defaultValue) => Get(key, defaultValue);

            public bool AddOrUpdateValue(string key, long value) => Set(key, value);

            public double GetValueOrDefault(string key, double defaultValue) => Get(key, defaultValue);

            public bool AddOrUpdateValue(string key, double value) => Set(key, value);

            public float GetValueOrDefault(string key, float defaultValue) => Get(key, defaultValue);

            public bool AddOrUpdateValue(string key, float value) => Set(key, value);

            public decimal GetValueOrDefault(string key, decimal defaultValue) => Get(key, defaultValue);

            public bool AddOrUpdateValue(string key, decimal value) => Set(key, value);

            public DateTime GetValueOrDefault(string key, DateTime defaultValue) => Get(key, defaultValue);

            public bool AddOrUpdateValue(string key, DateTime value) => Set(key, value);

            public Guid GetValueOrDefault(string key, Guid defaultValue) => Get(key, defaultValue);

            public bool AddOrUpdateValue(string key, Guid value) => Set(key, value);

            private T Get<T>(string key, T defaultValue)
            {
                lock (locker)
                {
                    if (!values.TryGetValue(key, out var text) || text == null)
                    {
                        return defaultValue;
                    }

                    var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                    if (type == typeof(string)) return (T)(object)text;
                    if (type == typeof(DateTime)) return (T)(object)DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                    if (type == typeof(Guid)) return (T)(object)Guid.Parse(text);
                    return (T)Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
                }
            }

            private bool Set<T>(string key, T value)
            {
                lock (locker)
                {
                    string text = value is DateTime date ? date.ToString("O", CultureInfo.InvariantCulture)
                        : value is IFormattable formattable ? formattable.ToString(null, CultureInfo.InvariantCulture)
                        : value?.ToString();
                    values.TryGetValue(key, out var old);
                    values[key] = text;
                    Save();
                    return old != text;
                }
            }

            public void Remove(string key)
            {
                lock (locker)
                {
                    if (values.Remove(key))
                    {
                        Save();
                    }
                }
            }

            private void Save()
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
                File.WriteAllText(file, JsonSerializer.Serialize(values.ToDictionary(p => p.Key, p => p.Value)));
            }
        }
    }
}
