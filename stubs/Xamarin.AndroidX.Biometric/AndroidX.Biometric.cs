// Stand-in for the Xamarin.AndroidX.Biometric binding: the stand-in device has no biometric sensor, so
// BiometricManager answers "no hardware" and a prompt reports that error to its callback.
using System;
using Android.Runtime;
using AndroidX.Fragment.App;
using Java.Util.Concurrent;

namespace AndroidX.Biometric
{
    public class BiometricManager : Java.Lang.Object
    {
        public const int BiometricSuccess = 0;
        public const int BiometricErrorHwUnavailable = 1;
        public const int BiometricErrorNoneEnrolled = 11;
        public const int BiometricErrorNoHardware = 12;

        BiometricManager() { }
        public static BiometricManager From(Android.Content.Context context) => new BiometricManager();
        public int CanAuthenticate(int authenticators) => BiometricErrorNoHardware;

        public static class Authenticators
        {
            public const int BiometricStrong = 15;
            public const int BiometricWeak = 255;
            public const int DeviceCredential = 32768;
        }
    }

    public class BiometricPrompt : Java.Lang.Object
    {
        public const int ErrorHwNotPresent = 12;
        readonly IExecutor executor;
        readonly AuthenticationCallback callback;

        public BiometricPrompt(FragmentActivity activity, IExecutor executor, AuthenticationCallback callback)
        {
            this.executor = executor;
            this.callback = callback;
        }

        public void Authenticate(PromptInfo info, CryptoObject crypto)
            => executor.Execute(new Java.Lang.Runnable(() => callback.OnAuthenticationError(ErrorHwNotPresent, new Java.Lang.String("No biometric hardware."))));

        public void CancelAuthentication() { }

        public abstract class AuthenticationCallback : Java.Lang.Object
        {
            public virtual void OnAuthenticationError(int errorCode, Java.Lang.ICharSequence errString) { }
            public virtual void OnAuthenticationFailed() { }
            public virtual void OnAuthenticationSucceeded(AuthenticationResult result) { }
        }

        public class AuthenticationResult : Java.Lang.Object
        {
            public AuthenticationResult(CryptoObject crypto) { CryptoObject = crypto; }
            public CryptoObject CryptoObject { get; }
        }

        public class CryptoObject : Java.Lang.Object
        {
            public CryptoObject(Javax.Crypto.Cipher cipher) { Cipher = cipher; }
            public Javax.Crypto.Cipher Cipher { get; }
        }

        public class PromptInfo : Java.Lang.Object
        {
            PromptInfo() { }
            public string Title { get; private set; }
            public string Description { get; private set; }
            public string NegativeButtonText { get; private set; }
            public int AllowedAuthenticators { get; private set; }

            public class Builder : Java.Lang.Object
            {
                readonly PromptInfo info = new PromptInfo();
                public Builder SetTitle(Java.Lang.ICharSequence title) { info.Title = title?.ToString(); return this; }
                public Builder SetTitle(string title) { info.Title = title; return this; }
                public Builder SetDescription(string description) { info.Description = description; return this; }
                public Builder SetNegativeButtonText(string text) { info.NegativeButtonText = text; return this; }
                public Builder SetAllowedAuthenticators(int authenticators) { info.AllowedAuthenticators = authenticators; return this; }
                public PromptInfo Build() => info;
            }
        }
    }
}
