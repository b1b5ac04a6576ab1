// Stand-in for Mono.Android's Android.OS namespace: bundles, the build version, handlers and file descriptors.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        Base = 1, Kitkat = 19, Lollipop = 21, LollipopMr1 = 22, M = 23, N = 24, NMr1 = 25, O = 26, OMr1 = 27,
        P = 28, Q = 29, R = 30, S = 31, SV2 = 32, Tiramisu = 33, UpsideDownCake = 34, VanillaIceCream = 35,
    }

    public static class Build
    {
        public static string Manufacturer => "generic";
        public static string Model => "stand-in";
        public static string Brand => "generic";
        public static string Device => "generic";
        public static string Product => "generic";
        public static string Id => "STANDIN";
        /// <summary>The device's serial number: this machine's name.</summary>
        public static string Serial => System.Environment.MachineName;

        public static class VERSION
        {
            /// <summary>The API level the stand-in device reports (ANDROID_SDK_INT, else 33).</summary>
            public static BuildVersionCodes SdkInt =>
                int.TryParse(System.Environment.GetEnvironmentVariable("ANDROID_SDK_INT"), out var level) ? (BuildVersionCodes)level : BuildVersionCodes.Tiramisu;
            public static string Release => ((int)SdkInt).ToString();
            public static string Sdk => ((int)SdkInt).ToString();
        }
    }

    public interface IParcelable : IJavaObject
    {
    }

    public class Bundle : Java.Lang.Object, IParcelable
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public Bundle() { }
        public ICollection<string> KeySet() => values.Keys;
        public bool ContainsKey(string key) => values.ContainsKey(key);
        public bool IsEmpty => values.Count == 0;
        public void Put(string key, object value) => values[key] = value;
        public object Get(string key) => values.TryGetValue(key, out var v) ? v : null;
        public void PutAll(Bundle other) { foreach (var kv in other.values) values[kv.Key] = kv.Value; }
        public void PutString(string key, string value) => values[key] = value;
        public void PutInt(string key, int value) => values[key] = value;
        public void PutLong(string key, long value) => values[key] = value;
        public void PutBoolean(string key, bool value) => values[key] = value;
        public void PutDouble(string key, double value) => values[key] = value;
        public string GetString(string key) => Get(key) as string;
        public string GetString(string key, string defaultValue) => Get(key) as string ?? defaultValue;
        public int GetInt(string key, int defaultValue = 0) => Get(key) is int v ? v : defaultValue;
        public long GetLong(string key, long defaultValue = 0) => Get(key) is long v ? v : defaultValue;
        public bool GetBoolean(string key, bool defaultValue = false) => Get(key) is bool v ? v : defaultValue;
        public double GetDouble(string key, double defaultValue = 0) => Get(key) is double v ? v : defaultValue;
        public void PutStringArrayList(string key, IList<string> value) => values[key] = value;
        public IList<string> GetStringArrayList(string key) => Get(key) as IList<string>;
    }

    public class Looper : Java.Lang.Object
    {
        static readonly Looper main = new Looper();
        public static Looper MainLooper => main;
        /// <summary>
        /// Returns the main looper on every thread, whereas Android returns the calling thread's
        /// own looper, or null on a thread without one.
        /// </summary>
        public static Looper MyLooper() => main;

        // The device's main thread: a device stand-in hands over its queue (a synchronization context) and how to
        // tell its thread; until then posted work runs at once, as before.
        System.Threading.SynchronizationContext queue;
        Func<bool> onQueueThread;

        /// <summary>Makes the queue the main looper's: posted work and activities' lifecycles run on it.</summary>
        public static void PrepareMainLooper(System.Threading.SynchronizationContext queue, Func<bool> onQueueThread)
        {
            main.queue = queue;
            main.onQueueThread = onQueueThread;
        }

        public bool IsCurrentThread => onQueueThread == null || onQueueThread();
        public bool IsPrepared => queue != null;

        /// <summary>Queues the action on the main thread; false when no device prepared the looper.</summary>
        public bool Post(Action action)
        {
            if (queue == null) return false;
            queue.Post(_ => action(), null);
            return true;
        }

        /// <summary>Queues the action after the delay; the queue counts it as work under way until it has run.</summary>
        public bool PostDelayed(Action action, long delayMillis)
        {
            var target = queue;
            if (target == null) return false;
            target.OperationStarted();
            System.Threading.Tasks.Task.Delay(TimeSpan.FromMilliseconds(Math.Max(0, delayMillis))).ContinueWith(_ => target.Post(__ =>
            {
                try { action(); }
                finally { target.OperationCompleted(); }
            }, null));
            return true;
        }
    }

    /// <summary>Runs posted work at once, or after its delay on the thread pool.</summary>
    public class Handler : Java.Lang.Object
    {
        public Handler() { }
        /// <summary>
        /// The looper argument is ignored; posts still go through the main looper or run directly.
        /// </summary>
        public Handler(Looper looper) { }
        public bool Post(Action action) { if (!Looper.MainLooper.Post(action)) action(); return true; }
        /// <summary>
        /// Runs the runnable at once on the calling thread, while Android queues it on the
        /// handler's looper.
        /// </summary>
        public bool Post(Java.Lang.IRunnable runnable) { runnable.Run(); return true; }
        public bool PostDelayed(Action action, long delayMillis)
        {
            var cancel = new System.Threading.CancellationTokenSource();
            lock (delayed) delayed.Add((action, cancel));
            Action run = () =>
            {
                lock (delayed) delayed.Remove((action, cancel));
                if (!cancel.IsCancellationRequested) action();
            };
            if (Looper.MainLooper.PostDelayed(run, delayMillis)) return true;
            System.Threading.Tasks.Task.Delay(TimeSpan.FromMilliseconds(delayMillis)).ContinueWith(_ => run());
            return true;
        }
        public bool PostDelayed(Java.Lang.IRunnable runnable, long delayMillis) => PostDelayed(runnable.Run, delayMillis);
        public void RemoveCallbacks(Java.Lang.IRunnable runnable) => RemoveCallbacks(runnable.Run);
        /// <summary>
        /// Does nothing here, while Android drops the handler's pending callbacks and messages for
        /// the token, or all of them when it is null.
        /// </summary>
        public void RemoveCallbacksAndMessages(Java.Lang.Object token) { }

        readonly System.Collections.Generic.List<(Action action, System.Threading.CancellationTokenSource cancel)> delayed = new System.Collections.Generic.List<(Action, System.Threading.CancellationTokenSource)>();

        /// <summary>Drops the action's delayed posts that have not run yet.</summary>
        public void RemoveCallbacks(Action action)
        {
            lock (delayed)
            {
                foreach (var post in delayed.FindAll(p => p.action == action)) post.cancel.Cancel();
                delayed.RemoveAll(p => p.action == action);
            }
        }
    }

    public class CancellationSignal : Java.Lang.Object
    {
        public bool IsCanceled { get; private set; }
        public void Cancel() => IsCanceled = true;
    }

    public interface IBinder : IJavaObject
    {
    }

    public class Binder : Java.Lang.Object, IBinder
    {
    }

    public enum ParcelFileMode
    {
        ReadOnly = 268435456,
        WriteOnly = 536870912,
        ReadWrite = 805306368,
        Create = 134217728,
        Truncate = 67108864,
    }

    /// <summary>An open file, as the platform hands one to a reader or a writer.</summary>
    public class ParcelFileDescriptor : Java.Lang.Object
    {
        ParcelFileDescriptor(string path, ParcelFileMode mode) { Path = path; Mode = mode; }
        public string Path { get; }
        public ParcelFileMode Mode { get; }
        public Java.IO.FileDescriptor FileDescriptor => new Java.IO.FileDescriptor(Path);
        /// <summary>
        /// Opens nothing and only keeps the path and mode, so a missing file raises no
        /// FileNotFoundException here, unlike Android; Close likewise does nothing.
        /// </summary>
        public static ParcelFileDescriptor Open(Java.IO.File file, ParcelFileMode mode) => new ParcelFileDescriptor(file.AbsolutePath, mode);
        public void Close() { }
    }
}
