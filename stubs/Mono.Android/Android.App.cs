// Stand-in for Mono.Android's Android.App namespace: activities, the application, services, dialogs,
// notifications, alarms and downloads, with the registration attributes the heads carry.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1,
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
        public bool AlwaysRetainTaskState { get; set; }
        public bool ClearTaskOnLaunch { get; set; }
        public string Name { get; set; }
        public string TaskAffinity { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
        public bool HardwareAccelerated { get; set; }
        public bool ResizeableActivity { get; set; }
        public bool ExcludeFromRecents { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool AllowBackup { get; set; }
        public bool Debuggable { get; set; }
        public bool UsesCleartextTraffic { get; set; }
        public bool LargeHeap { get; set; }
        public string Name { get; set; }

        public bool ResizeableActivity { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public bool Exported { get; set; }
        public bool Enabled { get; set; }
        public string Permission { get; set; }
        public string Process { get; set; }
        public Android.Content.PM.ForegroundService ForegroundServiceType { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string DataHost { get; set; }
        public string DataMimeType { get; set; }
        public int Priority { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute(string name) { Name = name; }
        public string Name { get; }
        public string Value { get; set; }
        public string Resource { get; set; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class UsesPermissionAttribute : Attribute
    {
        public UsesPermissionAttribute() { }
        public UsesPermissionAttribute(string name) { Name = name; }
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class UsesFeatureAttribute : Attribute
    {
        public UsesFeatureAttribute() { }
        public UsesFeatureAttribute(string name) { Name = name; }
        public string Name { get; set; }
        public bool Required { get; set; }
    }

    public class Application : ContextWrapper
    {
        internal static readonly AndroidDevice Device = new AndroidDevice();
        internal static string PackageNameSetting = "com.mobileapp";
        static Context context;

        public Application() { context ??= this; }
        protected Application(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { context ??= this; }

        /// <summary>The application context; the first Application made in the process, else a plain one.</summary>
        public static Context Context => context ??= new Application();
        public static SynchronizationContextHandler SynchronizationContext { get; } = new SynchronizationContextHandler();
        public override Context ApplicationContext => this;

        public virtual void OnCreate() { }
        public virtual void OnTerminate() { }
        public virtual void OnLowMemory() { }
        public virtual void OnTrimMemory(TrimMemory level) { }

        readonly List<IActivityLifecycleCallbacks> lifecycleCallbacks = new List<IActivityLifecycleCallbacks>();
        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => lifecycleCallbacks.Add(callback);
        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => lifecycleCallbacks.Remove(callback);
        internal void Raise(Action<IActivityLifecycleCallbacks> call) { foreach (var c in lifecycleCallbacks.ToArray()) call(c); }

        public interface IActivityLifecycleCallbacks : IJavaObject
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }

        // An activity started from the application context (a new task) goes to the activity manager too.
        public override void StartActivity(Intent intent) { base.StartActivity(intent); ActivityStack.Start(this, intent, -1); }
    }

    public sealed class SynchronizationContextHandler
    {
        /// <summary>
        /// Post runs the callback at once on the calling thread, unlike Android, whose context
        /// queues it on the main thread.
        /// </summary>
        public void Post(System.Threading.SendOrPostCallback callback, object state) => callback(state);
    }

    public enum TrimMemory
    {
        Complete = 80,
        Moderate = 60,
        Background = 40,
        UiHidden = 20,
        RunningCritical = 15,
        RunningLow = 10,
        RunningModerate = 5,
    }

    public class Activity : ContextWrapper
    {
        public Activity() { }
        protected Activity(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public virtual Intent Intent { get; set; } = new Intent();
        public Window Window { get; } = new Window();
        public virtual View CurrentFocus => Window.DecorView.FindFocus();
        public bool IsFinishing { get; private set; }
        public bool IsDestroyed { get; private set; }
        public virtual Application Application => Application.Context as Application;
        public virtual ScreenOrientation RequestedOrientation { get; set; }
        public virtual IWindowManager WindowManager { get; } = new WindowManagerImpl();
        public virtual LayoutInflater LayoutInflater => LayoutInflater.From(this);
        public virtual string Title { get; set; }
        public Result ResultCode { get; private set; }
        public Intent ResultData { get; private set; }

        public virtual void SetContentView(int layoutResId) => Window.SetContentView(LayoutInflater.Inflate(layoutResId, null));
        public virtual void SetContentView(View view) => Window.SetContentView(view);
        public virtual View FindViewById(int id) => Window.DecorView.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;

        protected virtual void OnCreate(Bundle savedInstanceState) { Application.Device.ForegroundActivity = this; Raise(c => c.OnActivityCreated(this, savedInstanceState)); }
        protected virtual void OnStart() => Raise(c => c.OnActivityStarted(this));
        protected virtual void OnResume() { Application.Device.ForegroundActivity = this; Raise(c => c.OnActivityResumed(this)); }
        protected virtual void OnPause() => Raise(c => c.OnActivityPaused(this));
        protected virtual void OnStop() => Raise(c => c.OnActivityStopped(this));
        protected virtual void OnRestart() { }
        protected virtual void OnDestroy()
        {
            IsDestroyed = true;
            if (Application.Device.ForegroundActivity == this) Application.Device.ForegroundActivity = null;
            Raise(c => c.OnActivityDestroyed(this));
        }
        protected virtual void OnSaveInstanceState(Bundle outState) => Raise(c => c.OnActivitySaveInstanceState(this, outState));
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        protected virtual void OnPostCreate(Bundle savedInstanceState) { }
        public virtual void OnBackPressed() => Finish();
        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }
        public virtual void OnWindowFocusChanged(bool hasFocus) { }
        public virtual void OnLowMemory() { }
        public virtual void OnTrimMemory(TrimMemory level) { }
        public virtual bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e) => false;
        public virtual bool DispatchTouchEvent(MotionEvent ev) => Window.DecorView.DispatchTouchEvent(ev);
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual bool OnCreateOptionsMenu(IMenu menu) => false;

        void Raise(Action<Application.IActivityLifecycleCallbacks> call) => (Application.Context as Application)?.Raise(call);

        public virtual void Finish() { IsFinishing = true; ActivityStack.Finished(this); }
        /// <summary>
        /// FinishAffinity and FinishAndRemoveTask only finish this activity here, unlike Android,
        /// which also finishes the other activities of its task.
        /// </summary>
        public virtual void FinishAffinity() => Finish();
        public virtual void FinishAndRemoveTask() => Finish();
        /// <summary>
        /// Nothing is moved to the back in this stub; true is always returned.
        /// </summary>
        public virtual bool MoveTaskToBack(bool nonRoot) => true;
        public virtual void StartActivityForResult(Intent intent, int requestCode) { base.StartActivity(intent); ActivityStack.Start(this, intent, requestCode); }
        /// <summary>
        /// This overload drops the request code and starts the activity without asking for a
        /// result, so OnActivityResult is never called for it, unlike Android.
        /// </summary>
        public virtual void StartActivityForResult(Type type, int requestCode) => StartActivity(new Intent(this, type));
        public void SetResult(Result resultCode) => ResultCode = resultCode;
        public void SetResult(Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }
        /// <summary>
        /// If the main looper refuses the post, the action runs on the calling thread; the
        /// IRunnable overload below always runs it at once on the calling thread, unlike Android,
        /// which runs it on the UI thread.
        /// </summary>
        public void RunOnUiThread(Action action) { if (Looper.MainLooper.IsCurrentThread || !Looper.MainLooper.Post(action)) action(); }
        public void RunOnUiThread(Java.Lang.IRunnable action) => action.Run();
        /// <summary>
        /// No prompt is shown here: the result arrives synchronously with each permission's current
        /// state from CheckSelfPermission, unlike Android, which asks the user and calls back
        /// later.
        /// </summary>
        public virtual void RequestPermissions(string[] permissions, int requestCode)
            => OnRequestPermissionsResult(requestCode, permissions, Array.ConvertAll(permissions, p => CheckSelfPermission(p)));
        /// <summary>
        /// Always false here; Android answers from the user's earlier denials.
        /// </summary>
        public virtual bool ShouldShowRequestPermissionRationale(string permission) => false;
        public virtual void OverridePendingTransition(int enterAnim, int exitAnim) { }
        /// <summary>
        /// Recreate does nothing in this stub, unlike Android, which destroys and recreates the
        /// activity.
        /// </summary>
        public virtual void Recreate() { }
        public virtual MenuInflater MenuInflater => new MenuInflater(this);
        public virtual FragmentManager FragmentManager { get; } = new FragmentManager();
        public void RequestWindowFeature(WindowFeatures featureId) { }
        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;

        // The activity manager starts activities and runs their lifecycle (ActivityStack.cs).
        public override void StartActivity(Intent intent) { base.StartActivity(intent); ActivityStack.Start(this, intent, -1); }
        internal void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);
        internal void PerformStart() => OnStart();
        internal void PerformPostCreate(Bundle savedInstanceState) => OnPostCreate(savedInstanceState);
        internal void PerformRestart() => OnRestart();
        internal void PerformResume() => OnResume();
        internal void PerformPause() => OnPause();
        internal void PerformStop() => OnStop();
        internal void PerformDestroy() => OnDestroy();
        internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);
        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
    }

    public class Service : ContextWrapper
    {
        public Service() { }
        protected Service(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public virtual void OnCreate() { }
        public virtual void OnDestroy() { }
        public virtual IBinder OnBind(Intent intent) => null;
        [return: GeneratedEnum]
        public virtual StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public virtual void OnTaskRemoved(Intent rootIntent) { }
        /// <summary>
        /// The id is ignored and the notification is only stored, not posted, unlike Android, which
        /// shows it while the service runs in the foreground.
        /// </summary>
        public void StartForeground(int id, Notification notification) => ForegroundNotification = notification;
        public void StopForeground(bool removeNotification) { if (removeNotification) ForegroundNotification = null; }
        public void StopForeground(StopForegroundFlags flags) => StopForeground(flags == StopForegroundFlags.Remove);
        public void StopSelf() => Application.Device.StopService(new Intent(this, GetType()));
        public Notification ForegroundNotification { get; private set; }

        public Application Application => Android.App.Application.Context as Application;
    }

    public enum StartCommandResult { NotSticky = 2, RedeliverIntent = 3, Sticky = 1, StickyCompatibility = 0 }
    [Flags] public enum StartCommandFlags { Redelivery = 1, Retry = 2 }
    public enum StopForegroundFlags { Detach = 2, Remove = 1 }
}
