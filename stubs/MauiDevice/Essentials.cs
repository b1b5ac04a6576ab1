// The console device's part of MAUI Essentials (what the package's net10.0 build leaves to a platform and throws
// for): preferences and secure storage as JSON files in the device's folder for the app, the app's folders beside
// them, the network state (the `network` command switches it), this device's and the app's info, and the other
// apps the phone would open (browser, launcher, share sheet), printed on the screen; addresses from the device's
// address list (geocoding); the GPS fix the `locate` command sets (geolocation); the camera and gallery (an image
// file whose path is typed).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Media;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace MauiDevice
{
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

        internal string Path => System.IO.Path.Combine(Directory.CreateDirectory(Device.DataDirectory).FullName, fileName);

        T Use<T>(Func<Dictionary<string, Dictionary<string, string>>, T> use, bool save)
        {
            lock (this)
            {
                var path = Path;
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

    // Each shared name is a section of preferences.json (another preferences file on the phone). Values are kept as
    // invariant text, dates as their binary form as MAUI keeps them; a value stored under another type reads as
    // the default, and a null value removes the key.
    internal sealed class DevicePreferences : IPreferences
    {
        readonly JsonStore store = new JsonStore("preferences.json");

        public bool ContainsKey(string key, string sharedName = null) => store.Contains(sharedName ?? "", key);

        public void Remove(string key, string sharedName = null) => store.Remove(sharedName ?? "", key);

        public void Clear(string sharedName = null) => store.Clear(sharedName ?? "");

        public void Set<T>(string key, T value, string sharedName = null)
        {
            if (value == null)
                store.Remove(sharedName ?? "", key);
            else
                store.Set(sharedName ?? "", key, value switch
                {
                    DateTime date => date.ToBinary().ToString(CultureInfo.InvariantCulture),
                    DateTimeOffset offset => offset.ToString("O", CultureInfo.InvariantCulture),
                    IFormattable formattable => formattable.ToString(null, CultureInfo.InvariantCulture),
                    _ => value.ToString(),
                });
        }

        public T Get<T>(string key, T defaultValue, string sharedName = null)
        {
            var text = store.Get(sharedName ?? "", key);
            if (text == null)
                return defaultValue;
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            try
            {
                return (T)(type == typeof(DateTime) ? DateTime.FromBinary(long.Parse(text, CultureInfo.InvariantCulture))
                    : type == typeof(DateTimeOffset) ? DateTimeOffset.Parse(text, CultureInfo.InvariantCulture)
                    : Convert.ChangeType(text, type, CultureInfo.InvariantCulture));
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                return defaultValue;
            }
        }
    }

    // Kept in a file of its own under the app's folder, readable by the user only.
    internal sealed class DeviceSecureStorage : ISecureStorage
    {
        const string Section = "secure";
        readonly JsonStore store = new JsonStore("securestorage.json");

        public Task<string> GetAsync(string key) => Task.FromResult(store.Get(Section, Key(key)));

        public Task SetAsync(string key, string value)
        {
            store.Set(Section, Key(key), value ?? throw new ArgumentNullException(nameof(value)));
            if (!OperatingSystem.IsWindows())
                File.SetUnixFileMode(store.Path, UnixFileMode.UserRead | UnixFileMode.UserWrite);
            return Task.CompletedTask;
        }

        public bool Remove(string key) => store.Remove(Section, Key(key));

        public void RemoveAll() => store.Clear(Section);

        static string Key(string key) => string.IsNullOrWhiteSpace(key) ? throw new ArgumentNullException(nameof(key)) : key;
    }

    // The app's folders under the device's folder; the app package's files are those beside the host program.
    internal sealed class DeviceFileSystem : IFileSystem
    {
        public string CacheDirectory => Directory.CreateDirectory(Path.Combine(Device.DataDirectory, "cache")).FullName;

        public string AppDataDirectory => Directory.CreateDirectory(Path.Combine(Device.DataDirectory, "files")).FullName;

        public Task<Stream> OpenAppPackageFileAsync(string filename) => Task.FromResult<Stream>(File.OpenRead(PackagePath(filename)));

        public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(File.Exists(PackagePath(filename)));

        static string PackagePath(string filename) => Path.Combine(AppContext.BaseDirectory, filename ?? throw new ArgumentNullException(nameof(filename)));
    }

    internal sealed class DeviceConnectivity : IConnectivity
    {
        NetworkAccess access = NetworkAccess.Internet;

        public NetworkAccess NetworkAccess => access;

        public IEnumerable<ConnectionProfile> ConnectionProfiles => access == NetworkAccess.None ? Enumerable.Empty<ConnectionProfile>() : new[] { ConnectionProfile.WiFi };

        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        internal void Change(NetworkAccess value)
        {
            if (access == value)
                return;
            access = value;
            ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs(access, ConnectionProfiles));
        }
    }

    // A virtual Android phone on this machine's OS version.
    internal sealed class DeviceInformation : IDeviceInfo
    {
        public string Model => "MauiDevice";

        public string Manufacturer => "MauiDevice";

        public string Name => Environment.MachineName;

        public string VersionString => Environment.OSVersion.Version.ToString();

        public Version Version => Environment.OSVersion.Version;

        public DevicePlatform Platform => DevicePlatform.Android;

        public DeviceIdiom Idiom => DeviceIdiom.Phone;

        public DeviceType DeviceType => DeviceType.Virtual;
    }

    // The app is the host program: its name is the one given to Device.Init, its version the host assembly's.
    internal sealed class ApplicationInformation : IAppInfo
    {
        static Version AssemblyVersion => Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(1, 0);

        public string PackageName => "device." + Device.AppName.ToLowerInvariant();

        public string Name => Device.AppName;

        public string VersionString => AssemblyVersion.ToString(3);

        public Version Version => AssemblyVersion;

        public string BuildString => Math.Max(AssemblyVersion.Revision, 1).ToString(CultureInfo.InvariantCulture);

        public AppTheme RequestedTheme => AppTheme.Light;

        public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;

        public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;

        public void ShowSettingsUI() => Screen.Print($"[settings] {Name}");
    }

    // The phone has no other apps here: what would open in one is printed.
    internal sealed class OtherApps : ILauncher, IBrowser, IShare
    {
        public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(uri != null);

        public Task<bool> OpenAsync(Uri uri) => Print("launcher", uri?.OriginalString ?? throw new ArgumentNullException(nameof(uri)));

        public Task<bool> OpenAsync(OpenFileRequest request) => Print("open", request.File.FullPath);

        public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);

        public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options) => Print("browser", uri?.AbsoluteUri ?? throw new ArgumentNullException(nameof(uri)));

        public Task RequestAsync(ShareTextRequest request) => Print("share", string.Join(" ", new[] { request.Title, request.Text, request.Uri }.Where(s => !string.IsNullOrEmpty(s))));

        public Task RequestAsync(ShareFileRequest request) => Print("share", $"{request.Title} {request.File.FullPath}".Trim());

        public Task RequestAsync(ShareMultipleFilesRequest request) => Print("share", $"{request.Title} {string.Join(", ", request.Files.Select(f => f.FullPath))}".Trim());

        static Task<bool> Print(string app, string what)
        {
            Screen.Print($"[{app}] {what}");
            return Task.FromResult(true);
        }
    }

    // Address lookups against the small address list this device holds: the file FORMSDEVICE_ADDRESSES names, one
    // address a line as "latitude;longitude;address" (lines starting with # are skipped). An address is found by
    // its text (whole text first, then the addresses holding the text asked for), a position gives the address
    // nearest to it. No list, no match.
    internal sealed class DeviceGeocoding : IGeocoding
    {
        public Task<IEnumerable<Location>> GetLocationsAsync(string address)
        {
            var wanted = (address ?? string.Empty).Trim();
            return Task.FromResult<IEnumerable<Location>>(Addresses()
                .Where(a => wanted.Length > 0 && a.Address.Contains(wanted, StringComparison.OrdinalIgnoreCase))
                .OrderBy(a => string.Equals(a.Address, wanted, StringComparison.OrdinalIgnoreCase) ? 0 : 1)
                .Select(a => a.Location).ToList());
        }

        public Task<IEnumerable<Placemark>> GetPlacemarksAsync(double latitude, double longitude)
        {
            var position = new Location(latitude, longitude);
            return Task.FromResult<IEnumerable<Placemark>>(Addresses()
                .OrderBy(a => Location.CalculateDistance(a.Location, position, DistanceUnits.Kilometers)).Take(1)
                .Select(a => new Placemark { Location = a.Location, FeatureName = a.Address }).ToList());
        }

        static IEnumerable<(Location Location, string Address)> Addresses()
        {
            var file = Environment.GetEnvironmentVariable("FORMSDEVICE_ADDRESSES");
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
                yield break;
            foreach (var line in File.ReadAllLines(file))
            {
                var parts = line.Split(';', 3);
                if (!line.StartsWith('#') && parts.Length == 3
                    && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude)
                    && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude))
                    yield return (new Location(latitude, longitude), parts[2].Trim());
            }
        }
    }

    // The GPS fix: none until the `locate` command sets one; each new fix reaches the listener while it listens.
    internal sealed class DeviceGeolocation : IGeolocation
    {
        Location location;

        public bool IsListeningForeground { get; private set; }

        public bool IsEnabled => true;

        public event EventHandler<GeolocationLocationChangedEventArgs> LocationChanged;

        // Listening never fails on this device.
        public event EventHandler<GeolocationListeningFailedEventArgs> ListeningFailed { add { } remove { } }

        internal void Set(Location fix)
        {
            location = fix;
            if (IsListeningForeground)
                LocationChanged?.Invoke(this, new GeolocationLocationChangedEventArgs(fix));
        }

        public Task<Location> GetLastKnownLocationAsync() => Task.FromResult(location);

        public Task<Location> GetLocationAsync(GeolocationRequest request, System.Threading.CancellationToken cancelToken) => Task.FromResult(location);

        public Task<bool> StartListeningForegroundAsync(GeolocationListeningRequest request)
        {
            IsListeningForeground = true;
            return Task.FromResult(true);
        }

        public void StopListeningForeground() => IsListeningForeground = false;
    }

    // The camera and the gallery of the console device: a photo is an image file whose path is typed in a dialog
    // (nothing typed, or a path that names no file: cancelled), as on the Xamarin.Forms device. MAUI's FileResult has
    // no platform part to read it on plain net10.0: the device patches it in (Lib.Harmony) to read the file from this
    // machine.
    internal sealed class DeviceCamera : IMediaPicker
    {
        static DeviceCamera() => new HarmonyLib.Harmony("MauiDevice.Files").Patch(HarmonyLib.AccessTools.Method(typeof(FileBase), "PlatformOpenReadAsync"),
            new HarmonyLib.HarmonyMethod(typeof(DeviceCamera), nameof(OpenRead)));

        static bool OpenRead(FileBase __instance, ref Task<Stream> __result)
        {
            __result = Task.FromResult<Stream>(File.OpenRead(__instance.FullPath));
            return false;
        }

        public bool IsCaptureSupported => true;

        public Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null) => Ask("Pick a photo");

        public async Task<List<FileResult>> PickPhotosAsync(MediaPickerOptions options = null) =>
            await PickPhotoAsync(options) is FileResult photo ? new List<FileResult> { photo } : new List<FileResult>();

        public Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null) => Ask("Take a photo (the path of an image file)");

        public Task<FileResult> PickVideoAsync(MediaPickerOptions options = null) => Ask("Pick a video");

        public async Task<List<FileResult>> PickVideosAsync(MediaPickerOptions options = null) =>
            await PickVideoAsync(options) is FileResult video ? new List<FileResult> { video } : new List<FileResult>();

        public Task<FileResult> CaptureVideoAsync(MediaPickerOptions options = null) => Ask("Record a video (the path of a video file)");

        static async Task<FileResult> Ask(string title)
        {
            var path = (await Screen.Ask(title, "Type the path of the file"))?.Trim();
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return null;
            return new FileResult(Path.GetFullPath(path));
        }
    }
}
