// Stand-in for the Xamarin.AndroidX.Core binding: ContextCompat, ActivityCompat and NotificationCompat over the
// Mono.Android stand-in, with the members the Android heads call.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Java.Util.Concurrent;

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static int GetColor(Context context, int id) => context.Resources.GetColor(id);
        public static Drawable GetDrawable(Context context, int id) => context.Resources.GetDrawable(id);
        /// <summary>
        /// Always a one-colour list with an empty state set, so selector colours collapse; Android
        /// loads the resource's full state list.
        /// </summary>
        public static ColorStateList GetColorStateList(Context context, int id) => new ColorStateList(new[] { new int[0] }, new[] { GetColor(context, id) });
        public static Android.Content.PM.Permission CheckSelfPermission(Context context, string permission) => context.CheckSelfPermission(permission);
        public static IExecutor GetMainExecutor(Context context) => MainExecutor.Instance;

        sealed class MainExecutor : Java.Lang.Object, IExecutor
        {
            public static readonly MainExecutor Instance = new MainExecutor();
            /// <summary>
            /// Runs the command at once on the caller's thread; Android posts it to the main
            /// thread.
            /// </summary>
            public void Execute(Java.Lang.IRunnable command) => command.Run();
        }
    }
}

namespace AndroidX.Core.Content
{
    /// <summary>Content addresses of the app's files: content://authority/ and the file's path.</summary>
    public class FileProvider : Java.Lang.Object
    {
        /// <summary>
        /// Puts the file's absolute path in the URI; Android's FileProvider uses the names from its
        /// paths XML and throws for files outside them.
        /// </summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
            => Android.Net.Uri.Parse("content://" + authority + "/" + file.AbsolutePath.TrimStart('/'));
    }
}

namespace AndroidX.Core.Graphics
{
    public sealed class Insets : Java.Lang.Object
    {
        Insets(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }
        public static Insets Of(int left, int top, int right, int bottom) => new Insets(left, top, right, bottom);
    }

    public static class ColorUtils
    {
        /// <summary>The relative luminance of a colour (0 black, 1 white), as WCAG defines it.</summary>
        public static double CalculateLuminance(int color)
        {
            static double Channel(int c) { var v = c / 255d; return v <= 0.03928 ? v / 12.92 : Math.Pow((v + 0.055) / 1.055, 2.4); }
            return 0.2126 * Channel((color >> 16) & 0xFF) + 0.7152 * Channel((color >> 8) & 0xFF) + 0.0722 * Channel(color & 0xFF);
        }
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);
        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission) => activity.ShouldShowRequestPermissionRationale(permission);
    }

    public static class NotificationCompat
    {
        public const int PriorityDefault = 0;
        public const int PriorityHigh = 1;
        public const int PriorityMax = 2;
        public const int PriorityLow = -1;
        public const int VisibilityPublic = 1;
        public const string CategoryService = "service";

        public abstract class Style : Java.Lang.Object
        {
        }

        public class BigTextStyle : Style
        {
            public string Text { get; private set; }
            public BigTextStyle BigText(string text) { Text = text; return this; }
        }

        /// <summary>Gathers a notification's settings; Build hands them to a Notification.</summary>
        public class Builder : Java.Lang.Object
        {
            readonly Notification notification = new Notification();
            public Builder(Context context) { }
            public Builder(Context context, string channelId) { notification.ChannelId = channelId; }
            public Builder SetContentTitle(string title) { notification.Title = title; return this; }
            public Builder SetContentText(string text) { notification.Text = text; return this; }
            public Builder SetContentIntent(PendingIntent intent) { notification.ContentIntent = intent; return this; }
            public Builder SetAutoCancel(bool autoCancel) { Flag(NotificationFlags.AutoCancel, autoCancel); return this; }
            public Builder SetOngoing(bool ongoing) { Flag(NotificationFlags.OngoingEvent, ongoing); return this; }
            public Builder SetSmallIcon(int icon) { SmallIcon = icon; return this; }
            /// <summary>
            /// Setters like this one that return the builder without storing their argument have no
            /// effect on the notification, unlike on Android.
            /// </summary>
            public Builder SetLargeIcon(Bitmap icon) => this;
            public Builder SetColor(int argb) => this;
            public Builder SetPriority(int priority) { Priority = priority; return this; }
            /// <summary>
            /// Overwrites the content text with the big text; Android keeps both, showing the big
            /// text only when the notification is expanded.
            /// </summary>
            public Builder SetStyle(Style style) { if (style is BigTextStyle big && big.Text != null) notification.Text = big.Text; return this; }
            public Builder SetSound(Android.Net.Uri sound) => this;
            public Builder SetVibrate(long[] pattern) => this;
            public Builder SetDefaults(int defaults) => this;
            public Builder SetChannelId(string channelId) { notification.ChannelId = channelId; return this; }
            public Builder SetCategory(string category) => this;
            public Builder SetVisibility(int visibility) => this;
            public Builder SetGroup(string groupKey) => this;
            public Builder SetGroupSummary(bool isGroupSummary) { Flag(NotificationFlags.GroupSummary, isGroupSummary); return this; }
            public Builder SetNumber(int number) => this;
            public Builder SetWhen(long when) => this;
            public Builder SetShowWhen(bool show) => this;
            public Builder SetOnlyAlertOnce(bool onlyAlertOnce) => this;
            public int SmallIcon { get; private set; }
            public int Priority { get; private set; }
            public Notification Build() => notification;
            void Flag(NotificationFlags flag, bool on) => notification.Flags = on ? notification.Flags | flag : notification.Flags & ~flag;
        }
    }

    public sealed class NotificationManagerCompat : Java.Lang.Object
    {
        readonly NotificationManager manager;
        NotificationManagerCompat(Context context) { manager = (NotificationManager)context.GetSystemService(Context.NotificationService); }
        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat(context);
        public void Notify(int id, Notification notification) => manager.Notify(id, notification);
        public void Cancel(int id) => manager.Cancel(id);
    }
}

