/*
 * Receives Firebase push messages and turns them into notifications and in-app broadcasts. Two
 * payload shapes arrive: campaign messages keyed by short codes such as M, MID and AK, and plain
 * messages with a message key. A non-empty M selects the campaign shape. Ping messages are only
 * logged. Otherwise a notification is posted through NotificationHelper when the chat page is not
 * active, and local broadcasts tell listening screens to reload.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using Firebase.Messaging;
using MobileApp.Android.Activities;
using MobileApp.Android.Helpers;
using MobileApp.Android.Notifications;
using MobileApps.Common;

namespace MobileApp.Android.Services
{
	[Service()]
	[IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
	public class AppFirebaseMessagingService : FirebaseMessagingService
	{
		NotificationHelper notificationHelper;

		const string TAG = "MyFirebaseMsgService";

		public override void OnCreate()
		{
			base.OnCreate();
            // Created here so it exists before OnMessageReceived delivers any message.
            notificationHelper = new NotificationHelper(this);
        }

		public override void OnMessageReceived(RemoteMessage message)
		{
			Log.Debug(TAG, "From: " + message.From);
			Log.Debug(TAG, "Notification Message Body: " + string.Join("; ", message.Data));

			// need to parse both these
			// ads {"CUID":"","M":"","AK":"00000000-0000-0000-0000-000000000000","LT":"campaign","MID":0,"LUID":"00000000-0000-0000-0000-000000000000","NIU":""}
			// SMS {"message":"hi there","badge":0}

			SendNotification(message.Data);
		}

		void SendNotification(System.Collections.Generic.IDictionary<string, string> data)
		{
			Log.PushNotification("FCM", "Incoming SNS message...", SharedMobileHelper.AppLoggingLevel.Debug);

			// These defaults stand for fields a plain message lacks. int.TryParse also sets 0 when
			// MID or C is missing or not a number, so such messages post under notification ID 0.
			int messageID = 0;
			string campaignUniqueID = null;
			string message = String.Empty;
			string applicationKey = null;
			string linkType = null;
			string linkUniqueID = null;
			string notificationIconUrl = null;
			string title = null;
			int badgeCount = 0;

			if (!string.IsNullOrEmpty(data.GetValue("M")))
			{
				// handle ADS notification below

				int.TryParse(data.GetValue("MID"), out messageID);
				campaignUniqueID = data.GetValue("CUID");
				message = data.GetValue("M");
				applicationKey = data.GetValue("AK");
				linkType = data.GetValue("LT");
				linkUniqueID = data.GetValue("LUID");
				if (data.GetValue("NIU") != null)
					notificationIconUrl = data.GetValue("NIU");
				int.TryParse(data.GetValue("C"), out badgeCount);
			}
			else
			{
				// handle SMS notification below

				message = data.GetValue("message");
			}

			// Only campaign payloads can set linkType, so plain messages never take the ping path.
			if (!string.IsNullOrEmpty(linkType) && linkType == "ping")
			{
				Log.PushNotification("PING", message, SharedMobileHelper.AppLoggingLevel.Lifecycle);
			}
			else
			{
				// there will always be a title provided in the message payload from our ads/sms api
				if (data.GetValue("T") != null)
					title = data.GetValue("T");

				// Title order is the payload's T value, then the configured application title,
				// then a string resource.
				string appTitle = title ?? SharedMobileHelper.APPLICATION_TITLE ?? Resources.GetString(Resource.String.app_pm_portal_url_name);

				// only show the notification if the app is not active.  if the app is active the onresume will handle showing the info alert
				if (!WebChatPageActivity.IsActive)
				{
					Log.PushNotification("Message", "Message received and notification shown = " + message, SharedMobileHelper.AppLoggingLevel.Lifecycle);

					notificationHelper.ShowNotification(appTitle, message, messageID, linkType, applicationKey, linkUniqueID, campaignUniqueID, notificationIconUrl, badgeCount);

					// home_reload_data and notif_received are sent together; notif_received
					// carries linkType, which is null for plain messages.
					var intent = new Intent("home_reload_data");
					LocalBroadcastManager.GetInstance(this).SendBroadcast(intent);

					var intent2 = new Intent("notif_received");
					intent2.PutExtra("linkType", linkType);
					LocalBroadcastManager.GetInstance(this).SendBroadcast(intent2);
				}
				else
				{
					Log.PushNotification("Message", "Message received and message notification SUPPRESED (app is active) = " + message, SharedMobileHelper.AppLoggingLevel.Lifecycle);
				}
				// This is checked separately from the chat page, so the home screen is told to
				// reload even when the notification was suppressed.
				if (HomeActivity.IsActive)
				{
					var intent = new Intent("home_reload_data");
					LocalBroadcastManager.GetInstance(this).SendBroadcast(intent);

					var intent2 = new Intent("notif_received");
					intent2.PutExtra("linkType", linkType);
					LocalBroadcastManager.GetInstance(this).SendBroadcast(intent2);
				}
			}
		}
	}
}
