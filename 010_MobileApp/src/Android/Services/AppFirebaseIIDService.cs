/*
 * Registers the device for push messages through Amazon SNS and records the result on the app's
 * server. A Firebase token refresh triggers registration against the primary system topic.
 * SendRegistrationToServer first obtains an SNS endpoint ARN for the token and topic, then sends
 * that ARN to the account API. The two unregister overloads send the endpoint ARN held in
 * SharedMobileHelper with a trailing true argument, keyed either by topic or by application ID.
 * All three public methods are async void and catch and log their own exceptions, so callers
 * cannot await them or observe failures.
 */
using Android.App;
using Android.Content;
using Firebase.Iid;
using MobileApps.Common;
using MobileApps.Common.Amazon;
using MobileApps.Common.Models.Request;
using MobileApp.Android.Helpers;
using System;

namespace MobileApp.Android.Services
{
	[Service]
	[IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
	public class AppFirebaseIIDService : FirebaseInstanceIdService
	{
		const string TAG = "MyFirebaseIIDService";

		// Runs when Firebase issues a new token; the null application key makes registration fall
		// back to SharedMobileHelper.APPLICATION_KEY.
		public override void OnTokenRefresh()
		{
			var token = FirebaseInstanceId.Instance.Token;

			Log.PushNotification("Registration", "Refreshed token: " + token, SharedMobileHelper.AppLoggingLevel.Lifecycle);

			SendRegistrationToServer(null, SharedMobileHelper.PRIMARY_SYSTEM_TOPIC_ARN, token);
		}


		public static async void SendRegistrationToServer(Guid? applicationKey, string topicArn, string token)
		{
			try
			{
				string error = null;

				// An empty topic skips both the SNS and server steps and only logs the error.
				if (string.IsNullOrEmpty(topicArn))
					error = "Topic ARN not received from WA server (VendorSNSTopic record not found (topicArn). Should be with DataUniqueID on Dependent apps, without on Standalone.)";

				// The SNS call must finish first, because its endpoint ARN is the value sent to
				// the server next. Its three callbacks only log: topic found, subscription success
				// and platform registration failure.
				if (string.IsNullOrEmpty(error))
				{
					// create the apps endpoint arn on AWS

					var endpointArn = await SNSUtils.RegisterDevice(SNSUtils.Platform.GCM, token, topicArn, () =>
					{
						Log.PushNotification("Registration", "SnsTopicArn found as " + topicArn, SharedMobileHelper.AppLoggingLevel.Lifecycle);
					},
						(subArn) =>
						{
							Log.PushNotification("Registration", "SNS Subscription OK - " + subArn + " for endpoint " + SharedMobileHelper.AMAZON_SNS_ENDPOINT_ARN, SharedMobileHelper.AppLoggingLevel.Lifecycle);
						},
						(appArn, ex) =>
						{
							Log.PushNotification("Registration", "Could not register device against platform (" + ex.Message + ") :-\n\tapplication arn: \"" + appArn + "\n\ttopic: \"" + topicArn + "\"", SharedMobileHelper.AppLoggingLevel.Lifecycle);
						});

					// send endpoint arn to our system to manage persistently 
					await ApiHelper.AccountApiService.RegisterDeviceEndpoint(new RegisterDeviceEndpointRequest(applicationKey ?? new Guid(SharedMobileHelper.APPLICATION_KEY), topicArn, endpointArn, "Android", MobileAppHelper.GetDeviceType(), SharedMobileHelper.IsContainerApp, SharedMobileHelper.AppLoadedWithinContainer));

					Log.PushNotification("Registration", "Endpoint registration OK = " + endpointArn, SharedMobileHelper.AppLoggingLevel.Lifecycle);
				}
				else
					Log.PushNotification("Registration", "AWS Endpoint registration error - " + error, SharedMobileHelper.AppLoggingLevel.Lifecycle);
			}
			catch (System.Exception ex)
			{
				// Also catches the FormatException from new Guid when APPLICATION_KEY is not a
				// valid GUID string.
				Log.PushNotification("Registration", "Could not register for remote notifications (" + ex.Message + ").", SharedMobileHelper.AppLoggingLevel.Error);
			}
		}

		public static async void UnregisterRemoteNotifications(string topicArn)
		{
			try
			{
				await ApiHelper.AccountApiService.RegisterDeviceEndpoint(new RegisterDeviceEndpointRequest(new Guid(SharedMobileHelper.APPLICATION_KEY), topicArn, SharedMobileHelper.AMAZON_SNS_ENDPOINT_ARN, "android", MobileAppHelper.GetDeviceType(), SharedMobileHelper.IsContainerApp, SharedMobileHelper.AppLoadedWithinContainer, true));

				Log.PushNotification("Registration", "Endpoint de-registration on server OK.", SharedMobileHelper.AppLoggingLevel.Lifecycle);
			}
			catch (System.Exception ex)
			{
				Log.PushNotification("Registration", "Could not unregister for remote notifications (" + ex.Message + ").", SharedMobileHelper.AppLoggingLevel.Error);
			}
		}

		// Unlike the topic overload, sends a null topic and the given application ID instead of
		// APPLICATION_KEY.
		public static async void UnregisterRemoteNotifications(Guid appUniqueID)
		{
			try
			{
				await ApiHelper.AccountApiService.RegisterDeviceEndpoint(new RegisterDeviceEndpointRequest(appUniqueID, null, SharedMobileHelper.AMAZON_SNS_ENDPOINT_ARN, "android", MobileAppHelper.GetDeviceType(), SharedMobileHelper.IsContainerApp, SharedMobileHelper.AppLoadedWithinContainer, true));

				Log.PushNotification("Registration", "Endpoint de-registration on server OK.", SharedMobileHelper.AppLoggingLevel.Lifecycle);
			}
			catch (System.Exception ex)
			{
				Log.PushNotification("Registration", "Could not unregister for remote notifications (" + ex.Message + ").", SharedMobileHelper.AppLoggingLevel.Error);
			}
		}
	}
}
