// Stand-in for Mono.Android's notification, alarm, dialog and activity-manager types in Android.App: a
// notification manager that keeps what was posted, alarms that are kept and go off once a device runs the main
// looper, dialogs that hold their texts.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public class Notification : Java.Lang.Object
    {
        public string ChannelId { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public PendingIntent ContentIntent { get; set; }
        public NotificationFlags Flags { get; set; }
        public int Number { get; set; }
        public Android.Graphics.Bitmap LargeIcon { get; set; }
        public string BigText { get; set; }

        public class Builder : Java.Lang.Object
        {
            internal readonly Notification notification = new Notification();
            public Builder(Context context) { }
            public Builder(Context context, string channelId) { notification.ChannelId = channelId; }
            public Builder SetContentTitle(string title) { notification.Title = title; return this; }
            public Builder SetContentText(string text) { notification.Text = text; return this; }
            public Builder SetContentIntent(PendingIntent intent) { notification.ContentIntent = intent; return this; }
            /// <summary>
            /// SetAutoCancel(false) leaves an auto-cancel flag already set in place here, unlike
            /// Android, which clears the flag.
            /// </summary>
            public Builder SetAutoCancel(bool autoCancel) { if (autoCancel) notification.Flags |= NotificationFlags.AutoCancel; return this; }
            /// <summary>
            /// SetSmallIcon, SetDefaults and SetSound ignore their arguments in this stub, so the
            /// built notification carries none of them.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetNumber(int number) { notification.Number = number; return this; }
            public Builder SetDefaults(NotificationDefaults defaults) => this;
            public Builder SetSound(Android.Net.Uri sound) => this;
            public Builder SetChannelId(string channelId) { notification.ChannelId = channelId; return this; }
            public Builder SetLargeIcon(Android.Graphics.Bitmap icon) { notification.LargeIcon = icon; return this; }
            public Notification Build() => notification;
        }

        public class BigTextStyle : Java.Lang.Object
        {
            readonly Builder builder;
            public BigTextStyle(Builder builder) { this.builder = builder; }
            public BigTextStyle BigText(string text) { builder.notification.BigText = text; return this; }
            public Notification Build() => builder.Build();
        }
    }

    [Flags]
    public enum NotificationFlags { AutoCancel = 16, OngoingEvent = 2, NoClear = 32, ForegroundService = 64, OnlyAlertOnce = 8, GroupSummary = 512, Ongoing = OngoingEvent }

    public enum NotificationImportance { None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, Java.Lang.ICharSequence name, NotificationImportance importance) { Id = id; Name = name?.ToString(); Importance = importance; }
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; Importance = importance; }
        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; set; }
        public string Description { get; set; }
        public void EnableVibration(bool vibration) { }
        public void EnableLights(bool lights) { }
        public void SetVibrationPattern(long[] pattern) { }
        public void SetShowBadge(bool showBadge) { }
        public int LightColor { get; set; }
        public NotificationVisibility LockscreenVisibility { get; set; }
        public void SetSound(Android.Net.Uri sound, Android.Media.AudioAttributes audioAttributes) { }
    }

    public class NotificationManager : Java.Lang.Object
    {
        public readonly Dictionary<int, Notification> Posted = new Dictionary<int, Notification>();
        public readonly Dictionary<string, NotificationChannel> Channels = new Dictionary<string, NotificationChannel>();
        public void Notify(int id, Notification notification) { lock (Posted) Posted[id] = notification; Application.Device.Show(notification); }
        public void Notify(string tag, int id, Notification notification) => Notify(id, notification);
        public void Cancel(int id) { lock (Posted) Posted.Remove(id); }
        public void DeleteNotificationChannel(string channelId) { lock (Channels) Channels.Remove(channelId ?? ""); }
        public void CancelAll() { lock (Posted) Posted.Clear(); }
        public void CreateNotificationChannel(NotificationChannel channel) { lock (Channels) Channels[channel.Id] = channel; }
        public NotificationChannel GetNotificationChannel(string channelId) { lock (Channels) return Channels.TryGetValue(channelId, out var c) ? c : null; }
        /// <summary>
        /// This stub always reports notifications as enabled, unlike Android, which reflects the
        /// user's setting for the app.
        /// </summary>
        public bool AreNotificationsEnabled() => true;
    }

    [Flags]
    public enum PendingIntentFlags { OneShot = 1073741824, NoCreate = 536870912, CancelCurrent = 268435456, UpdateCurrent = 134217728, Immutable = 67108864, Mutable = 33554432 }

    public sealed class PendingIntent : Java.Lang.Object
    {
        PendingIntent(Intent intent, int requestCode, string kind) { Intent = intent; RequestCode = requestCode; Kind = kind; }
        public Intent Intent { get; }
        public int RequestCode { get; }
        public string Kind { get; }
        /// <summary>
        /// The flags are ignored and every call gives a new object, unlike Android, where a
        /// matching intent and request code give the same pending intent and NoCreate gives null if
        /// none exists.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent, requestCode, "activity");
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent, requestCode, "broadcast");
        public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent, requestCode, "service");
        /// <summary>
        /// Cancel does nothing here; Android would cancel the pending intent so it could no longer
        /// be sent.
        /// </summary>
        public void Cancel() { }

        /// <summary>Carries out the intent as the app that made it would: starts the activity or service, or delivers the
        /// broadcast (to the receiver it names, else to the receivers registered for its action).</summary>
        public void Send()
        {
            var context = Application.Context;
            if (Kind == "activity") context.StartActivity(Intent.AddFlags(ActivityFlags.NewTask));
            else if (Kind == "service") context.StartService(Intent);
            else if (Intent.ComponentType != null && typeof(BroadcastReceiver).IsAssignableFrom(Intent.ComponentType)) ((BroadcastReceiver)Activator.CreateInstance(Intent.ComponentType)).OnReceive(context, Intent);
            else context.SendBroadcast(Intent);
        }
    }

    public enum AlarmType { Rtc = 1, RtcWakeup = 0, ElapsedRealtime = 3, ElapsedRealtimeWakeup = 2 }

    public class AlarmManager : Java.Lang.Object
    {
        public const long IntervalFifteenMinutes = 900000;
        public const long IntervalHalfHour = 1800000;
        public const long IntervalHour = 3600000;
        public const long IntervalDay = 86400000;
        public readonly List<(AlarmType type, long at, long interval, PendingIntent operation)> Alarms = new List<(AlarmType, long, long, PendingIntent)>();
        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation) => Add((type, triggerAtMillis, 0, operation));
        public void SetExact(AlarmType type, long triggerAtMillis, PendingIntent operation) => Set(type, triggerAtMillis, operation);
        public void SetExactAndAllowWhileIdle(AlarmType type, long triggerAtMillis, PendingIntent operation) => Set(type, triggerAtMillis, operation);
        public void SetAndAllowWhileIdle(AlarmType type, long triggerAtMillis, PendingIntent operation) => Set(type, triggerAtMillis, operation);
        public void SetRepeating(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation) => Add((type, triggerAtMillis, intervalMillis, operation));
        public void SetInexactRepeating(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation) => SetRepeating(type, triggerAtMillis, intervalMillis, operation);
        /// <summary>
        /// SetWindow ignores the window length and fires at the window's start, and the inexact
        /// setters act exactly here.
        /// </summary>
        public void SetWindow(AlarmType type, long windowStartMillis, long windowLengthMillis, PendingIntent operation) => Set(type, windowStartMillis, operation);
        /// <summary>
        /// Two pending intents with the same kind, request code and component count as one here
        /// even if their actions differ, unlike Android, which compares action, data, type, class
        /// and categories.
        /// </summary>
        public void Cancel(PendingIntent operation) { lock (Alarms) Alarms.RemoveAll(a => a.operation == operation || (a.operation.Kind == operation.Kind && a.operation.RequestCode == operation.RequestCode && a.operation.Intent?.ComponentType == operation.Intent?.ComponentType)); }

        // Once a device has prepared the main looper, an alarm goes off at its time (RTC: wall-clock milliseconds;
        // elapsed: since the device started) on the main thread, while it is still set, and a repeating one is set again.
        void Add((AlarmType type, long at, long interval, PendingIntent operation) alarm)
        {
            lock (Alarms) Alarms.Add(alarm);
            // An alarm added before the main looper is prepared is kept in Alarms but is never
            // scheduled later, so it never fires, unlike Android.
            if (!Looper.MainLooper.IsPrepared) return;
            var rtc = alarm.type == AlarmType.Rtc || alarm.type == AlarmType.RtcWakeup;
            var delay = Math.Max(0, rtc ? alarm.at - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() : alarm.at - System.Environment.TickCount64);
            System.Threading.Tasks.Task.Delay(TimeSpan.FromMilliseconds(delay)).ContinueWith(_ => Looper.MainLooper.Post(() =>
            {
                lock (Alarms) if (!Alarms.Remove(alarm)) return;
                // The next time is the old time plus the interval and the delay is clamped at 0,
                // so an alarm set ten intervals in the past fires eleven times in quick
                // succession.
                if (alarm.interval > 0) Add((alarm.type, alarm.at + alarm.interval, alarm.interval, alarm.operation));
                alarm.operation.Send();
            }));
        }
    }

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        public Dialog(Context context) { Context = context; }
        public Context Context { get; }
        public bool IsShowing { get; private set; }
        public Android.Views.Window Window { get; } = new Android.Views.Window();
        public virtual void Show() { IsShowing = true; showListener?.OnShow(this); Application.Device.Show(this); }
        public virtual void Dismiss() { var was = IsShowing; IsShowing = false; if (was) { DismissEvent?.Invoke(this, EventArgs.Empty); dismissListener?.OnDismiss(this); } }
        public virtual void Cancel() { if (IsShowing) cancelListener?.OnCancel(this); Dismiss(); }
        public void Hide() => IsShowing = false;
        public void SetCancelable(bool flag) => Cancelable = flag;
        public bool Cancelable { get; private set; } = true;
        /// <summary>
        /// Touching outside the dialog is not simulated here, so this setting is ignored.
        /// </summary>
        public void SetCanceledOnTouchOutside(bool cancel) { }
        public void SetContentView(Android.Views.View view) => Window.SetContentView(view);
        public void SetContentView(int layoutResId) { var view = Android.Content.Res.PackagedResources.Inflate(Context, layoutResId); if (view != null) Window.SetContentView(view); }
        public virtual void SetTitle(string title) => Title = title;
        public string Title { get; private set; }
        public Android.Views.View FindViewById(int id) => Window.FindViewById(id);
        public T FindViewById<T>(int id) where T : Android.Views.View => FindViewById(id) as T;

        IDialogInterfaceOnDismissListener dismissListener;
        IDialogInterfaceOnShowListener showListener;
        IDialogInterfaceOnCancelListener cancelListener;
        public event EventHandler DismissEvent;
        public void SetOnCancelListener(IDialogInterfaceOnCancelListener listener) => cancelListener = listener;
        public void SetOnDismissListener(IDialogInterfaceOnDismissListener listener) => dismissListener = listener;
        public void SetOnShowListener(IDialogInterfaceOnShowListener listener) => showListener = listener;
    }

    public class AlertDialog : Dialog
    {
        readonly Dictionary<int, (string text, EventHandler<DialogClickEventArgs> handler)> buttons = new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();
        protected AlertDialog(Context context) : base(context) { }
        public string Message { get; private set; }
        public void SetMessage(string message) => Message = message;
        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => buttons[whichButton] = (text, handler);
        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton((int)DialogButtonType.Positive, text, handler);
        public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler) => SetButton((int)DialogButtonType.Negative, text, handler);
        /// <summary>Presses a button as a user would: its handler runs and the dialog closes.</summary>
        public void Press(DialogButtonType which)
        {
            if (buttons.TryGetValue((int)which, out var b)) b.handler?.Invoke(this, new DialogClickEventArgs((int)which));
            Dismiss();
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog;
            public Builder(Context context) { dialog = new AlertDialog(context); }
            public Builder SetTitle(string title) { dialog.SetTitle(title); return this; }
            public Builder SetMessage(string message) { dialog.SetMessage(message); return this; }
            public Builder SetCancelable(bool cancelable) { dialog.SetCancelable(cancelable); return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.SetButton((int)DialogButtonType.Positive, text, handler); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.SetButton((int)DialogButtonType.Negative, text, handler); return this; }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.SetButton((int)DialogButtonType.Neutral, text, handler); return this; }
            public Builder SetView(Android.Views.View view) { dialog.SetContentView(view); return this; }
            public Builder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler) { dialog.SetSingleChoiceItems(items, checkedItem, handler); return this; }
            public AlertDialog Create() => dialog;
            public AlertDialog Show() { dialog.Show(); return dialog; }

            /// <summary>
            /// The theme resource id is ignored in this stub.
            /// </summary>
            public Builder(Context context, int themeResId) : this(context) { }
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNegativeButton(dialog.Context.GetString(textId), handler);
        }

        public Android.Widget.ListView ListView { get; private set; }
        readonly Dictionary<int, Android.Widget.Button> buttonViews = new Dictionary<int, Android.Widget.Button>();
        /// <summary>The view of a button (DialogButtonType); it exists once the dialog is shown.</summary>
        public Android.Widget.Button GetButton(int whichButton)
        {
            // Null is given until the dialog shows and for buttons never set, unlike Android,
            // where a shown dialog returns all three buttons, with unset ones hidden.
            if (!IsShowing || !buttons.TryGetValue(whichButton, out var b)) return null;
            if (!buttonViews.TryGetValue(whichButton, out var view)) buttonViews[whichButton] = view = new Android.Widget.Button(Context) { Text = b.text };
            return view;
        }
        /// <summary>Chooses an item of a single-choice list as a user would: it is checked and its handler runs.</summary>
        public void ChooseItem(int which) { if (ListView != null) ListView.CheckedItemPosition = which; itemHandler?.Invoke(this, new DialogClickEventArgs(which)); }
        EventHandler<DialogClickEventArgs> itemHandler;
        internal void SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler)
        {
            ListView = new Android.Widget.ListView(Context) { Items = items, CheckedItemPosition = checkedItem };
            itemHandler = handler;
        }

        // The device's view of dialogs: those showing, their buttons and choice items.
        public static readonly List<AlertDialog> Showing = new List<AlertDialog>();
        public override void Show() { base.Show(); lock (Showing) { Showing.Remove(this); Showing.Add(this); } }
        public override void Dismiss() { base.Dismiss(); lock (Showing) Showing.Remove(this); }
        public IEnumerable<(int which, string text)> ButtonTexts { get { foreach (var b in buttons) yield return (b.Key, b.Value.text); } }
        /// <summary>Taps a button: its own click handlers where the app set some after Show, else the dialog's handler and close.</summary>
        public void Tap(int whichButton)
        {
            if (buttonViews.TryGetValue(whichButton, out var view) && view.HasClickHandlers) view.PerformClick();
            else Press((DialogButtonType)whichButton);
        }
    }

    public enum Importance { Foreground = 100, Visible = 200, Service = 300, Cached = 400, Gone = 1000 }

    public class ActivityManager : Java.Lang.Object
    {
        /// <summary>
        /// The list always holds one entry, the app's package in the foreground; it is not read
        /// from the device.
        /// </summary>
        public IList<RunningAppProcessInfo> RunningAppProcesses { get; } = new List<RunningAppProcessInfo>
        {
            new RunningAppProcessInfo { ProcessName = Application.Context.PackageName, Importance = Importance.Foreground },
        };
        /// <summary>
        /// Both values are fixed here rather than read from the device.
        /// </summary>
        public bool IsLowRamDevice => false;
        public int MemoryClass => 256;
        /// <summary>
        /// Memory figures come from the .NET garbage collector's view of the process, not from the
        /// device's RAM, and LowMemory is never set.
        /// </summary>
        public void GetMemoryInfo(MemoryInfo outInfo) { outInfo.AvailMem = GC.GetGCMemoryInfo().TotalAvailableMemoryBytes - GC.GetTotalMemory(false); outInfo.TotalMem = GC.GetGCMemoryInfo().TotalAvailableMemoryBytes; }

        public class RunningAppProcessInfo : Java.Lang.Object
        {
            public string ProcessName { get; set; }
            public Importance Importance { get; set; }
        }

        public class MemoryInfo : Java.Lang.Object
        {
            public long AvailMem { get; set; }
            public long TotalMem { get; set; }
            public bool LowMemory { get; set; }
        }
    }
}
