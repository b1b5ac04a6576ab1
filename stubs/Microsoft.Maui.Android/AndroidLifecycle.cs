// Stand-in for MAUI's Android lifecycle events (Microsoft.Maui.LifecycleEvents, Core's net10.0-android build): the
// events a head adds with ConfigureLifecycleEvents(x => x.AddAndroid(...)), kept in the served lifecycle event
// service and raised by MauiApplication (MauiApplication.cs). Internal, as each Android project compiles its own
// copy: public extension methods in two assemblies would make every call ambiguous.
using System;
using Android.App;
using Android.OS;

namespace Microsoft.Maui.LifecycleEvents
{
    static class AndroidLifecycle
    {
        public delegate void OnCreate(Activity activity, Bundle savedInstanceState);
    }

    interface IAndroidLifecycleBuilder : ILifecycleBuilder
    {
    }

    static class AndroidLifecycleExtensions
    {
        public static ILifecycleBuilder AddAndroid(this ILifecycleBuilder builder, Action<IAndroidLifecycleBuilder> configureDelegate)
        {
            configureDelegate?.Invoke(new AndroidLifecycleBuilder(builder));
            return builder;
        }

        sealed class AndroidLifecycleBuilder : IAndroidLifecycleBuilder
        {
            readonly ILifecycleBuilder builder;

            public AndroidLifecycleBuilder(ILifecycleBuilder builder) { this.builder = builder; }

            public void AddEvent<TDelegate>(string eventName, TDelegate action) where TDelegate : Delegate => builder.AddEvent(eventName, action);
        }
    }

    static class AndroidLifecycleBuilderExtensions
    {
        public static IAndroidLifecycleBuilder OnCreate(this IAndroidLifecycleBuilder lifecycle, AndroidLifecycle.OnCreate del)
        {
            lifecycle.AddEvent(nameof(AndroidLifecycle.OnCreate), del);
            return lifecycle;
        }
    }
}
