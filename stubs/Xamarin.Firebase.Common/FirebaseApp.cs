// Stand-in for the Xamarin.Firebase.Common binding: the process's Firebase app, made on first initialization.
using Android.Content;

namespace Firebase
{
    public sealed class FirebaseApp : Java.Lang.Object
    {
        static FirebaseApp instance;

        FirebaseApp(Context context) { ApplicationContext = context; }

        public Context ApplicationContext { get; }

        public static FirebaseApp Instance => instance;

        public static FirebaseApp InitializeApp(Context context) => instance ??= new FirebaseApp(context);
    }
}
