using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.Threading.Tasks;
using MobileApp.EngagePortalServices;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using MobileApp.Resx;
using Plugin.Connectivity;
using Plugin.Toasts;
using PushNotification.Plugin;
using ValtaTra.Engage.Models;
using ValtaTra.Engage.Models.Mobile;
using ValtaTra.Engage.Portable;
using Xamarin.Forms;

namespace MobileApp
{
    /// <summary>
    /// The portal application: holds the signed-in session (token, user, accounts, configuration)
    /// and makes every gateway call. A call sends its parameters as XML and gives back the payload
    /// of the Message the gateway answers; an authenticated call the gateway refuses ends the
    /// session.
    /// </summary>
    public partial class App : Application
    {
        static BaseModel _appVersionCheck;

        public App()
        {
            InitializeComponent();
            StoreService = DependencyService.Get<ICredentialsService>();
            Localize.SetDisplayLanguage();
            CrossPushNotification.Initialize(new CrossPushNotificationListener(), Constants.Keys.GCMSenderId);

            // A device that keeps a session and a PIN opens on the PIN pad; any other on the login.
            MainPage = HasStoredSession() && Settings.UsePIN ? new PINNumberPage(PinViewType.LOGIN) : (Page)new NavigationPage(new LoginPage());
        }

        public static new App Current => (App)Application.Current;

        public static IPortalGateway MobileApi { get; set; } = CreateMobileApi(Constants.SoapUrl);

        public static ICredentialsService StoreService { get; set; }

        public static MobileConfiguration MobileConfiguration { get; } = new MobileConfiguration();

        public static User CurrentUser { get; set; }

        public static CustomerAccounts CustomerAccounts { get; set; }

        public static TokenProviderResponse.TokenClaims CurrentTokenClaims { get; set; }

        /// <summary>Set when the gateway refused the token, so the login page can say why it is shown.</summary>
        public static bool HasSessionExpired { get; set; }

        public static double ScreenWidth { get; set; }

        public static double ScreenHeight { get; set; }

        /// <summary>A client of the gateway at address: BasicHttpBinding, with transport security on https.</summary>
        public static IPortalGateway CreateMobileApi(string address)
        {
            var binding = Utilities.CreateBasicHttpBinding(Constants.ServiceCheckTimeout);
            if (address.StartsWith("https:", StringComparison.OrdinalIgnoreCase))
            {
                binding.Security.Mode = BasicHttpSecurityMode.Transport;
            }

            return new PortalGatewayClient(binding, new EndpointAddress(address));
        }

        public static string GenerateServiceParamsXml(Dictionary<string, string> parameters)
        {
            return Utilities.GenerateXML(parameters ?? new Dictionary<string, string>());
        }

