// Stand-in for the Android system around an app: what the platform would do with started activities and
// services, broadcasts, permissions and system services. No device is rebuilt; intents are recorded and
// broadcasts reach the receivers registered in this process.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;

namespace Android.App
{
    /// <summary>The stand-in device of this process: what the system was asked to do, for hosts and tests to read.</summary>
    public sealed class AndroidDevice
    {
        public static AndroidDevice Current => Application.Device;

        /// <summary>The activity last created or resumed and not yet destroyed.</summary>
        public Activity ForegroundActivity { get; internal set; }

        readonly List<(BroadcastReceiver receiver, IntentFilter filter)> receivers = new List<(BroadcastReceiver, IntentFilter)>();
        public readonly List<Intent> StartedActivities = new List<Intent>();
        public readonly List<Intent> StartedServices = new List<Intent>();

        public void StartActivity(Context from, Intent intent) { lock (this) StartedActivities.Add(intent); }

        public ComponentName StartService(Context from, Intent intent)
        {
            lock (this) StartedServices.Add(intent);
            return intent.Component;
        }

        public bool StopService(Intent intent) { lock (this) return StartedServices.RemoveAll(i => i.ComponentType == intent.ComponentType) > 0; }

        public void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) { lock (this) receivers.Add((receiver, filter)); }
        public void UnregisterReceiver(BroadcastReceiver receiver) { lock (this) receivers.RemoveAll(r => r.receiver == receiver); }

        public void SendBroadcast(Context from, Intent intent)
        {
            List<BroadcastReceiver> targets;
            lock (this) targets = receivers.FindAll(r => r.filter.HasAction(intent.Action)).ConvertAll(r => r.receiver);
            foreach (var receiver in targets) receiver.OnReceive(from, intent);
        }

        public Permission CheckPermission(string permission) => Permission.Granted;

        /// <summary>The system's own dialogs (the biometric prompt): the device's screen shows the title and message and
        /// gives the button chosen, null when the user goes back; without a screen nobody answers.</summary>
        public Func<string, string, string[], System.Threading.Tasks.Task<string>> SystemDialog { get; set; } =
            (title, message, buttons) => System.Threading.Tasks.Task.FromResult<string>(null);

        /// <summary>What the system puts before the user over the app's window: a toast, a notification posted, a
        /// dialog shown (for a device whose screen draws the app's pages with another toolkit).</summary>
        public event Action<Java.Lang.Object> Shown;

        internal void Show(Java.Lang.Object shown) => Shown?.Invoke(shown);

        /// <summary>The battery level, in percent: the stand-in device runs on a full battery.</summary>
        public int BatteryLevel { get; set; } = 100;

        /// <summary>The sticky ACTION_BATTERY_CHANGED broadcast: level out of a scale of 100.</summary>
        public Intent BatteryStatus()
        {
            var status = new Intent(Intent.ActionBatteryChanged);
            status.PutExtra(Android.OS.BatteryManager.ExtraLevel, BatteryLevel);
            status.PutExtra(Android.OS.BatteryManager.ExtraScale, 100);
            return status;
        }
    }
}
