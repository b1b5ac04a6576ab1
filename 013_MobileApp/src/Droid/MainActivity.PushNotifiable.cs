/*
 * Declares the landscape main activity, which implements IPushNotifiableActivity. Its constructor
 * passes the types of both Firebase services from FirebaseServices.cs to its base class, so those
 * services and this activity refer to each other.
 */
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;
using MobileFramework.Droid.Main;
using MobileFramework.Droid.Push;


namespace MobileApp.Droid
{
    [Activity(Label = "Wheel Power", Icon = "@mipmap/ic_launcher", Theme = "@style/MobileAppTheme", ScreenOrientation = ScreenOrientation.Landscape)]
    public class MainActivity : MainActivityBase, IPushNotifiableActivity
    {
        public MainActivity() : base(typeof(FirebaseRegistrationService), typeof(FirebaseNotificationService))
        {
        }
    }
}