        /// <summary>Runs action when the device is online; otherwise tells the user and skips it.</summary>
        public static async Task ExecuteIfConnected(Func<Task> action)
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                await action();
            }
            else
            {
                Utils.ShowToast(ToastNotificationType.Error, AppResources.NoConnectionDesc, Constants.ToastTimeSpan, AppResources.ErrorText);
            }
        }

        public static async Task<dynamic> CallMobileApiUnauthenticatedAsync<T>(Func<string, AsyncCallback, object, IAsyncResult> begin,
            Func<IAsyncResult, T> end, Dictionary<string, string> parameters = null) where T : Message
        {
            var message = await Task.Factory.FromAsync(begin, end, GenerateServiceParamsXml(parameters), null);
            return message?.Payload;
        }

        /// <summary>For the operations that answer nothing (LogError).</summary>
        public static Task CallMobileApiUnauthenticatedAsync(Func<string, AsyncCallback, object, IAsyncResult> begin,
            Action<IAsyncResult> end, Dictionary<string, string> parameters = null)
        {
            return Task.Factory.FromAsync(begin, end, GenerateServiceParamsXml(parameters), null);
        }

        /// <summary>Sends the stored token with the parameters; a refused token ends the session and gives null.</summary>
        public static async Task<dynamic> CallMobileApiAuthenticatedAsync<T>(Func<string, string, AsyncCallback, object, IAsyncResult> begin,
            Func<IAsyncResult, T> end, Dictionary<string, string> parameters = null) where T : Message
        {
            var message = await Task.Factory.FromAsync(begin, end, GenerateServiceParamsXml(parameters), StoreService?.AuthToken, null);
            if (message?.IsAuthenticated == false)
            {
                HasSessionExpired = true;
                if (Current != null)
                {
                    await Current.Logout();
                }

                return null;
            }

            return message?.Payload;
        }

        /// <summary>ProcessPayment: the parameters, and the payment systems the request is about.</summary>
        public static async Task<dynamic> CallMobileApiAuthenticatedAsync<T>(Func<string, ObservableCollection<int>, string, AsyncCallback, object, IAsyncResult> begin,
            Func<IAsyncResult, T> end, Dictionary<string, string> parameters, ObservableCollection<int> systemIds) where T : Message
        {
            return await CallMobileApiAuthenticatedAsync((xml, token, callback, state) => begin(xml, systemIds, token, callback, state), end, parameters);
        }

        // The calls of registration, password reset and quick pay, made before any sign-in.
        public static Task<dynamic> CallGetGetCustomerCompanyAsync<T>(Func<string, AsyncCallback, object, IAsyncResult> begin,
            Func<IAsyncResult, T> end, Dictionary<string, string> parameters) where T : Message => CallMobileApiUnauthenticatedAsync(begin, end, parameters);

        public static Task<dynamic> CallGetCustOverDueQuickPayAsync<T>(Func<string, AsyncCallback, object, IAsyncResult> begin,
            Func<IAsyncResult, T> end, Dictionary<string, string> parameters) where T : Message => CallMobileApiUnauthenticatedAsync(begin, end, parameters);

        public static Task<dynamic> CallSentOTPQuickPayAsync<T>(Func<string, AsyncCallback, object, IAsyncResult> begin,
            Func<IAsyncResult, T> end, Dictionary<string, string> parameters) where T : Message => CallMobileApiUnauthenticatedAsync(begin, end, parameters);

        public static Task<dynamic> CallValidateOTPQuickPayAsync<T>(Func<string, AsyncCallback, object, IAsyncResult> begin,
            Func<IAsyncResult, T> end, Dictionary<string, string> parameters) where T : Message => CallMobileApiUnauthenticatedAsync(begin, end, parameters);

        public static Task<dynamic> CallGetRegistrationStatusAsync<T>(Func<string, AsyncCallback, object, IAsyncResult> begin,
            Func<IAsyncResult, T> end, Dictionary<string, string> parameters) where T : Message => CallMobileApiUnauthenticatedAsync(begin, end, parameters);

        /// <summary>
        /// Loads what the signed-in pages read: the authenticated configuration, the user, the
        /// accounts (a single account is selected at once) and the app version check; then
        /// registers the device for notifications.
        /// </summary>
        public async Task OnSuccessfulLogin()
        {
            HasSessionExpired = false;
            MobileConfiguration.Authenticated = await CallMobileApiAuthenticatedAsync(MobileApi.BeginGetAuthenticatedConfiguration, MobileApi.EndGetAuthenticatedConfiguration) as AuthenticatedConfiguration;
            CurrentUser = await CallMobileApiAuthenticatedAsync(MobileApi.BeginGetUserDetails, MobileApi.EndGetUserDetails) as User;
            CustomerAccounts = await CallMobileApiAuthenticatedAsync(MobileApi.BeginGetCustAccounts, MobileApi.EndGetCustAccounts) as CustomerAccounts;
            if (CustomerAccounts?.AccountsList.Count == 1)
            {
                Settings.SelectedId = Security.Encrypt(CustomerAccounts.AccountsList[0].AccountId.ToString());
                Settings.SelectedAccount = Security.Encrypt(CustomerAccounts.AccountsList[0].AccountNo);
            }

            _appVersionCheck = await new BaseViewModel().CheckAppVersion();
            if (CurrentUser != null)
            {
                CrossPushNotification.Current.Register();
            }
        }

        /// <summary>False, after telling the user, when the version check refused this version of the app.</summary>
        public bool ValidAppVersion()
        {
            if (_appVersionCheck?.ResultCode?.ToUpper() != "ERROR")
            {
                return true;
            }

            MainPage?.DisplayAlert(AppResources.ErrorText, _appVersionCheck.ResultMessage, AppResources.OkText);
            return false;
        }

        /// <summary>Ends the session (on the gateway too, while the token is still accepted) and shows the login.</summary>
        public async Task Logout()
        {
            try
            {
                if (!HasSessionExpired && HasStoredSession())
                {
                    await CallMobileApiAuthenticatedAsync(MobileApi.BeginLogoutDevice, MobileApi.EndLogoutDevice,
                        new Dictionary<string, string> { { "DeviceRef", Settings.DeviceReference } });
                }
            }
            catch (Exception ex)
            {
                Utils.LogError(ex, GetType().Name, "Error in App Logout");
            }

            StoreService?.DeleteCredentials();
            CurrentUser = null;
            CustomerAccounts = null;
            CurrentTokenClaims = null;
            MobileConfiguration.Authenticated = null;
            Settings.SelectedId = null;
            Settings.SelectedAccount = null;
            MainPage = new NavigationPage(new LoginPage());
        }

        protected override async void OnStart()
        {
            // The errors and events the app logs (Constants.AppLogSec) go to App Center.
            AppCenter.Start($"android={Constants.Keys.AndroidAppCenterKey};ios={Constants.Keys.iOSAppCenterKey}", typeof(Analytics), typeof(Crashes));

            // Opened on the PIN pad: the stored token stands, so the session is loaded behind it.
            if (MainPage is PINNumberPage)
            {
                await OnSuccessfulLogin();
            }
        }

        protected override void OnSleep()
        {
            Settings.TimeResumeIsValid = DateTime.UtcNow.AddMinutes(Constants.PINMinutesToLockout);
        }

        /// <summary>With "PIN on multitask" on, coming back after the lockout time asks for the PIN again.</summary>
        protected override void OnResume()
        {
            if (Settings.UsePIN && Settings.PINMultitask && HasStoredSession() && DateTime.UtcNow > Settings.TimeResumeIsValid)
            {
                MainPage = new PINNumberPage(PinViewType.LOGIN);
            }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(MainPage) && MainPage != null)
            {
                MainPage.SizeChanged += (sender, e) =>
                {
                    ScreenWidth = ((Page)sender).Width;
                    ScreenHeight = ((Page)sender).Height;
                };
            }
        }

        static bool HasStoredSession()
        {
            return StoreService?.DoCredentialsExist() == true;
        }
    }

    /// <summary>The gateway's configuration: the part given before sign-in and the part given after.</summary>
    public class MobileConfiguration
    {
        public UnauthenticatedConfiguration Unauthenticated { get; set; }

        public AuthenticatedConfiguration Authenticated { get; set; }
    }
}
