/*
 * Page for viewing and changing the server IP and port. The constructor reads both saved values
 * from secure storage in the background, then raises change notifications on the main thread so
 * bindings to IP and Port refresh. Saving writes the field texts to secure storage and the shared
 * Settings instance.
 */
using System;
using System.Threading.Tasks;
using MobileApp.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using static MobileApp.Helpers.AppConstants;
using static MobileApp.Helpers.Settings;
namespace MobileApp.View.Login
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoginSettingsView : ContentPage
	{
		string _ip;
		string _port;
        public LoginSettingsView()
		{
            this.BindingContext = this;//這樣才可以綁定IP和Port
            InitializeComponent();
            // Loading runs off the UI thread, so IP and Port return null until both reads finish.
            Task.Run(async () =>
            {
                _ip = await SecureStorage.GetAsync(ServerIP);
                _port = await SecureStorage.GetAsync(ServerPort);
                // Property notifications are marshalled back to the main thread because they
                // update bound UI.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    OnPropertyChanged(nameof(IP));
                    OnPropertyChanged(nameof(Port));
                });
            });
            BackButton.Clicked += (s, e) =>
              {
                  Application.Current.MainPage = new LoginView();
              };
            SaveSettings.Clicked += async (s, e) =>
              {
                  //寫入機密空間，移除最後一次登入的紀錄
                  if (!string.IsNullOrEmpty(IPField.Text) && !string.IsNullOrEmpty(PortField.Text))
                  {
                    await SecureStorage.SetAsync(ServerIP, IPField.Text);
                    await SecureStorage.SetAsync(ServerPort, PortField.Text);
                    Settings.getInstance().IP = IPField.Text;
                    Settings.getInstance().Port = PortField.Text;
                    SecureStorage.Remove(UserLoginKey);
                  }
                  // Navigation happens even when either field was empty and nothing was saved.
                  Device.BeginInvokeOnMainThread(() =>
                  {
                      Application.Current.MainPage = new LoginView();
                  });
              };
        }
        #region 取得

        /// <summary>
        /// Read-only; it changes only through the constructor's background load, not when IPField
        /// is edited.
        /// </summary>
        public string IP
        {
            get
            {
                return _ip;
            }
        }
        public string Port
        {
            get
            {
                return _port;
            }
        }
        #endregion
    }
}
