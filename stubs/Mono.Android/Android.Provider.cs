// Stand-in for Mono.Android's Android.Provider.Settings and Android.OS.PowerManager: the settings of the
// stand-in device (animations on, a fixed Android id) and its power state.
using System;
using Android.Content;

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";
            /// <summary>
            /// A fixed id for AndroidId and null for every other name, whereas the real lookup
            /// returns the device's stored setting.
            /// </summary>
            public static string GetString(ContentResolver resolver, string name) => name == AndroidId ? "0123456789abcdef" : null;
        }

        public static class Global
        {
            public const string AnimatorDurationScale = "animator_duration_scale";
            public const string WindowAnimationScale = "window_animation_scale";
            public const string TransitionAnimationScale = "transition_animation_scale";
            /// <summary>
            /// Always returns def, whatever the name; the real lookup returns the stored scale and
            /// falls back to def only when it is unset.
            /// </summary>
            public static float GetFloat(ContentResolver resolver, string name, float def) => def;
        }

        public const string ActionSettings = "android.settings.SETTINGS";
        public const string ActionNfcSettings = "android.settings.NFC_SETTINGS";
        public const string ActionBluetoothSettings = "android.settings.BLUETOOTH_SETTINGS";
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
        public const string ActionAppNotificationSettings = "android.settings.APP_NOTIFICATION_SETTINGS";
        public const string ExtraAppPackage = "android.provider.extra.APP_PACKAGE";
        public const string ExtraChannelId = "android.provider.extra.CHANNEL_ID";
        public const string ActionIgnoreBatteryOptimizationSettings = "android.settings.IGNORE_BATTERY_OPTIMIZATION_SETTINGS";
        public const string ActionRequestIgnoreBatteryOptimizations = "android.settings.REQUEST_IGNORE_BATTERY_OPTIMIZATIONS";
    }
}

namespace Android.OS
{
    [Flags]
    public enum WakeLockFlags { Partial = 1, Full = 26, ScreenBright = 10, ScreenDim = 6, AcquireCausesWakeup = 268435456, OnAfterRelease = 536870912 }

    public class PowerManager : Java.Lang.Object
    {
        public bool IsPowerSaveMode => false;
        public bool IsInteractive => true;
        public bool IsIgnoringBatteryOptimizations(string packageName) => true;
        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag) => new WakeLock();

        public class WakeLock : Java.Lang.Object
        {
            public bool IsHeld { get; private set; }
            public void Acquire() => IsHeld = true;
            public void Acquire(long timeout) => IsHeld = true;
            /// <summary>
            /// One Release always clears IsHeld, whereas a real wake lock counts acquires by
            /// default and stays held until each has been released; Acquire(timeout) also ignores
            /// the timeout here.
            /// </summary>
            public void Release() => IsHeld = false;
        }
    }
}

namespace Android.Runtime
{
    /// <summary>Wraps a Java output stream as a .NET stream.</summary>
    public class OutputStreamInvoker : System.IO.Stream
    {
        readonly Java.IO.FileOutputStream stream;
        public OutputStreamInvoker(Java.IO.FileOutputStream stream) { this.stream = stream; }
        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => true;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override void Flush() => stream.Flush();
        public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        public override long Seek(long offset, System.IO.SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => stream.Write(buffer, offset, count);
        public override void Close() { stream.Close(); base.Close(); }
    }
}
