// Stand-in for Mono.Android's progress dialog, the device's vibrator, text spans, launcher shortcuts, icons and
// Java.Interop's Export attribute, as the loyalty app calls them.
using System;
using System.Collections.Generic;
using Android.Content;

namespace Android.App
{
    /// <summary>A dialog showing a message while work runs; the device shows it until it is dismissed.</summary>
    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
    }
}

namespace Android.OS
{
    public class Vibrator : Java.Lang.Object
    {
        public long Vibrated { get; private set; }
        /// <summary>
        /// In this stub Vibrate only adds the duration to Vibrated and nothing vibrates, unlike
        /// Android, which runs the device's vibrator.
        /// </summary>
        public void Vibrate(long milliseconds) => Vibrated += milliseconds;
    }
}

namespace Android.Text.Style
{
    public class ForegroundColorSpan : Java.Lang.Object
    {
        public ForegroundColorSpan(int color) { ForegroundColor = color; }
        public int ForegroundColor { get; }
    }
}

namespace Android.Text
{
    public enum SpanTypes { ExclusiveExclusive = 33 }

    public class SpannableString : Java.Lang.Object, Java.Lang.ICharSequence
    {
        readonly string text;
        public SpannableString(string text) { this.text = text ?? ""; }
        public int Length() => text.Length;
        /// <summary>
        /// SetSpan ignores all its arguments here, so no span is kept on the text, unlike Android,
        /// which stores the span over the given range.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) { }
        public override string ToString() => text;
    }
}

namespace Android.Content.PM
{
    public class ShortcutInfo : Java.Lang.Object
    {
        public string Id { get; private set; }
        public string ShortLabel { get; private set; }
        public Intent Intent { get; private set; }

        public class Builder : Java.Lang.Object
        {
            readonly ShortcutInfo info = new ShortcutInfo();
            public Builder(Context context, string id) { info.Id = id; }
            public Builder SetShortLabel(string label) { info.ShortLabel = label; return this; }
            public Builder SetLongLabel(string label) => this;
            public Builder SetIcon(Android.Graphics.Drawables.Icon icon) => this;
            public Builder SetIntent(Intent intent) { info.Intent = intent; return this; }
            public ShortcutInfo Build() => info;
        }
    }

    /// <summary>The launcher of the stand-in device keeps the shortcuts pinned to it.</summary>
    public class ShortcutManager : Java.Lang.Object
    {
        public readonly List<ShortcutInfo> Pinned = new List<ShortcutInfo>();
        public bool IsRequestPinShortcutSupported => true;
        /// <summary>
        /// The shortcut is pinned at once with no user prompt and true is returned, unlike Android,
        /// which asks the user and pins only after confirmation.
        /// </summary>
        public bool RequestPinShortcut(ShortcutInfo shortcut, Android.Content.IntentSender resultIntent) { Pinned.Add(shortcut); return true; }
    }
}

namespace Android.Content
{
    public class IntentSender : Java.Lang.Object { }
}

namespace Android.Graphics.Drawables
{
    public class Icon : Java.Lang.Object
    {
        public Android.Graphics.Bitmap Bitmap { get; private set; }
        public static Icon CreateWithBitmap(Android.Graphics.Bitmap bitmap) => new Icon { Bitmap = bitmap };
    }
}

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute() { }
        public ExportAttribute(string name) { Name = name; }
        public string Name { get; }
    }
}

namespace Android.Text.Method
{
    public class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod { }
}

namespace Android.Content
{
    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException() : base("No activity found to handle the intent.") { }
    }
}
