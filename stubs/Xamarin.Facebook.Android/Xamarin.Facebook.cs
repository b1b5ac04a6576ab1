// Stand-in for the Xamarin.Facebook.Android binding. Facebook sign-in is not rebuilt: a log-in signs the device's
// stand-in Facebook user in at once and hands the registered callback an access token. The token names that user
// (FACEBOOK_STANDIN_USER, "First Last <e-mail>", else the machine's user) so a stand-in server can read the profile
// from it as the real one would ask Facebook for it.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace Xamarin.Facebook
{
    public static class FacebookSdk
    {
        public static bool IsInitialized { get; private set; }
        public static void SdkInitialize(Context context) => IsInitialized = true;
    }

    public class FacebookException : Java.Lang.Exception
    {
        public FacebookException(string message) : base(message) { }
    }

    public interface IFacebookCallback : Android.Runtime.IJavaObject
    {
        void OnCancel();
        void OnError(FacebookException error);
        void OnSuccess(Java.Lang.Object result);
    }

    public interface ICallbackManager : Android.Runtime.IJavaObject
    {
        bool OnActivityResult(int requestCode, int resultCode, Intent data);
    }

    public static class CallbackManagerFactory
    {
        public static ICallbackManager Create() => new CallbackManager();

        sealed class CallbackManager : Java.Lang.Object, ICallbackManager
        {
            public bool OnActivityResult(int requestCode, int resultCode, Intent data) => false;
        }
    }

    public class AccessToken : Java.Lang.Object
    {
        public AccessToken(string token) { Token = token; }
        public string Token { get; }
    }
}

namespace Xamarin.Facebook.Login
{
    public class LoginResult : Java.Lang.Object
    {
        public LoginResult(AccessToken accessToken) { AccessToken = accessToken; }
        public AccessToken AccessToken { get; }
    }

    public class LoginManager : Java.Lang.Object
    {
        public static LoginManager Instance { get; } = new LoginManager();
        IFacebookCallback callback;
        public void RegisterCallback(ICallbackManager callbackManager, IFacebookCallback callback) => this.callback = callback;

        public void LogInWithReadPermissions(Activity activity, ICollection<string> permissions)
        {
            var user = Environment.GetEnvironmentVariable("FACEBOOK_STANDIN_USER") ?? Environment.UserName + " <" + Environment.UserName + "@example.org>";
            var token = "fb." + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(user));
            Console.Error.WriteLine("[facebook] signed in as " + user);
            callback?.OnSuccess(new LoginResult(new AccessToken(token)));
        }
    }
}
