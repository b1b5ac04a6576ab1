// Stand-in for the system's activity manager: the task's stack of activities, once a device stand-in has prepared
// the main looper (Looper.PrepareMainLooper); before that, started activities are only recorded (AndroidDevice).
// As on Android, a start is carried out on the main thread after the caller's code has run: the activity on top is
// paused, the new one made with its intent and title (its [Activity] label) and created, started and resumed, its
// options menu made, then the one below stopped (finished when it has NoHistory). A finished activity is paused,
// stopped and destroyed, its dialogs with it; the one below restarts, gets the result it asked for and resumes.
// Flags: ClearTop (with SingleTop: the instance found gets the intent), SingleTop and LaunchMode.SingleTop,
// NewTask with ClearTask. An intent that names no activity of the app goes to another app (OtherApp), whose result
// a device hands back (Answer).
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public static class ActivityStack
    {
        sealed class Record
        {
            public Activity Activity;
            public Activity Caller;
            public int RequestCode = -1;
            public bool Resumed, Stopped;
            public Menu OptionsMenu;
            public readonly List<(int requestCode, Result result, Intent data)> Results = new List<(int, Result, Intent)>();
        }

        static readonly List<Record> stack = new List<Record>();
        static readonly List<(Intent intent, Activity caller, int requestCode)> askedOtherApps = new List<(Intent, Activity, int)>();

        /// <summary>The activities of the task, bottom first.</summary>
        public static IReadOnlyList<Activity> Activities => stack.ConvertAll(r => r.Activity);

        /// <summary>The activity on top (the one shown), null when the task is empty.</summary>
        public static Activity Top => stack.Count > 0 ? stack[stack.Count - 1].Activity : null;

        /// <summary>The options menu the activity made (its toolbar's items).</summary>
        public static Menu OptionsMenu(Activity activity) => stack.Find(r => r.Activity == activity)?.OptionsMenu;

        /// <summary>An intent for another app (a browser, a viewer, a share sheet, the dialer): the device shows it.</summary>
        public static event Action<Intent> OtherApp;

        /// <summary>Whether another app of the device takes an intent that names no activity (a device stand-in's camera or
        /// gallery); by default the device holds no other apps.</summary>
        public static Func<Intent, bool> OtherAppTakes { get; set; } = intent => false;

        internal static void Start(Context from, Intent intent, int requestCode)
        {
            Looper.MainLooper.Post(() => Launch(from, intent, requestCode));
        }

        internal static void Finished(Activity activity) => Looper.MainLooper.Post(Sweep);

        /// <summary>Another app's result for an intent started for one (the gallery's picture): the activity that asked
        /// gets it. Call on the main thread.</summary>
        public static void Answer(Intent intent, Result result, Intent data)
        {
            var found = askedOtherApps.FindIndex(a => a.intent == intent);
            if (found < 0) return;
            var (_, caller, requestCode) = askedOtherApps[found];
            askedOtherApps.RemoveAt(found);
            if (!caller.IsFinishing) caller.PerformActivityResult(requestCode, result, data);
        }

        /// <summary>The device's back key: the activity on top handles it.</summary>
        public static void Back() => Top?.OnBackPressed();

        static void Launch(Context from, Intent intent, int requestCode)
        {
            var type = intent.ComponentType;
            if (type == null || !typeof(Activity).IsAssignableFrom(type))
            {
                if (requestCode >= 0 && from is Activity caller) askedOtherApps.Add((intent, caller, requestCode));
                OtherApp?.Invoke(intent);
                return;
            }
            var attribute = type.GetCustomAttribute<ActivityAttribute>() ?? new ActivityAttribute();
            if ((intent.Flags & (ActivityFlags.NewTask | ActivityFlags.ClearTask)) == (ActivityFlags.NewTask | ActivityFlags.ClearTask))
                foreach (var record in stack) record.Activity.Finish();
            var singleTop = (intent.Flags & ActivityFlags.SingleTop) != 0 || attribute.LaunchMode == Android.Content.PM.LaunchMode.SingleTop;
            if ((intent.Flags & ActivityFlags.ClearTop) != 0)
            {
                var found = stack.FindLastIndex(r => r.Activity.GetType() == type && !r.Activity.IsFinishing);
                if (found >= 0)
                {
                    for (var i = found + 1; i < stack.Count; i++) stack[i].Activity.Finish();
                    if (singleTop)
                    {
                        Sweep();
                        stack[found].Activity.Intent = intent;
                        stack[found].Activity.PerformNewIntent(intent);
                        return;
                    }
                    stack[found].Activity.Finish();
                }
            }
            var below = stack.FindLast(r => !r.Activity.IsFinishing);
            if (singleTop && below != null && below == stack[stack.Count - 1] && below.Activity.GetType() == type)
            {
                below.Activity.Intent = intent;
                below.Activity.PerformNewIntent(intent);
                return;
            }
            foreach (var record in stack)
                if (record.Resumed) { record.Resumed = false; record.Activity.PerformPause(); }
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            activity.Title = Label(attribute.Label);
            var added = new Record { Activity = activity, Caller = requestCode >= 0 ? from as Activity : null, RequestCode = requestCode };
            stack.Add(added);
            activity.PerformCreate(null);
            if (!activity.IsFinishing)
            {
                activity.PerformStart();
                activity.PerformPostCreate(null);
                added.Resumed = true;
                activity.PerformResume();
                added.OptionsMenu = new Menu();
                activity.OnCreateOptionsMenu(added.OptionsMenu);
            }
            foreach (var record in stack.ToArray())
            {
                if (record == added || record.Stopped) continue;
                record.Stopped = true;
                record.Activity.PerformStop();
                if (record.Activity.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true) record.Activity.Finish();
            }
            Sweep();
        }

        static void Sweep()
        {
            Record finished;
            while ((finished = stack.FindLast(r => r.Activity.IsFinishing)) != null)
            {
                var wasTop = finished == stack[stack.Count - 1];
                if (finished.Resumed) { finished.Resumed = false; finished.Activity.PerformPause(); }
                stack.Remove(finished);
                var caller = finished.Caller == null ? null : stack.Find(r => r.Activity == finished.Caller);
                caller?.Results.Add((finished.RequestCode, finished.Activity.ResultCode, finished.Activity.ResultData));
                var next = stack.Count > 0 ? stack[stack.Count - 1] : null;
                if (wasTop && next != null && !next.Activity.IsFinishing)
                {
                    if (next.Stopped)
                    {
                        next.Stopped = false;
                        next.Activity.PerformRestart();
                        next.Activity.PerformStart();
                    }
                    foreach (var (code, result, data) in next.Results.ToArray()) next.Activity.PerformActivityResult(code, result, data);
                    next.Results.Clear();
                    next.Resumed = true;
                    next.Activity.PerformResume();
                }
                if (!finished.Stopped) { finished.Stopped = true; finished.Activity.PerformStop(); }
                finished.Activity.PerformDestroy();
                lock (AlertDialog.Showing) AlertDialog.Showing.RemoveAll(d => d.Context == finished.Activity);
            }
        }

        static string Label(string label)
        {
            if (label == null || !label.StartsWith("@string/")) return label;
            return Android.Content.Res.PackagedResources.GetString(Android.Content.Res.PackagedResources.IdOf("string", label.Substring(8))) ?? label;
        }
    }
}
