/*
 * Receives Firebase Cloud Messaging pushes and token refreshes and passes them on to
 * NotificationHook. For each message the body comes from the notification payload or, failing
 * that, from a data key, while the item id and option are read from the data map; all three go on
 * only when the body is non-empty. A new token is logged through DeviceHook, then handed to
 * NotificationHook.OnRegistered.
 */
using Android.App;
using Firebase.Messaging;
using MobileApp.Droid.Helpers;
using MobileApp.Droid.Hook;
using System.Linq;

namespace MobileApp.Droid
{
	/// <summary>
	/// Firebase cloud messaging service
	/// </summary>
	/// <seealso cref="Firebase.Messaging.FirebaseMessagingService" />
	[Service(Exported = false), IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
	public class MyFirebaseMessagingService : FirebaseMessagingService
	{
		private const string TAG = "MyFirebaseMsgService";

		/// <summary>
		/// Is called when message is received
		/// </summary>
		/// <param name="message">Received message</param>
		public override void OnMessageReceived(RemoteMessage message)
		{
			string title = string.Empty;
			string body = string.Empty;
			string id = null;
			string option = null;

			var notification = message.GetNotification();
			// A notification payload wins; the data-map body is used only when no notification
			// block exists.
			if (notification != null)
			{
				title = message.GetNotification().Title;
				body = notification.Body;
			}
			else if (message.Data != null)
			{
				title = string.Empty;
				if (message.Data.Keys.Contains(IntentExtrasKeys.RemoteNotificationMessage))
				{
					body = message.Data[IntentExtrasKeys.RemoteNotificationMessage];
				}
			}

			// Id and option are read even for notification messages; missing keys leave them null.
			if (message.Data != null)
			{
				if (message.Data.Keys.Contains(IntentExtrasKeys.RemoteNotificationItemId))
				{
					id = message.Data[IntentExtrasKeys.RemoteNotificationItemId];
				}

				if (message.Data.Keys.Contains(IntentExtrasKeys.RemoteNotificationOption))
				{
					option = message.Data[IntentExtrasKeys.RemoteNotificationOption];
				}
			}

			// A data-only message without the message key yields an empty body and is dropped.
			if (!string.IsNullOrEmpty(body))
			{
				NotificationHook.OnMessageReceived(body, id, option);
			}
		}

		/// <summary>
		/// Is called when token changes
		/// </summary>
		/// <param name="token">New token</param>
		public override void OnNewToken(string token)
		{
			base.OnNewToken(token);
			DeviceHook.LogInfoStatic("MyFirebaseIIDService:SendRegistrationToServer#" + token);
			NotificationHook.OnRegistered(token);
		}
	}
}
