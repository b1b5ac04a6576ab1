/*
 * Firebase Cloud Messaging service: a new registration token is logged and passed to
 * SendRegistrationToServer, and incoming messages go to the base class handler.
 */
using Android.App;
using Android.Util;
using Firebase.Messaging;

namespace MobileApp.Droid
{
    /// <summary>
    /// The MESSAGING_EVENT filter is what lets Firebase deliver token and message callbacks to this
    /// service.
    /// </summary>
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class FirebaseService : FirebaseMessagingService
    {
        const string TAG = "MyFirebaseIIDService";

        public override void OnNewToken(string s)
        {
            base.OnNewToken(s);
            Log.Debug(TAG, "New Token: ", s);
            SendRegistrationToServer(s);
        }

        public override void OnMessageReceived(RemoteMessage remoteMessage)
        {
            base.OnMessageReceived(remoteMessage);
        }

        void SendRegistrationToServer(string token)
        {
        }
    }
}
