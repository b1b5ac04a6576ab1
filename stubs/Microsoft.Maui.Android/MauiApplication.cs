// Stand-in for MAUI's MauiApplication (Core's net10.0-android build): the Android application of a MAUI head. When
// Android creates it, it builds the head's MauiApp and raises the Android lifecycle events (AndroidLifecycle.cs)
// for every activity created after it.
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.LifecycleEvents;

namespace Microsoft.Maui
{
    public abstract class MauiApplication : global::Android.App.Application, IPlatformApplication
    {
        protected MauiApplication(IntPtr handle, JniHandleOwnership ownership) : base(handle, ownership) { }

        protected abstract MauiApp CreateMauiApp();

        public IServiceProvider Services { get; protected set; }

        /// <summary>The app CreateMauiApp built, for a device stand-in to run.</summary>
        public MauiApp MauiApp { get; private set; }

        public IApplication Application { get; protected set; }

        public override void OnCreate()
        {
            RegisterActivityLifecycleCallbacks(new ActivityLifecycleCallbacks());

            IPlatformApplication.Current = this;
            MauiApp = CreateMauiApp();
            Services = MauiApp.Services;
            Application = Services.GetRequiredService<IApplication>();

            base.OnCreate();
        }

        sealed class ActivityLifecycleCallbacks : Java.Lang.Object, global::Android.App.Application.IActivityLifecycleCallbacks
        {
            public void OnActivityCreated(Activity activity, Bundle savedInstanceState) =>
                IPlatformApplication.Current?.Services?.GetService<ILifecycleEventService>()
                    ?.InvokeEvents<AndroidLifecycle.OnCreate>(nameof(AndroidLifecycle.OnCreate), del => del(activity, savedInstanceState));

            public void OnActivityDestroyed(Activity activity) { }
            public void OnActivityPaused(Activity activity) { }
            public void OnActivityResumed(Activity activity) { }
            public void OnActivitySaveInstanceState(Activity activity, Bundle outState) { }
            public void OnActivityStarted(Activity activity) { }
            public void OnActivityStopped(Activity activity) { }
        }
    }
}
