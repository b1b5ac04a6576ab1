// The match-report head's in-house "MobileFramework" bases (MobileFramework.Droid.Main), which no file of the
// tree holds, written from their callers in 013/src/Droid: the application that names the main activity, the
// splash that leads to it, and the main activity that starts Xamarin.Forms and loads the app.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using MobileFramework.Configuration;
using MobileFramework.Droid.Push;
using Xamarin.Forms.Platform.Android;

namespace MobileFramework.Configuration
{
    /// <summary>Which configuration of the framework an app runs with.</summary>
    public enum Scenario
    {
        MobileApp,
    }
}

namespace MobileFramework.DataConfiguration
{
    /// <summary>The scenario the application was started with.</summary>
    public static class DataConfiguration
    {
        public static Scenario Scenario { get; internal set; }
    }
}

namespace MobileFramework.Droid.Main
{
    public abstract class MainApplicationBase : Application
    {
        protected MainApplicationBase(Type mainActivityType, IntPtr handle, JniHandleOwnership transfer, Scenario scenario) : base(handle, transfer)
        {
            MainActivityType = mainActivityType;
            MobileFramework.DataConfiguration.DataConfiguration.Scenario = scenario;
        }

        /// <summary>The activity a splash opens when it names none.</summary>
        public static Type MainActivityType { get; private set; }
    }

    /// <summary>Shows the splash theme, then opens the next activity and closes.</summary>
    public abstract class SplashActivityBase : Activity
    {
        private readonly Type _nextActivityType;

        protected SplashActivityBase() : this(null)
        {
        }

        protected SplashActivityBase(Type nextActivityType)
        {
            _nextActivityType = nextActivityType;
        }

        public bool LockRotation { get; set; }

        public Android.Content.Res.Orientation LockedOrientation { get; set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (LockRotation)
            {
                RequestedOrientation = LockedOrientation == Android.Content.Res.Orientation.Landscape ? ScreenOrientation.Landscape : ScreenOrientation.Portrait;
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            StartActivity(new Intent(this, _nextActivityType ?? MainApplicationBase.MainActivityType));
            Finish();
        }
    }

    /// <summary>
    /// Starts Xamarin.Forms and loads the app's Forms application (the one Application subclass among the
    /// assemblies the head references), registers the device for push through the registration service, and
    /// shows a push message in the app while it is open.
    /// </summary>
    public abstract class MainActivityBase : FormsAppCompatActivity, IPushNotifiableActivity
    {
        private readonly Type _registrationServiceType;

        protected MainActivityBase()
        {
        }

        protected MainActivityBase(Type registrationServiceType, Type notificationServiceType)
        {
            _registrationServiceType = registrationServiceType;
        }

        public static MainActivityBase Instance { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Instance = this;
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            LoadApplication(CreateApplication());
            if (_registrationServiceType != null)
            {
                StartService(new Intent(this, _registrationServiceType));
            }
        }

        protected override void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }

            base.OnDestroy();
        }

        protected virtual Xamarin.Forms.Application CreateApplication()
        {
            Type appType = GetType().Assembly.GetReferencedAssemblies()
                .Select(Assembly.Load)
                .SelectMany(assembly => assembly.GetExportedTypes())
                .Single(type => type.IsSubclassOf(typeof(Xamarin.Forms.Application)) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null);
            return (Xamarin.Forms.Application)Activator.CreateInstance(appType);
        }

        public virtual void OnPushNotification(string title, string body, IDictionary<string, string> data)
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => Xamarin.Forms.Application.Current?.MainPage?.DisplayAlert(title, body, "OK"));
        }
    }
}
