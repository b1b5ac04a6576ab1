/*
 * Startup screen. It loads the saved app settings from shared preferences, initialises the app
 * key, then authenticates and routes once the reply arrives. In a container app with no
 * applicationKey extra, it opens the container home. A key naming a different app launches that
 * app and then the login screen. Otherwise the login screen opens directly. NoHistory together
 * with Finish keeps the splash off the back stack.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using MobileApp.Android.Helpers;
using MobileApps.Common;
using MobileApps.Common.Models;
using Newtonsoft.Json;

namespace MobileApp.Android.Activities
{
    /// <summary>
    /// The app's start (notifications and home-screen shortcuts open it too): reads the saved apps, logs the app in
    /// and opens the container's home, or the app named by the intent (a shortcut's or notification's applicationKey)
    /// with its log-in screen.
    /// </summary>
    [Activity(Label = "@string/app_name", NoHistory = true)]
    public class SplashActivity : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var prefs = GetSharedPreferences("norvinor", FileCreationMode.Private);
            // A missing entry defaults to "[]". A stored "null" deserializes to null, which the
            // fallback replaces with an empty list.
            SharedMobileHelper.ALL_APPS_SETTINGS = JsonConvert.DeserializeObject<List<AppSetting>>(prefs.GetString("appsSettings", "[]")) ?? new List<AppSetting>();
            MobileAppHelper.InitAppKey();

            var applicationKey = Intent.GetStringExtra("applicationKey");
            MobileAppHelper.AuthenticateApp(this, response =>
            {
                // Any failed or erroring authentication stops here: nothing else starts and the
                // splash is not finished.
                if (response == null || !response.Success || !string.IsNullOrEmpty(response.Error))
                    return;
                if (SharedMobileHelper.IsContainerApp && string.IsNullOrEmpty(applicationKey))
                {
                    var home = new Intent(this, typeof(ContainerHomeActivity));
                    home.PutExtra("initialise", true);
                    StartActivity(home);
                    Finish();
                }
                else if (!string.IsNullOrEmpty(applicationKey) && applicationKey != SharedMobileHelper.APPLICATION_KEY)
                {
                    MobileAppHelper.LaunchApp(this, applicationKey, () => OpenLogin());
                }
                else
                    OpenLogin();
            });
        }

        void OpenLogin()
        {
            MobileAppHelper.ShowLoading(this, false);
            var login = new Intent(this, typeof(LoginActivity));
            // Both extras are passed on unchanged and may be null when the splash was opened
            // normally.
            login.PutExtra("launchPageUniqueID", Intent.GetStringExtra("launchPageUniqueID"));
            login.PutExtra("pushNotificationLinkType", Intent.GetStringExtra("pushNotificationLinkType"));
            StartActivity(login);
            Finish();
        }
    }
}
