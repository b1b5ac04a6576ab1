/*
 * Builds and posts system notifications from push message fields. ShowNotification packs routing
 * data into an intent that reopens the app at SplashActivity. On Android 8.0 (API 26) and later it
 * picks a per-application notification channel, then posts the notification under the message ID.
 * When an icon URL is given, posting waits for CacheHelper's asynchronous bitmap load, so the
 * notification appears after ShowNotification returns. A successful load adds the image as the
 * large icon, and a failed one posts without it.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using FFImageLoading.Drawables;
using MobileApp.Android.Activities;
using MobileApp.Android.Services;
using MobileApps.Common;
using System.Linq;

namespace MobileApp.Android.Notifications
{
	public class NotificationHelper : ContextWrapper
	{
		NotificationManager manager;
		/// <summary>
		/// Looked up once on first use and kept in the field.
		/// </summary>
		NotificationManager Manager
		{
			get
			{
				if (manager == null)
				{
					manager = (NotificationManager)GetSystemService(Context.NotificationService);
				}
				return manager;
			}
		}

		public NotificationHelper(Context context) : base(context)
		{
		}

		/// <summary>
		/// A null id falls back to channel "1"; Android keeps one channel per id, so calling this
		/// for every notification does not duplicate it.
		/// </summary>
		public NotificationChannel createChannel(string id, string name)
		{
			var channel = new NotificationChannel(id ?? "1", name, NotificationImportance.Default);
			channel.LightColor = (int)Color.Blue;
			channel.LockscreenVisibility = NotificationVisibility.Public;
			Manager.CreateNotificationChannel(channel);
			return channel;
		}

		public void ShowNotification(string contentTitle, string contentText, int messageID, string linkType, string applicationKey, string linkUniqueID,
										string campaignUniqueID, string notificationIconUrl, int badgeCount)
		{
			Intent intent = new Intent(ApplicationContext, typeof(SplashActivity));
			// Tapping opens SplashActivity as a new task, clearing any activities already in that
			// task.
			intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);

			// setting this within the onresume in HomeActivity is too late for deep links (linking this page from another page goes straight to Splash and does not retrigger the HomeActivity)
			if (!string.IsNullOrEmpty(applicationKey))
			{
				intent.PutExtra("applicationKey", applicationKey);
			}

			// The campaign ID is added whenever a link ID exists, even if the campaign ID itself
			// is null.
			if (linkUniqueID != null)
			{
				intent.PutExtra("campaignUniqueID", campaignUniqueID);
				intent.PutExtra("launchPageUniqueID", linkUniqueID);
				intent.PutExtra("pushNotificationLinkType", linkType); // must be valid value for linkType 'campaign'
			}

			// The request code is the message ID, so each notification keeps its own PendingIntent
			// and extras; UpdateCurrent only refreshes a notification posted again with the same ID.
			PendingIntent pendingIntent = PendingIntent.GetActivity(ApplicationContext, messageID, intent, PendingIntentFlags.UpdateCurrent);

			string channelID = "1";
			if ((int)Build.VERSION.SdkInt >= 26)
			{
				// The channel id becomes applicationKey, or "1" when that is null. SingleOrDefault
				// gives null when no app setting matches, which names the channel General
				// notifications, and it throws on more than one match.
				var channel = createChannel(applicationKey, (from x in SharedMobileHelper.ALL_APPS_SETTINGS where x.ApplicationKey == applicationKey select x.AppTitle).SingleOrDefault() ?? "General notifications");
				channelID = channel.Id;
			}

			// maybe this will help next time we change builder settings 
			// https://stackoverflow.com/questions/45462666/notificationcompat-builder-deprecated-in-android-o

			var builder = ((int)Build.VERSION.SdkInt >= 26 ? new Notification.Builder(ApplicationContext, null) : new Notification.Builder(ApplicationContext))
				.SetContentTitle(contentTitle)
				.SetContentText(contentText)
				.SetContentIntent(pendingIntent)
				.SetAutoCancel(true)
				.SetSmallIcon(Resource.Drawable.icon_64)
				.SetNumber(badgeCount)
				.SetDefaults(NotificationDefaults.Sound | NotificationDefaults.Vibrate)
				.SetSound(RingtoneManager.GetDefaultUri(RingtoneType.Notification));
			// The API 26 builder was given a null channel, so the id is set here before any Build
			// call.
			if ((int)Build.VERSION.SdkInt >= 26)
			{
				builder.SetChannelId(channelID);
			}

			Log.PushNotification("GCM", "Notification icon url = " + notificationIconUrl, SharedMobileHelper.AppLoggingLevel.Debug);

			if (!string.IsNullOrEmpty(notificationIconUrl))
			{
				// With no activity, CacheHelper runs these callbacks directly rather than on the
				// UI thread; a failed download still posts, only without the large icon.
				CacheHelper.LoadBitmapFromUrlOrCachedAsync(null, notificationIconUrl, image =>
				{
					Log.PushNotification("GCM", "Notification icon image download OK.", SharedMobileHelper.AppLoggingLevel.Debug);

					builder.SetLargeIcon(image.Bitmap);

					var bigTextStyle = new Notification.BigTextStyle(builder);
					bigTextStyle.BigText(contentText);
					var notification = bigTextStyle.Build(); 

					Manager.Notify(messageID, notification);
				}, () =>
				{
					Log.PushNotification("GCM", "notification icon image download FAILED.", SharedMobileHelper.AppLoggingLevel.Debug);

					var bigTextStyle = new Notification.BigTextStyle(builder);
					bigTextStyle.BigText(contentText);
					var notification = bigTextStyle.Build();

					Manager.Notify(messageID, notification);
				});
			}
			else
			{
				var bigTextStyle = new Notification.BigTextStyle(builder);
				bigTextStyle.BigText(contentText);
				var notification = bigTextStyle.Build();

				Manager.Notify(messageID, notification);
			}
		}

		public void ShowNotification(Context context, string contentText)
		{
			ShowNotification("", contentText, 0, null, null, null, null, null, 0);
		}
	}
}
