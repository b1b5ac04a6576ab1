/*
 * Loads the stored server IP and port into the shared Settings instance, then checks the saved
 * token and replaces the app's main page with either the requests view inside a navigation bar or
 * the login view. The work runs on a background task, so the constructor returns before any of it
 * completes.
 */
using System;
using System.Threading.Tasks;
using MobileApp.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LaunchScreenView : ContentPage
    {
        public LaunchScreenView()
        {
            InitializeComponent();

            // Secure storage reads are asynchronous, so they run off the constructor, which cannot
            // await.
            Task.Run(async () =>
            {
                var ip = await SecureStorage.GetAsync(AppConstants.ServerIP);
                var port = await SecureStorage.GetAsync(AppConstants.ServerPort);
                Settings.getInstance().IP = ip;
                Settings.getInstance().Port = port;
                await CheckLogin();
            });
        }

        public async Task CheckLogin()
        {
            //Checks if the token is valid and redirects to Login or Main page accordingly
            if (await APIHelper.IsTokenValid())
            {
                // CheckLogin runs on a thread-pool thread here, so the page swap must be
                // marshalled to the UI thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    App.Current.MainPage = new NavigationPage(new RequestsView())
                    {
                        BarBackgroundColor = Color.FromHex(AppConstants.BackgroundColor),
                        BarTextColor = Color.FromHex(AppConstants.BlackHexColor)
                    };
                });
            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    App.Current.MainPage = new LoginView();
                });
            }
        }
    }
}
