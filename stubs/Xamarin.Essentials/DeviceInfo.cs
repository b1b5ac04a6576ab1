// Stands in for Xamarin.Essentials 1.8.1 DeviceInfo, AppInfo, VersionTracking, DeviceDisplay, MainThread and
// Connectivity: the console device is a virtual phone of the platform FormsDevice names (Android unless told
// otherwise) on this machine's OS version, with a phone-sized display.
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class DeviceInfo
    {
        /// <summary>
        /// Model and Manufacturer are fixed here, where the real properties report the device's own
        /// values.
        /// </summary>
        public static string Model => "FormsDevice";

        public static string Manufacturer => "FormsDevice";

        public static string Name => Environment.MachineName;

        public static string VersionString => Environment.OSVersion.Version.ToString();

        public static Version Version => Environment.OSVersion.Version;

        public static DevicePlatform Platform => new DevicePlatform(StandIn.Platform);

        public static DeviceIdiom Idiom => DeviceIdiom.Phone;

        public static DeviceType DeviceType => DeviceType.Virtual;
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string name;

        internal DevicePlatform(string name) => this.name = name;

        public static DevicePlatform Android => new DevicePlatform("Android");

        public static DevicePlatform iOS => new DevicePlatform("iOS");

        public static DevicePlatform UWP => new DevicePlatform("UWP");

        public bool Equals(DevicePlatform other) => string.Equals(name, other.name, StringComparison.Ordinal);

        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);

        public override int GetHashCode() => name?.GetHashCode() ?? 0;

        public override string ToString() => name ?? string.Empty;

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);

        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    public readonly struct DeviceIdiom : IEquatable<DeviceIdiom>
    {
        readonly string name;

        DeviceIdiom(string name) => this.name = name;

        public static DeviceIdiom Phone => new DeviceIdiom("Phone");

        public static DeviceIdiom Tablet => new DeviceIdiom("Tablet");

        public bool Equals(DeviceIdiom other) => string.Equals(name, other.name, StringComparison.Ordinal);

        public override bool Equals(object obj) => obj is DeviceIdiom other && Equals(other);

        public override int GetHashCode() => name?.GetHashCode() ?? 0;

        public override string ToString() => name ?? string.Empty;

        public static bool operator ==(DeviceIdiom left, DeviceIdiom right) => left.Equals(right);

        public static bool operator !=(DeviceIdiom left, DeviceIdiom right) => !left.Equals(right);
    }

    /// <summary>
    /// The real enum also has Unknown as 0, missing here, so default(DeviceType) names no member in
    /// this stub.
    /// </summary>
    public enum DeviceType
    {
        Physical = 1,
        Virtual = 2
    }

    public static class AppInfo
    {
        public static string Name => StandIn.AppName;

        public static string VersionString => StandIn.AppVersion;

        public static string BuildString => StandIn.AppBuild;
    }

    // The versions and builds this app has been launched with, kept in the preferences file as the real
    // package does; the current launch is recorded on first use.
    public static class VersionTracking
    {
        const string Section = "xamarin.essentials.versiontracking";
        static Lazy<bool> FirstLaunchForVersion = new Lazy<bool>(Track);

        // A new launch of the app (the device started again).
        internal static void Restart() => FirstLaunchForVersion = new Lazy<bool>(Track);

        public static bool IsFirstLaunchForCurrentVersion => FirstLaunchForVersion.Value;

        public static string CurrentVersion => AppInfo.VersionString;

        static bool Track()
        {
            var versions = (Preferences.Get("VersionTracking.Versions", null, Section) ?? "").Split('|', StringSplitOptions.RemoveEmptyEntries).ToList();
            var builds = (Preferences.Get("VersionTracking.Builds", null, Section) ?? "").Split('|', StringSplitOptions.RemoveEmptyEntries).ToList();
            var first = !versions.Contains(CurrentVersion);
            if (first)
                Preferences.Set("VersionTracking.Versions", string.Join("|", versions.Append(CurrentVersion)), Section);
            if (!builds.Contains(AppInfo.BuildString))
                Preferences.Set("VersionTracking.Builds", string.Join("|", builds.Append(AppInfo.BuildString)), Section);
            return first;
        }
    }

    public static class DeviceDisplay
    {
        /// <summary>
        /// This DisplayInfo has no Rotation or RefreshRate, which the real struct also carries.
        /// </summary>
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(StandIn.DisplayWidth, StandIn.DisplayHeight, StandIn.DisplayDensity,
            StandIn.DisplayWidth <= StandIn.DisplayHeight ? DisplayOrientation.Portrait : DisplayOrientation.Landscape);
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density, DisplayOrientation orientation)
        {
            Width = width;
            Height = height;
            Density = density;
            Orientation = orientation;
        }

        public double Width { get; }

        public double Height { get; }

        public double Density { get; }

        public DisplayOrientation Orientation { get; }
    }

    /// <summary>
    /// Unknown (0) of the real enum is missing, so default(DisplayOrientation) names no member
    /// here.
    /// </summary>
    public enum DisplayOrientation
    {
        Portrait = 1,
        Landscape = 2
    }

    public static class MainThread
    {
        public static bool IsMainThread => StandIn.IsMainThread();

        // Runs at once when already on the main thread, as on the phone; else queued to it.
        public static void BeginInvokeOnMainThread(Action action)
        {
            if (IsMainThread)
                action();
            else
                StandIn.Post(action);
        }
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => StandIn.NetworkAccess;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        // The device switches the network; listeners hear it on the main thread.
        internal static void Change(NetworkAccess access)
        {
            if (StandIn.NetworkAccess == access)
                return;
            StandIn.NetworkAccess = access;
            MainThread.BeginInvokeOnMainThread(() => ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(access)));
        }
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        internal ConnectivityChangedEventArgs(NetworkAccess access) => NetworkAccess = access;

        public NetworkAccess NetworkAccess { get; }
    }

    /// <summary>
    /// Unknown (0) and Local (2) of the real enum are missing, so default(NetworkAccess) names no
    /// member here.
    /// </summary>
    public enum NetworkAccess
    {
        None = 1,
        ConstrainedInternet = 3,
        Internet = 4
    }
}
