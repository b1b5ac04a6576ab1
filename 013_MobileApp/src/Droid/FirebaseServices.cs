/*
 * Declares two Android services that intent filters bind to Firebase instance-ID and messaging
 * events. The registration service adds nothing to its base, while the notification service ties
 * its base to MainActivity.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Util;
using MobileFramework.Droid.Main;
using MobileFramework.Droid.Push;
using Xamarin.Forms;

namespace MobileApp.Droid
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class FirebaseRegistrationService : FirebaseRegistrationServiceBase
    {
    }


    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class FirebaseNotificationService : FirebaseNotificationServiceBase
    {
        public FirebaseNotificationService() : base(typeof(MainActivity))
        {
        }

        public override int GetSmallIcon => 2130903040;
        // Returns the current MainActivity.Instance as the notification target, or null when no
        // instance has been set.
        public override IPushNotifiable NotifyToActivity => (MainActivity.Instance != null) ? MainActivity.Instance : null;
    }
}