namespace AndroidX.Core.App
{
    public class ComponentActivity : Android.App.Activity
    {
        public ComponentActivity() { }
        protected ComponentActivity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}

namespace AndroidX.Core.View
{
    public static class WindowCompat
    {
        public static void SetDecorFitsSystemWindows(Android.Views.Window window, bool decorFitsSystemWindows) => window.SetDecorFitsSystemWindows(decorFitsSystemWindows);
        public static WindowInsetsControllerCompat GetInsetsController(Android.Views.Window window, Android.Views.View view) => new WindowInsetsControllerCompat(window);
    }

    public interface IOnApplyWindowInsetsListener : Android.Runtime.IJavaObject
    {
        WindowInsetsCompat OnApplyWindowInsets(Android.Views.View v, WindowInsetsCompat insets);
    }

    /// <summary>
    /// Unlike Android, which calls the listener whenever insets are dispatched, this calls it once,
    /// during SetOnApplyWindowInsetsListener.
    /// </summary>
    public static class ViewCompat
    {
        /// <summary>The listener gets the view's insets at once: the device's system bars (its window's insets).</summary>
        public static void SetOnApplyWindowInsetsListener(Android.Views.View view, IOnApplyWindowInsetsListener listener)
            => listener?.OnApplyWindowInsets(view, new WindowInsetsCompat(new Android.Views.WindowInsets()));
    }

    /// <summary>The insets of the system bars (status bar on top, navigation bar at the bottom); no display cutout.</summary>
    public sealed class WindowInsetsCompat : Java.Lang.Object
    {
        readonly Android.Views.WindowInsets insets;
        public WindowInsetsCompat(Android.Views.WindowInsets insets) { this.insets = insets; }
        public static WindowInsetsCompat Consumed { get; } = new WindowInsetsCompat(new Android.Views.WindowInsets());

        /// <summary>
        /// Left and right are always 0 and only the status and navigation bar bits count, so
        /// DisplayCutout gives zero insets.
        /// </summary>
        public AndroidX.Core.Graphics.Insets GetInsets(int typeMask)
            => AndroidX.Core.Graphics.Insets.Of(0, (typeMask & Type.StatusBars()) != 0 ? insets.SystemWindowInsetTop : 0, 0, (typeMask & Type.NavigationBars()) != 0 ? insets.SystemWindowInsetBottom : 0);

        public static class Type
        {
            public static int StatusBars() => 1;
            public static int NavigationBars() => 2;
            public static int SystemBars() => StatusBars() | NavigationBars();
            public static int DisplayCutout() => 128;
        }
    }

    /// <summary>The bars' icon appearance, kept on the window's platform insets controller as on Android 11 and later.</summary>
    public sealed class WindowInsetsControllerCompat : Java.Lang.Object
    {
        const int AppearanceLightStatusBarsFlag = 0x8;
        const int AppearanceLightNavigationBarsFlag = 0x10;
        readonly Android.Views.Window window;
        internal WindowInsetsControllerCompat(Android.Views.Window window) { this.window = window; }
        public bool AppearanceLightStatusBars { set => window.InsetsController.SetSystemBarsAppearance(value ? AppearanceLightStatusBarsFlag : 0, AppearanceLightStatusBarsFlag); }
        public bool AppearanceLightNavigationBars { set => window.InsetsController.SetSystemBarsAppearance(value ? AppearanceLightNavigationBarsFlag : 0, AppearanceLightNavigationBarsFlag); }
    }
}
