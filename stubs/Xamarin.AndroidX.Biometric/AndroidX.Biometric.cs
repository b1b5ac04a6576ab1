// Stand-in for the Xamarin.AndroidX.Biometric binding: the stand-in device has a fingerprint sensor with a finger
// enrolled. A prompt is the system's dialog on the device's screen (AndroidDevice.SystemDialog): the finger enrolled
// authenticates (the crypto object handed back), another finger is refused and the prompt stays, the negative button
// or back ends it with that error.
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
        /// <summary>
        /// Always success, whatever authenticators are asked for; Android's answer depends on the
        /// device's hardware and enrollment.
        /// </summary>
        public int CanAuthenticate(int authenticators) => BiometricSuccess;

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
        public const int ErrorUserCanceled = 10;
        public const int ErrorNegativeButton = 13;
        const string EnrolledFinger = "Enrolled finger", OtherFinger = "Other finger";
        readonly IExecutor executor;
        readonly AuthenticationCallback callback;

        public BiometricPrompt(FragmentActivity activity, IExecutor executor, AuthenticationCallback callback)
        {
            this.executor = executor;
            this.callback = callback;
        }

        public async void Authenticate(PromptInfo info, CryptoObject crypto)
        {
            while (true)
            {
                var answer = await Android.App.AndroidDevice.Current.SystemDialog(info.Title ?? "Biometric prompt", info.Description, new[] { EnrolledFinger, OtherFinger, info.NegativeButtonText });
                if (answer == EnrolledFinger)
                    executor.Execute(new Java.Lang.Runnable(() => callback.OnAuthenticationSucceeded(new AuthenticationResult(crypto))));
                else if (answer == OtherFinger)
                {
                    executor.Execute(new Java.Lang.Runnable(() => callback.OnAuthenticationFailed()));
                    continue;
                }
                else if (answer != null)
                    executor.Execute(new Java.Lang.Runnable(() => callback.OnAuthenticationError(ErrorNegativeButton, new Java.Lang.String(answer))));
                else
                    executor.Execute(new Java.Lang.Runnable(() => callback.OnAuthenticationError(ErrorUserCanceled, new Java.Lang.String("Cancelled."))));
                return;
            }
        }

        /// <summary>
        /// Does nothing here; on Android it dismisses a prompt that is showing.
        /// </summary>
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
                /// <summary>
                /// Returns the builder's own instance and checks nothing; AndroidX builds a new one
                /// and throws when no negative button text is set and device credential is not
                /// allowed.
                /// </summary>
                public PromptInfo Build() => info;
            }
        }
    }
}
