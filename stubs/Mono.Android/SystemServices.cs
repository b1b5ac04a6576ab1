// Stand-in for the system services Context.GetSystemService hands out: one instance per service name in the
// process, as on a device.
using System.Collections.Generic;
using Android.Content;

namespace Android.App
{
    static class SystemServices
    {
        static readonly Dictionary<string, object> services = new Dictionary<string, object>();

        /// <summary>
        /// The context is ignored and one instance per name is shared process-wide; the platform
        /// instead binds such services as LayoutInflater to the calling context, while here the
        /// inflater always comes from Application.Context.
        /// </summary>
        public static object Get(string name, Context context)
        {
            lock (services)
            {
                if (!services.TryGetValue(name, out var service))
                {
                    service = Create(name);
                    if (service != null) services[name] = service;
                }
                return service;
            }
        }

        static object Create(string name) => name switch
        {
            Context.ActivityService => new ActivityManager(),
            Context.AlarmService => new AlarmManager(),
            Context.NotificationService => new NotificationManager(),
            Context.InputMethodService => new Android.Views.InputMethods.InputMethodManager(),
            Context.PrintService => new Android.Print.PrintManager(),
            Context.PowerService => new Android.OS.PowerManager(),
            Context.AccessibilityService => new Android.Views.Accessibility.AccessibilityManager(),
            Context.DownloadService => new DownloadManager(),
            Context.VibratorService => new Android.OS.Vibrator(),
            Context.ShortcutService => new Android.Content.PM.ShortcutManager(),
            Context.ConnectivityService => new Android.Net.ConnectivityManager(),
            Context.LayoutInflaterService => Android.Views.LayoutInflater.From(Application.Context),
            Context.LocationService => new Android.Locations.LocationManager(),
            Context.SensorService => new Android.Hardware.SensorManager(),
            Context.AccountService => new Android.Accounts.AccountManager(),
            Context.WindowService => new Android.Views.WindowManagerImpl(),
            Context.BluetoothService => new Android.Bluetooth.BluetoothManager(),
            _ => null,
        };
    }
}
