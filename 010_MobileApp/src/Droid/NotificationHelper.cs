/*
 * Dependency service that posts a local notification for a given user, with a custom sound, and
 * bundles it under a shared group summary. Each call builds a fresh message builder and summary
 * builder and creates the notification channel on Android 8 and later. It then posts the message
 * under a time-derived id and, on Android 7 and later, the summary under id 0. Tapping either one
 * opens MainActivity with the user id and message attached.
 */
using System;
using Android.Content;
using AndroidX.Core.App;
using Android.App;
using Android.Media;
using Android.OS;
using Android.Graphics;

[assembly: Xamarin.Forms.Dependency(typeof(MobileApp.Droid.NotificationHelper))]
namespace MobileApp.Droid
{
    internal class NotificationHelper : INotification
    {
        public static string NOTIFICATION_CHANNEL_ID = "10023";
        public static string GROUP_KEY_Pelritor = "GroupKey_pelritor_notification";
        /// <summary>
        /// Application context captured once in the constructor and used for every intent, resource
        /// URI and system service.
        /// </summary>
        Context mContext;

        NotificationCompat.Builder mBuilder;
        NotificationCompat.Builder gBuilder;
        AudioAttributes alarmAttributes;

        public NotificationHelper()
        {
            mContext = global::Android.App.Application.Context;
        }

        public void CreateNotification(string title, string message, int goUserId)
        {
            try
            {
                // Mixes the user id with the current time: user 5 at 12:34:56.789 gives 1000 + 5 +
                // 3400 + 560 + 789 = 5754. The id is also the PendingIntent request code, so each
                // distinct id keeps its own extras, and a repeated id replaces the notification
                // already shown under it.
                int notificationId = 1000 + goUserId + DateTime.Now.Minute * 100 + DateTime.Now.Second * 10 + DateTime.Now.Millisecond;

                Intent notIntent = new Intent(mContext, typeof(MainActivity));
                notIntent.AddFlags(ActivityFlags.ClearTop);
                notIntent.PutExtra("user_id", goUserId.ToString());
                // The message is also stored as an extra whose key is the title.
                notIntent.PutExtra(title, message);
                PendingIntent contentIntent = PendingIntent.GetActivity(mContext, notificationId, notIntent, PendingIntentFlags.UpdateCurrent);

                // Points at the raw sound resource inside this package; the builder uses it below
                // Android 8, the channel from Android 8 on.
                Android.Net.Uri _alarmSound = Android.Net.Uri.Parse("android.resource://" + mContext.PackageName + "/" + Resource.Raw.sound_talvovio);

                NotificationManager manager = mContext.GetSystemService(Context.NotificationService) as NotificationManager;

                mBuilder = new NotificationCompat.Builder(mContext, NOTIFICATION_CHANNEL_ID);
                mBuilder.SetSmallIcon(Resource.Drawable.Icon);
                mBuilder.SetContentTitle(title)
                                   .SetSound(_alarmSound)
                                   .SetAutoCancel(true)
                                   .SetContentText(message)

                                   .SetChannelId(NOTIFICATION_CHANNEL_ID)
                                   .SetPriority((int)NotificationPriority.High)
                                   .SetVibrate(new long[] { })

                                   .SetDefaults((int)NotificationDefaults.Sound | (int)NotificationDefaults.Vibrate)
                                   .SetVisibility((int)NotificationVisibility.Public)
                                   .SetStyle(new NotificationCompat.BigTextStyle().BigText(message))
                                   .SetGroup(GROUP_KEY_Pelritor).SetContentIntent(contentIntent)
                                   ;


                // Summary notification for the group; it is posted under the fixed id 0, so each
                // call replaces the previous summary instead of adding another.
                gBuilder = new NotificationCompat.Builder(mContext, NOTIFICATION_CHANNEL_ID);
                gBuilder.SetSmallIcon(Resource.Drawable.Icon);

                gBuilder.SetContentTitle(title).SetChannelId(NOTIFICATION_CHANNEL_ID)
                                    .SetAutoCancel(true)
                                    .SetGroup(GROUP_KEY_Pelritor)
                                    .SetGroupSummary(true)
                                    .SetContentIntent(contentIntent);

                if ((int)Build.VERSION.SdkInt >= (int)BuildVersionCodes.O)
                {
                    alarmAttributes = new AudioAttributes.Builder()
                                                 .SetContentType(AudioContentType.Sonification)
                                                 .SetUsage(AudioUsageKind.Notification)
                                                 .Build();


                    NotificationImportance importance = NotificationImportance.High;
                    // The channel's visible name is the title of the notification being posted.
                    // Re-creating an existing channel id only updates its name and description, so
                    // the sound, vibration and importance set here take effect from the first call
                    // only.
                    NotificationChannel notificationChannel = new NotificationChannel(NOTIFICATION_CHANNEL_ID, title, importance);
                    notificationChannel.EnableLights(true);
                    notificationChannel.EnableVibration(true);
                    notificationChannel.SetSound(_alarmSound, alarmAttributes);
                    notificationChannel.SetShowBadge(true);

                    notificationChannel.Importance = NotificationImportance.High;
                    notificationChannel.SetVibrationPattern(new long[] { 100, 200, 300, 400, 500, 400, 300, 200, 400 });

                    if (manager != null)
                    {
                        mBuilder.SetChannelId(NOTIFICATION_CHANNEL_ID);

                        manager.CreateNotificationChannel(notificationChannel);
                    }
                }

                manager.Notify(notificationId, mBuilder.Build());

                // Group summaries bundle child notifications from API 24 on; below that, only the
                // message itself is posted.
                if ((int)Build.VERSION.SdkInt >= 24)// Group
                {
                    manager.Notify(0, gBuilder.Build());
                }

            }
            catch
            { }
        }
    }
}
