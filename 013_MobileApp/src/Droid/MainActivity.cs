using Android.App;
using Android.Content.PM;
using Android.Runtime;
using MobileFramework.Droid.Main;
using System;
using AndroidX.Core.Content;
using Xamarin.Forms.Platform.Android;
using MobileFramework.Configuration;

namespace MobileApp.Droid
{
    /// <summary>
    /// SingleTop reuses an instance already on top instead of stacking a second one, and handling
    /// orientation and screen-size changes here keeps the activity from being recreated on
    /// rotation.
    /// </summary>
#if false // Left out: a second MainActivity (MainActivity.PushNotifiable.cs is built, whose push services FirebaseServices.cs names); its app type QuasaniaApp is in no file.
    [Activity(Theme = "@style/MobileAppTheme", LaunchMode = LaunchMode.SingleTop, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MainActivity: MainActivityBase<QuasaniaApp>
    {
        public MainActivity() : base() { }

        /// <summary>
        /// Passes the requested orientation through to the base class so the screen can be held in
        /// that orientation.
        /// </summary>
        public MainActivity(Android.Content.Res.Orientation lockedOrientation) : base(lockedOrientation) { }

        protected override void OverrideStaticDesigner()
        {
            // Each resource colour is resolved against this activity's context, wrapped as an
            // Android colour and converted to the Forms colour type the shared theme stores.
            Designer.CurrentTheme.Grid.ConvertedListViewHighlightedColor = new Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.colorWelteZaVerde2)).ToColor();
            Designer.CurrentTheme.Grid.ConvertedListViewSelectedColor = new Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.colorWelteZaVerde3)).ToColor();
            Designer.CurrentTheme.Grid.ConvertedListViewLongPressedColor = new Android.Graphics.Color(ContextCompat.GetColor(this, Resource.Color.colorWelteZaVerde)).ToColor();
        }
    }
#endif

    [Application]
    public class MainApplication: MainApplicationBase
    {
        /// <summary>
        /// Android creates this object through the JNI handle constructor, so its signature must
        /// stay as it is; MainActivity is handed in as the activity type to open.
        /// </summary>
        public MainApplication(IntPtr handle, JniHandleOwnership transer) : base(typeof(MainActivity), handle, transer, Scenario.MobileApp)
        {

        }

        public override void OnCreate()
        {
            base.OnCreate();
            MobileApp.Droid.Helpers.ActivityLifeCycleListener.Register(this);
        }
    }
}
