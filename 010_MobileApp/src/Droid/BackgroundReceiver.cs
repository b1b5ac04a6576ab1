/*
 * Runs from an alarm and also on airplane-mode or battery broadcasts: it re-arms its own next run,
 * then asks AppSetting to check the token of every stored login. The alarm chain starts with the
 * first alarm BootReceiver schedules. Each run cancels and reschedules the next alarm before any
 * database work, so a failure in the login loop does not stop the chain. A partial wake lock and
 * GoAsync keep the CPU and the broadcast alive across the awaits until both are released at the
 * end.
 */
using AndroidX.Core.App;
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Util;
using System;
using Android.Runtime;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Collections.Generic;
using static MobileApp.Entity;
using Plugin.LocalNotifications;
using SQLite;
using Android.Views;
using System.Linq;

namespace MobileApp.Droid
{
    [BroadcastReceiver(Enabled = true, Exported = true)]
    [IntentFilter(new[] { Intent.ActionAirplaneModeChanged, Intent.CategoryDefault, Intent.ActionBatteryChanged})]

    public class BackgroundReceiver : BroadcastReceiver
    {
        // Being async void, the method returns to the system at its first await;
        // pendingResult.Finish at the end is what marks the broadcast as done.
        public async override void OnReceive(Context context, Intent intent)
        {
            var powerManager = (PowerManager)context.GetSystemService(Context.PowerService);
            var wakeLock = powerManager.NewWakeLock(WakeLockFlags.Partial, "BackgroundReceiver");
            wakeLock.Acquire();
            var pendingResult = GoAsync();

            var manager = (AlarmManager)context.GetSystemService(Context.AlarmService);

            var epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            TimeSpan timeSpan = (DateTime.UtcNow - epochStart);
            // Wall-clock milliseconds since the Unix epoch, the time base that RtcWakeup alarms
            // use.
            long Millis = (long)timeSpan.TotalMilliseconds;

            PendingIntent pendingIntent;
            // Reuses the intent that triggered this call, with request code 0 and UpdateCurrent,
            // so the cancel drops any pending alarm matching it and the new alarm targets the same
            // receiver.
            pendingIntent = PendingIntent.GetBroadcast(context, 0, intent, PendingIntentFlags.UpdateCurrent);
            manager.Cancel(pendingIntent);

            DateTime now = DateTime.Now;

            TimeSpan todayNow = new TimeSpan(0, now.Hour, now.Minute, now.Second, now.Millisecond);
            TimeSpan stopTime = new TimeSpan(23, 00, 00);
            TimeSpan startTime = new TimeSpan(06, 00, 01);

            var time = startTime.Subtract(stopTime);
            var outTime = new TimeSpan(0);

            if (todayNow.Hours >= stopTime.Hours) outTime = new TimeSpan(24, 0, 0);

            // Time left until 06:00:01. At 23:30 the 24-hour correction applies: -16:59:59 -
            // 0:30:00 + 24:00:00 = 6:30:01. At 02:00 it does not: -16:59:59 - (-21:00:00) =
            // 4:00:01.
            var intervalTime = (time - (todayNow - stopTime) + outTime);

            // From 23:00 through 05:59 the next run waits for the morning start. At any other hour
            // it runs again in 300 000 ms (five minutes). Both cases use a one-second window.
            if (now.Hour == stopTime.Hours || now.Hour < startTime.Hours)
            {
                long interval = (intervalTime.Ticks / TimeSpan.TicksPerMillisecond);

                manager.SetWindow(AlarmType.RtcWakeup, Millis + interval, 1000, pendingIntent);
            }
            else
            {
                manager.SetWindow(AlarmType.RtcWakeup, Millis + (1000L * 300L), 1000, pendingIntent);
            }

            try
            {
                // Forms is initialized here because the receiver runs outside any activity.
                Forms.Init(context, new Bundle());

                // GetTableInfo returns no columns when the Logins table does not exist, so a
                // database without it skips the whole loop.
                List<SQLiteConnection.ColumnInfo> res = AppSetting.Get.dbClass.GetTableInfo("Logins");

                if (res.Any())
                {
                    var entries = await AppSetting.Get.dbClassAsync.Table<Logins>().ToArrayAsync();

                    if (entries.Count() > 0)
                    {
                        foreach (var login in entries)
                        {
                            var tokens = await AppSetting.Get.CheckUpdateToken(login.Login, login.Password, login.Token);

                            // A non-null result sets callPushService and stores the tokens in the
                            // Push table; null leaves both untouched.
                            if (tokens != null)
                            {
                                AppSetting.callPushService = true;

                                await AppSetting.Get.UpdateTable(new Push(), new Dictionary<string, string> { { "tokens", tokens } });
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }

            // Also reached after the catch, so the wake lock and the pending broadcast are
            // released whether the login loop succeeds or throws.
            wakeLock.Release();
            pendingResult.Finish();
        }
       
    }
}
