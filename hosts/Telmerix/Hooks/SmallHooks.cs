using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Threading.Tasks;
using MobileApp.Logic;
using MobileApp.Logic.Platform.Hook;

namespace Telmerix.Hooks
{
    /// <summary>
    /// ILocalizerHook: the culture of the machine.
    /// </summary>
    public class LocalizerHook : ILocalizerHook
    {
        public CultureInfo CurrentCultureInfo => CultureInfo.CurrentUICulture;
    }

    /// <summary>
    /// ISettingsAccessHook: a machine has no system settings pages; the request is written to the console.
    /// </summary>
    public class SettingsAccessHook : ISettingsAccessHook
    {
        public void OpenGeneralSettings() => FormsDevice.Screen.Print("[settings] general");

        public void OpenNfcSettings() => FormsDevice.Screen.Print("[settings] nfc");

        public void OpenBluetoothSettings() => FormsDevice.Screen.Print("[settings] bluetooth");

        public void OpenGpsSettings() => FormsDevice.Screen.Print("[settings] gps");
    }

    /// <summary>
    /// ITrackerHook: analytics events go to the log (no analytics service is reached).
    /// </summary>
    public class TrackerHook : ITrackerHook
    {
        public void TrackEvent(string eventCategory, string eventName, string eventDetail) => Logger.LogInfo($"event {eventCategory}/{eventName} {eventDetail}");

        public void TrackViewDisplay(string screenName) => Logger.LogInfo("view " + screenName);

        public void InitializeInsights(string trackingId)
        {
        }

        public void InitializeAnalytics(string trackingId)
        {
        }
    }

    /// <summary>
    /// IPageHook: nothing platform-side happens when a page shows or hides.
    /// </summary>
    public class PageHook : IPageHook
    {
        public void OnAppearing(bool isModal)
        {
        }

        public void OnDisappearing()
        {
        }
    }

    /// <summary>
    /// IKeyboardHook: a console has no on-screen keyboard, so the events are never raised.
    /// </summary>
    public class KeyboardHook : IKeyboardHook
    {
        public event EventHandler KeyboardIsShown;

        public event EventHandler KeyboardIsHidden;
    }

    /// <summary>
    /// IDeviceOrientationHook: the orientation follows the screen size of the device hook.
    /// </summary>
    public class DeviceOrientationHook : IDeviceOrientationHook
    {
        public DeviceOrientations GetOrientation() => Xamarin.Forms.DependencyService.Get<IDeviceHook>().IsLandscape() ? DeviceOrientations.Landscape : DeviceOrientations.Portrait;
    }

    /// <summary>
    /// ICookieStoreHook: the web views of a machine keep no cookies.
    /// </summary>
    public class CookieStoreHook : ICookieStoreHook
    {
        public Task<List<Cookie>> CurrentCookiesAsync(string url, string domain) => Task.FromResult(new List<Cookie>());

        public void ForceSync()
        {
        }
    }

    /// <summary>
    /// ISpeechTextHook: a machine has no speech recognizer; nothing is ever recognized.
    /// </summary>
    public class SpeechTextHook : ISpeechTextHook
    {
        public event EventHandler<SpeechTextEventArgs> SpeechTextReceived;

        public void StartSpeechRecognition()
        {
            SpeechTextReceived?.Invoke(this, new SpeechTextEventArgs(string.Empty, string.Empty, true));
        }

        public void StopSpeechRecognition()
        {
        }
    }
}
