/*
 * Starts the BackgroundReceiver alarm chain after the device boots, including the locked-boot and
 * quick-boot power-on broadcasts, by scheduling its first run ten seconds later.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.App;
using System;
using Xamarin.Forms;
using Android.Net;
using Plugin.LocalNotifications;
using System.Runtime.CompilerServices;
using Android.Icu.Util;

namespace MobileApp.Droid
{
    /// <summary>
    /// DirectBootAware lets the receiver get LOCKED_BOOT_COMPLETED before the user unlocks the
    /// device.
    /// </summary>
    [BroadcastReceiver(Enabled = true, Exported = true, DirectBootAware = true)]
    [IntentFilter(new[] { Intent.ActionBootCompleted, "android.intent.action.LOCKED_BOOT_COMPLETED", "android.intent.action.QUICKBOOT_POWERON", "com.htc.intent.action.QUICKBOOT_POWERON"})]

    public class BootReceiver : BroadcastReceiver
    {

        public override void OnReceive(Context context, Intent intent)
        {
            Forms.Init(context, new Bundle());

            AlarmManager alarmManager = (AlarmManager)context.GetSystemService(Context.AlarmService);

            Intent intentAlarm = new Intent(context, typeof(BackgroundReceiver));

            var epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            TimeSpan timeSpan = (DateTime.UtcNow - epochStart);
            long Millis = (long)timeSpan.TotalMilliseconds;

            // Request code 0 with an explicit BackgroundReceiver intent. Cancelling first drops
            // any alarm already pending for it, and the window lets the alarm fire up to one
            // second late.
            var pendingIntent = PendingIntent.GetBroadcast(context, 0, intentAlarm, PendingIntentFlags.UpdateCurrent);
            alarmManager.Cancel(pendingIntent);

            alarmManager.SetWindow(AlarmType.RtcWakeup, Millis + 10000L, 1000, pendingIntent);
        }
    }
}
