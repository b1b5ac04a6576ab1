// Stand-in for Mono.Android's Android.Views.Accessibility and Android.Views.InputMethods namespaces.
using System;
using Android.Content;
using Android.OS;

namespace Android.Views.Accessibility
{
    public class AccessibilityNodeInfo : Java.Lang.Object
    {
        public string ClassName { get; set; }
        public bool Clickable { get; set; }
        public string ContentDescription { get; set; }
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction { ImeNull = 0, Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6, Previous = 7 }

    [Flags]
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

    [Flags]
    public enum ShowFlags { Implicit = 1, Forced = 2 }

    /// <summary>The soft keyboard of the stand-in device: it is shown or hidden, nothing more.</summary>
    public class InputMethodManager : Java.Lang.Object
    {
        public bool IsKeyboardShown { get; private set; }
        public bool IsAcceptingText => IsKeyboardShown;
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) { var was = IsKeyboardShown; IsKeyboardShown = false; return was; }
        /// <summary>
        /// Always true here, ignoring the view and flags; Android can refuse and return false.
        /// </summary>
        public bool ShowSoftInput(View view, ShowFlags flags) { IsKeyboardShown = true; return true; }
        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) => IsKeyboardShown = !IsKeyboardShown;
    }
}

namespace Android.Content.Res
{
    public class AssetManager : Java.Lang.Object
    {
        public AssetFileDescriptor OpenFd(string fileName) => new AssetFileDescriptor(System.IO.Path.Combine(System.AppContext.BaseDirectory, "Assets", fileName));
        public System.IO.Stream Open(string fileName) => System.IO.File.OpenRead(System.IO.Path.Combine(System.AppContext.BaseDirectory, "Assets", fileName));
        public string[] List(string path)
        {
            var dir = System.IO.Path.Combine(System.AppContext.BaseDirectory, "Assets", path);
            // Only files are listed here; Android's AssetManager.List also names subfolders.
            return System.IO.Directory.Exists(dir) ? Array.ConvertAll(System.IO.Directory.GetFiles(dir), System.IO.Path.GetFileName) : new string[0];
        }
    }
}

namespace Android.Views.Accessibility
{
    public enum EventTypes { ViewClicked = 1, ViewFocused = 8, Announcement = 16384 }

    public class AccessibilityEvent : Java.Lang.Object
    {
        AccessibilityEvent(EventTypes type) { EventType = type; }
        public EventTypes EventType { get; }
        public System.Collections.Generic.IList<Java.Lang.ICharSequence> Text { get; } = new System.Collections.Generic.List<Java.Lang.ICharSequence>();
        public static AccessibilityEvent Obtain(EventTypes eventType) => new AccessibilityEvent(eventType);
    }

    /// <summary>The stand-in device runs no screen reader; events sent while one would be on are kept.</summary>
    public class AccessibilityManager : Java.Lang.Object
    {
        public bool IsEnabled { get; set; }
        public bool IsTouchExplorationEnabled { get; set; }
        public System.Collections.Generic.List<AccessibilityEvent> SentEvents { get; } = new System.Collections.Generic.List<AccessibilityEvent>();
        /// <summary>
        /// The event is kept whatever IsEnabled holds; Android throws IllegalStateException when
        /// accessibility is off.
        /// </summary>
        public void SendAccessibilityEvent(AccessibilityEvent e) => SentEvents.Add(e);
    }
}
