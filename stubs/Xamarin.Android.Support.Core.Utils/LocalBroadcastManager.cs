// Stand-in for Xamarin.Android.Support.Core.Utils: LocalBroadcastManager, in-process broadcasts to the receivers
// registered with it.
using System.Collections.Generic;
using Android.Content;

namespace Android.Support.V4.Content
{
    public class LocalBroadcastManager : Java.Lang.Object
    {
        static readonly LocalBroadcastManager instance = new LocalBroadcastManager();
        readonly List<(BroadcastReceiver receiver, IntentFilter filter)> receivers = new List<(BroadcastReceiver, IntentFilter)>();
        public static LocalBroadcastManager GetInstance(Context context) => instance;
        public void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) { lock (receivers) receivers.Add((receiver, filter)); }
        public void UnregisterReceiver(BroadcastReceiver receiver) { lock (receivers) receivers.RemoveAll(r => r.receiver == receiver); }
        public bool SendBroadcast(Intent intent)
        {
            List<BroadcastReceiver> targets;
            // Receivers run synchronously, matched by action alone; Android runs them later on the
            // main thread, matching the whole filter.
            lock (receivers) targets = receivers.FindAll(r => r.filter.HasAction(intent.Action)).ConvertAll(r => r.receiver);
            foreach (var receiver in targets) receiver.OnReceive(Android.App.Application.Context, intent);
            return targets.Count > 0;
        }
    }
}
