/*
 * Broadcast receiver that passes each received Intent to a callback given at construction and
 * drops the Context. A null callback makes receiving do nothing.
 */
using Android.Content;
using System;

namespace MobileApp.Android.Helpers
{
    class AppBroadcastReceiver : BroadcastReceiver
    {
        Action<Intent> onReceive;

        public AppBroadcastReceiver(Action<Intent> onReceive)
        {
            this.onReceive = onReceive;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            if (onReceive != null)
                onReceive(intent);
        }
    }
}
