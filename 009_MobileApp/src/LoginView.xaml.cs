/*
 * A Xamarin.Forms login page that binds itself to a view model, shows a localized error alert
 * whenever the view model reports an invalid login, and moves focus from the user field to the
 * password field.
 */
using MobileApp.Resources;
using MobileApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginView : ContentPage
    {
        private LoginViewModel _loginViewModel;

        public LoginView()
        {
            // The view model receives this page.
            _loginViewModel = new LoginViewModel(this);
            BindingContext = _loginViewModel;

            // The alert is awaited inside an async lambda, so the view model's raise returns
            // before the user dismisses it.
            _loginViewModel.DisplayInvalidLoginPrompt += async () =>
                await DisplayAlert(AppResource.Error, AppResource.InvalidLoginPass, "OK");

            InitializeComponent();
            // UserLogin and Password are created by InitializeComponent, so their handlers must be
            // attached after it.
            UserLogin.Completed += (sender, e) => Password.Focus();
            Password.Completed += (sender, e) =>
            {
            };

        }

    }
}
