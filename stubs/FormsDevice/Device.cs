// The console device for Xamarin.Forms apps (stands in for the phone and its platform: Forms.Init,
// Xamarin.Essentials' platform part, the push service). Init before the app's App is created, then
// Screen.Run shows the app. Everything the device keeps for an app lives in ~/.formsdevice/<app>
// (FORMSDEVICE_HOME names another base folder): preferences.json, securestorage.json, permissions.json,
// properties.json, device.json, files/, cache/ and isolated/. FORMSDEVICE_LOCATION ("lat,lon") sets a GPS fix.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsDevice
{
    public static class Device
    {
        static readonly Dictionary<string, string> Identity = new Dictionary<string, string>();

        internal static MainLoop Loop { get; private set; }

        public static string DataDirectory => StandIn.DataDirectory;

        // The app's version as AppInfo reports it (default: the host assembly's version).
        public static string AppVersion
        {
            get => StandIn.AppVersion;
            set => StandIn.AppVersion = value;
        }

        // This device's id for the app and its push token, made on first use and kept in device.json.
        public static string DeviceId => IdentityValue("deviceId", () => Guid.NewGuid().ToString("N"));

        // Whether the device is locked with a passcode (FORMSDEVICE_PASSCODE=off: it is not).
        public static bool HasPasscode => !string.Equals(Environment.GetEnvironmentVariable("FORMSDEVICE_PASSCODE"), "off", StringComparison.OrdinalIgnoreCase);

        public static string PushToken => IdentityValue("pushToken", () => Convert.ToHexString(RandomNumberGenerator.GetBytes(32)).ToLowerInvariant());

        // A push notification reaching the device (the `push` command, or Push from a host), raised on the main thread.
        public static event Action<IDictionary<string, string>> PushReceived;

        // Makes the calling thread the device's main thread and sets up what Xamarin.Forms and Xamarin.Essentials
        // need from a platform. platform is what Device.RuntimePlatform and DeviceInfo.Platform report; flags are
        // the experimental flags a platform head would pass to Forms.SetFlags.
        public static void Init(string appName, string platform = Xamarin.Forms.Device.Android, params string[] flags)
        {
            if (string.IsNullOrWhiteSpace(appName))
                throw new ArgumentNullException(nameof(appName));
            StandIn.AppName = appName;
            StandIn.DataDirectory = null;
            StandIn.Platform = platform;
            var version = Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(1, 0);
            StandIn.AppVersion = version.ToString(3);
            StandIn.AppBuild = Math.Max(version.Revision, 1).ToString();
            Identity.Clear();
            VersionTracking.Restart();

            Loop = new MainLoop();
            SynchronizationContext.SetSynchronizationContext(Loop);
            StandIn.IsMainThread = () => Thread.CurrentThread == Loop.Thread;
            StandIn.Post = action => Loop.Post(_ => action(), null);
            StandIn.Print = Screen.Print;
            StandIn.Ask = (title, message, buttons) => Screen.Ask(title, message, buttons);
            if (Environment.GetEnvironmentVariable("FORMSDEVICE_LOCATION") is string location && location.Contains(','))
                SetLocation(double.Parse(location.Split(',')[0], CultureInfo.InvariantCulture), double.Parse(location.Split(',')[1], CultureInfo.InvariantCulture));

            Xamarin.Forms.Device.PlatformServices = new PlatformServices(Loop, platform);
            Xamarin.Forms.Device.Info = new ScreenInfo();
            Xamarin.Forms.Device.SetIdiom(TargetIdiom.Phone);
            Xamarin.Forms.Device.SetFlags(flags ?? Array.Empty<string>());
            LoadReferencedAssemblies(Assembly.GetEntryAssembly());
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<IDeserializer, PropertiesStore>();
        }

        // For a host without a screen (a test): runs work with the calling thread as the device's main thread,
        // running the main loop until the work has finished and the app is idle, as the screen waits after a
        // command. What the work, or the app's work queued meanwhile, throws is thrown here.
        public static void Run(Func<Task> work)
        {
            var loop = Loop ?? throw new InvalidOperationException("FormsDevice.Device.Init must be called first.");
            var context = SynchronizationContext.Current;
            var (thread, onError, mark) = (loop.Thread, loop.OnError, MainLoop.AppWork.Value);
            var errors = new List<Exception>();
            loop.Thread = Thread.CurrentThread;
            MainLoop.AppWork.Value = loop;
            loop.OnError = errors.Add;
            SynchronizationContext.SetSynchronizationContext(loop);
            try
            {
                var task = work();
                while (!task.IsCompleted)
                    loop.RunOne(TimeSpan.FromMilliseconds(20));
                Screen.Settle(loop);
                task.GetAwaiter().GetResult();
                if (errors.Count > 0)
                    ExceptionDispatchInfo.Throw(errors[0]);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
                (loop.Thread, loop.OnError, MainLoop.AppWork.Value) = (thread, onError, mark);
            }
        }

        // For a platform joined to the device (the Android heads' Xamarin.Forms platform): an element comes on a page the
        // screen shows for the first time (the platform makes its renderer); RendererLines gives the lines of what the
        // renderer of a custom view draws, which the screen shows for it (ScreenWalker).
        public static event Action<VisualElement> ElementShown;

        public static Func<VisualElement, IEnumerable<(string Text, Action Tap, Action<string> Type, Action<string> Pick)>> RendererLines { get; set; }

        internal static void OnElementShown(VisualElement element) => ElementShown?.Invoke(element);

        // A new GPS fix (for a platform joined to the device, as the Android heads' location manager).
        public static event Action<double, double> LocationChanged;

        // The GPS fix the device reports through Geolocation.
        public static void SetLocation(double latitude, double longitude)
        {
            StandIn.Location = new Location(latitude, longitude);
            LocationChanged?.Invoke(latitude, longitude);
        }

        // Switches the device's network on or off; Connectivity.ConnectivityChanged tells the app.
        public static void SetOnline(bool online) => Connectivity.Change(online ? NetworkAccess.Internet : NetworkAccess.None);

        public static void Push(IDictionary<string, string> data)
        {
            Screen.Print($"[push] {string.Join(", ", data.Select(p => $"{p.Key}={p.Value}"))}");
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => PushReceived?.Invoke(data));
        }

        // A phone loads all of the app's assemblies before Forms looks for [assembly: Dependency] and XAML
        // namespaces; here they load on first use, so the app's references are loaded up front.
        static void LoadReferencedAssemblies(Assembly root)
        {
            var seen = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
            var pending = new Stack<Assembly>(new[] { root }.Where(a => a != null));
            while (pending.Count > 0)
                foreach (var name in pending.Pop().GetReferencedAssemblies())
                {
                    if (!seen.Add(name.Name) || name.Name.StartsWith("System", StringComparison.Ordinal) || name.Name.StartsWith("Microsoft", StringComparison.Ordinal))
                        continue;
                    try
                    {
                        pending.Push(Assembly.Load(name));
                    }
                    catch (Exception e) when (e is IOException || e is BadImageFormatException)
                    {
                    }
                }
        }

        static string IdentityValue(string key, Func<string> make)
        {
            lock (Identity)
            {
                var path = Path.Combine(DataDirectory, "device.json");
                if (Identity.Count == 0 && File.Exists(path))
                    foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)))
                        Identity[pair.Key] = pair.Value;
                if (!Identity.TryGetValue(key, out var value))
                {
                    Identity[key] = value = make();
                    Directory.CreateDirectory(DataDirectory);
                    File.WriteAllText(path, JsonSerializer.Serialize(Identity));
                }
                return value;
            }
        }
    }
}
