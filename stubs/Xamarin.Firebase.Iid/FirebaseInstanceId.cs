// Stand-in for Xamarin.Firebase.Iid: the device's push token, made once per device (FCM is not rebuilt), and the
// service base told when it is refreshed.
using System;

namespace Firebase.Iid
{
    public class FirebaseInstanceId : Java.Lang.Object
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();
        public string Token { get; } = "fcm-" + Guid.NewGuid().ToString("N");
    }

    public class FirebaseInstanceIdService : Android.App.Service
    {
        public virtual void OnTokenRefresh() { }
    }
}
