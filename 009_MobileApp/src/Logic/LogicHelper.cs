using System;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using MobileApp.Helpers;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Logic.Service;
using MobileApp.Resources;
using MobileApp.Specific;
using MobileApp.Specific.Common;
using MobileApp.Ui.Container;
using MobileApp.Ui.Helper;
using WelvaVan.DataObjects.Account;
using Xamarin.Forms;

namespace MobileApp.Logic
{
    /// <summary>
    /// Helpers of the engine shared by the pages: which application runs, the shared HTTP handler,
    /// quantities typed by the user, and the account actions that end the session.
    /// </summary>
    public static class LogicHelper
    {
        private static readonly object HandlerLocker = new object();
        private static HttpMessageHandler sharedHandler;

        /// <summary>
        /// Demo mode is on once the user picked a demo application (Settings.IsDemo).
        /// </summary>
        public static bool IsDemoApplication => Settings.IsDemo;

        /// <summary>
        /// The customer application running: the compiled one, or the demo application picked.
        /// </summary>
        public static SpecificApplication CurrentApplication => (SpecificApplication)SpecificCommonConstants.CurrentApplicationId;

        public static bool IsCurrentPlatformAndroid => Device.RuntimePlatform == Device.Android;

        public static bool IsCurrentPlatformiOS => Device.RuntimePlatform == Device.iOS;

        /// <summary>
        /// Height of the system bar below the app (the platform sets it when its window is made); 0 without one.
        /// </summary>
        public static int SafeAreaInsetsBottom { get; set; }

        /// <summary>
        /// The address a web page of the content had when it opened another page of the content (WebElement).
        /// </summary>
        public static string OpenTelmerixPageElementOriginalUrl { get; set; }

        /// <summary>
        /// A client on the handler shared by all calls; give it back with DisposeDefaultHttpClient.
        /// baseAddress, when given, becomes the client's base address; timeout is in seconds.
        /// </summary>
        public static HttpClient DefaultHttpClient(string baseAddress = null, int timeout = ApiCaller.CallTimeoutInSeconds)
        {
            HttpMessageHandler handler;
            lock (HandlerLocker)
            {
                handler = sharedHandler ?? (sharedHandler = new SocketsHttpHandler { PooledConnectionLifetime = TimeSpan.FromMinutes(5) });
            }

            var client = new HttpClient(handler, disposeHandler: false)
            {
                Timeout = TimeSpan.FromSeconds(timeout > 0 ? timeout : ApiCaller.CallTimeoutInSeconds)
            };
            if (!string.IsNullOrEmpty(baseAddress))
            {
                client.BaseAddress = new Uri(baseAddress);
            }

            return client;
        }

        /// <summary>
        /// Releases a client from DefaultHttpClient; the shared handler and its connections stay.
        /// </summary>
        public static void DisposeDefaultHttpClient(HttpClient client, string baseAddress = null, int timeout = ApiCaller.CallTimeoutInSeconds)
        {
            client?.Dispose();
        }

        /// <summary>
        /// Drops the shared handler and its connections (after a network error); the next client gets a new one.
        /// </summary>
        public static void ForceDisposeDefaultHttpClient()
        {
            HttpMessageHandler handler;
            lock (HandlerLocker)
            {
                handler = sharedHandler;
                sharedHandler = null;
            }

            handler?.Dispose();
        }

        /// <summary>
        /// Text typed in a quantity field as a decimal ("1.5" or "1,5"); null when empty or unreadable.
        /// </summary>
        public static decimal? SafeQuantityDecimalNullable(this string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }

            if (decimal.TryParse(text.Trim().Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal quantity))
            {
                return quantity;
            }

            return null;
        }

        /// <summary>
        /// The file at the address as bytes, or null when it cannot be had.
        /// </summary>
        public static async Task<byte[]> DownloadAsync(string uri)
        {
            HttpClient client = DefaultHttpClient();
            try
            {
                return await client.GetByteArrayAsync(uri);
            }
            catch (Exception e)
            {
                Logger.LogError(e);
                return null;
            }
            finally
            {
                DisposeDefaultHttpClient(client);
            }
        }

        public static void OpenBluetoothSettings()
        {
            DependencyService.Get<ISettingsAccessHook>()?.OpenBluetoothSettings();
        }

        /// <summary>
        /// Tells the server the session ends, forgets the account and reloads the content, which
        /// depends on the login state.
        /// </summary>
        public static async Task LogoutUser()
        {
            var account = Settings.Account;
            if (account != null)
            {
                using (var client = new WelvaVanClient())
                {
                    if (client.IsApiLinkValid)
                    {
                        var request = new LogoutRequest { Email = account.Email };
                        ExternalApi.FillCommonPropertiesInRequest(request);
                        await client.Logout(request);
                    }
                }
            }

            EndSession();
        }

        /// <summary>
        /// Deletes the account on the server; on success the session ends as on logout, else the
        /// server's messages are shown.
        /// </summary>
        public static async Task DeleteAccount()
        {
            var account = Settings.Account;
            DeleteAccountResponse response = null;
            using (var client = new WelvaVanClient())
            {
                if (account != null && client.IsApiLinkValid)
                {
                    var request = new DeleteAccountRequest { Email = account.Email };
                    ExternalApi.FillCommonPropertiesInRequest(request);
                    response = await client.DeleteAccount(request);
                }
            }

            if (response == null || response.Errors?.Count > 0)
            {
                string message = response == null ? GlobalResources.GeneralError : string.Join("\n", response.Errors.Select(e => e.Message));
                await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, message, GlobalResources.Ok);
                return;
            }

            EndSession();
        }

        private static void EndSession()
        {
            Settings.Account = null;
            Settings.DataContentVersion = null;
            UiHelper.BeginInvokeOnMainThreadSafe(() => ((App)Application.Current).ReloadMainPage());
        }
    }
}
