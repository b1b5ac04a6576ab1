// Stands in for the platform half of Xamarin.Essentials 1.8.1: what the real package asks the phone for (where
// the app's files live, the main thread, system dialogs, the network state, the GPS fix) is set here by the
// console device (stubs/FormsDevice); without it the defaults below serve a plain process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    internal static class StandIn
    {
        static string dataDirectory;

        internal static string AppName = Assembly.GetEntryAssembly()?.GetName().Name ?? "app";
        internal static string AppVersion = "1.0";
        internal static string AppBuild = "1";
        internal static string Platform = "Android";

        // ~/.formsdevice/<app> unless FORMSDEVICE_HOME names another base folder.
        internal static string DataDirectory
        {
            get => dataDirectory ??= Path.Combine(Environment.GetEnvironmentVariable("FORMSDEVICE_HOME")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".formsdevice"), AppName);
            set => dataDirectory = value;
        }

        internal static double DisplayWidth = 1080, DisplayHeight = 2340, DisplayDensity = 2.75;
        internal static NetworkAccess NetworkAccess = NetworkAccess.Internet;
        internal static Location Location;

        internal static Func<bool> IsMainThread = () => true;
        internal static Action<Action> Post = action => action();
        internal static Action<string> Print = Console.WriteLine;

        // Shows a system dialog and gives the chosen button, the typed text when no buttons are given,
        // or null when the user cancels. Without a screen nobody can answer: null.
        internal static Func<string, string, string[], Task<string>> Ask = (title, message, buttons) => Task.FromResult<string>(null);

        internal static string PathOf(string name)
        {
            Directory.CreateDirectory(DataDirectory);
            return Path.Combine(DataDirectory, name);
        }
    }

    // A JSON file of named sections of string values, read and written through on every call, so what a test or
    // another process changes in the app's folder is seen.
    internal sealed class JsonStore
    {
        readonly string fileName;

        internal JsonStore(string fileName) => this.fileName = fileName;

        internal string Get(string section, string key) =>
            Use(sections => sections.TryGetValue(section, out var values) && values.TryGetValue(key, out var value) ? value : null, false);

        internal bool Contains(string section, string key) =>
            Use(sections => sections.TryGetValue(section, out var values) && values.ContainsKey(key), false);

        internal void Set(string section, string key, string value) => Use(sections =>
        {
            if (!sections.TryGetValue(section, out var values))
                sections[section] = values = new Dictionary<string, string>();
            values[key] = value;
            return true;
        }, true);

        internal bool Remove(string section, string key) => Use(sections => sections.TryGetValue(section, out var values) && values.Remove(key), true);

        internal void Clear(string section) => Use(sections => sections.Remove(section), true);

        T Use<T>(Func<Dictionary<string, Dictionary<string, string>>, T> use, bool save)
        {
            lock (this)
            {
                var path = StandIn.PathOf(fileName);
                var sections = File.Exists(path)
                    ? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(path))
                    : new Dictionary<string, Dictionary<string, string>>();
                var result = use(sections);
                if (save)
                {
                    File.WriteAllText(path + ".tmp", JsonSerializer.Serialize(sections, new JsonSerializerOptions { WriteIndented = true }));
                    File.Move(path + ".tmp", path, true);
                }
                return result;
            }
        }
    }
}
