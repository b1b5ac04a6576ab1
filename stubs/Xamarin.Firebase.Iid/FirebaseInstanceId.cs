// Stand-in for Xamarin.Firebase.Iid: the device's push token, derived from the app's data on the device (FCM is not
// rebuilt), and the service base told when it is refreshed.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Firebase.Iid
{
    public class FirebaseInstanceId : Java.Lang.Object
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();
        public string Token => "fcm-" + Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(Android.App.Application.Context.PackageName + ":" + Android.App.Application.Context.FilesDir.AbsolutePath)), 0, 16).ToLowerInvariant();
    }

    public class FirebaseInstanceIdService : Android.App.Service
    {
        public virtual void OnTokenRefresh() { }
    }
}
