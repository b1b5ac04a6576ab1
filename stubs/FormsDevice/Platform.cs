// What a Xamarin.Forms platform (Forms.Init on a phone) gives Xamarin.Forms, for the console device:
// Device.PlatformServices, Device.Info (a phone-sized screen), the system styles and the store of
// Application.Properties.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsDevice
{
    internal sealed class PlatformServices : IPlatformServices
    {
        static readonly HttpClient Http = new HttpClient();
        readonly MainLoop loop;

        internal PlatformServices(MainLoop loop, string runtimePlatform)
        {
            this.loop = loop;
            RuntimePlatform = runtimePlatform;
        }

        public bool IsInvokeRequired => Thread.CurrentThread != loop.Thread;

        /// <summary>
        /// This stub always reports the light theme, unlike a phone, which reports the theme the
        /// user has chosen in the system settings.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform { get; }

        public void BeginInvokeOnMainThread(Action action) => loop.Post(_ => action(), null);

        public Ticker CreateTicker() => new DeviceTicker(loop);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        // Android's sizes in scaled pixels.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Small => 14,
            NamedSize.Medium => 17,
            NamedSize.Large => 22,
            NamedSize.Body => 16,
            NamedSize.Header => 96,
            NamedSize.Title => 24,
            NamedSize.Subtitle => 16,
            NamedSize.Caption => 12,
            _ => targetElementType == typeof(Button) ? 14 : 16,
        };

        /// <summary>
        /// This stub resolves no named color and always gives Color.Default, unlike the Android
        /// platform, which maps names to system colors.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await Http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
                return null;
            return await response.Content.ReadAsStreamAsync(cancellationToken).ConfigureAwait(false);
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStore(Path.Combine(Device.DataDirectory, "isolated"));

        /// <summary>
        /// This stub only prints the address on the console screen, where a phone would open the
        /// address in a browser or another app.
        /// </summary>
        public void OpenUriAction(Uri uri) => Screen.Print($"[browser] {uri.AbsoluteUri}");

        public void StartTimer(TimeSpan interval, Func<bool> callback) => loop.StartTimer(interval, callback);

        public void QuitApplication() => Screen.Quit();

        // Text is measured as characters of half the font size wide, wrapped to the width given.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            var text = (view as Label)?.Text ?? (view as Button)?.Text ?? (view as InputView)?.Text ?? "";
            var fontSize = (view as IFontElement)?.FontSize is double size && size > 0 ? size : 14;
            var width = Math.Max(text.Length, 1) * fontSize / 2;
            var lines = double.IsInfinity(widthConstraint) || widthConstraint <= 0 ? 1 : Math.Ceiling(width / widthConstraint);
            var height = Math.Max(lines, 1) * fontSize * 1.4 + (view is Label ? 0 : 16);
            if (!double.IsInfinity(widthConstraint) && widthConstraint > 0)
                width = Math.Min(width, widthConstraint);
            return new SizeRequest(new Size(width + (view is Label ? 0 : 16), height), new Size(fontSize, fontSize * 1.4));
        }
    }

    internal sealed class ScreenInfo : Xamarin.Forms.Internals.DeviceInfo
    {
        public override Size PixelScreenSize => new Size(StandIn.DisplayWidth, StandIn.DisplayHeight);

        public override Size ScaledScreenSize => new Size(StandIn.DisplayWidth / StandIn.DisplayDensity, StandIn.DisplayHeight / StandIn.DisplayDensity);

        public override double ScalingFactor => StandIn.DisplayDensity;
    }

    // The styles a phone offers as Device.Styles.
    internal sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var dictionary = new ResourceDictionary();
            void Add(string key, NamedSize size)
            {
                var style = new Style(typeof(Label));
                style.Setters.Add(Label.FontSizeProperty, Xamarin.Forms.Device.GetNamedSize(size, typeof(Label)));
                dictionary[key] = style;
            }
            Add(Xamarin.Forms.Device.Styles.BodyStyleKey, NamedSize.Body);
            Add(Xamarin.Forms.Device.Styles.TitleStyleKey, NamedSize.Title);
            Add(Xamarin.Forms.Device.Styles.SubtitleStyleKey, NamedSize.Subtitle);
            Add(Xamarin.Forms.Device.Styles.CaptionStyleKey, NamedSize.Caption);
            Add(Xamarin.Forms.Device.Styles.ListItemTextStyleKey, NamedSize.Default);
            Add(Xamarin.Forms.Device.Styles.ListItemDetailTextStyleKey, NamedSize.Small);
            return dictionary;
        }
    }

    // Application.Properties, kept as JSON in the app's folder (properties.json).
    internal sealed class PropertiesStore : IDeserializer
    {
        static string PathOf => Path.Combine(Device.DataDirectory, "properties.json");

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            IDictionary<string, object> properties = new Dictionary<string, object>();
            // This store keeps types less exactly than the Android platform's own store: a saved
            // int comes back as a long, a float as a double, and any string that parses as a date
            // comes back as a DateTime.
            if (File.Exists(PathOf))
                foreach (var (key, value) in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(PathOf)))
                    properties[key] = value.ValueKind switch
                    {
                        JsonValueKind.String => value.TryGetDateTime(out var date) ? date : value.GetString(),
                        JsonValueKind.True => true,
                        JsonValueKind.False => false,
                        JsonValueKind.Number => value.TryGetInt64(out var number) ? number : value.GetDouble(),
                        JsonValueKind.Null => null,
                        _ => value.GetRawText(),
                    };
            return Task.FromResult(properties);
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            Directory.CreateDirectory(Device.DataDirectory);
            File.WriteAllText(PathOf, JsonSerializer.Serialize(properties.ToDictionary(p => p.Key, p => p.Value), new JsonSerializerOptions { WriteIndented = true }));
            return Task.CompletedTask;
        }
    }

    // The app's isolated storage: a folder under the app's folder.
    internal sealed class FolderStore : IIsolatedStorageFile
    {
        readonly string root;

        internal FolderStore(string root) => this.root = Directory.CreateDirectory(root).FullName;

        string Full(string path) => Path.Combine(root, path.TrimStart('/', '\\'));

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(Full(path), mode, access));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
    }
}
