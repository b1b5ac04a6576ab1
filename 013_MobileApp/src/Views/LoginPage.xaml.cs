/*
 * Login screen code-behind that binds a LoginViewModel, passes on whether to show the login
 * prompt, and moves to the main root page when authentication succeeds.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Helpers;
using GalaSoft.MvvmLight.Ioc;
using MobileApp.Helpers;
using MobileApp.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views
{
    public partial class LoginPage : ContentPage
    {
        public LoginPage (bool showLoginPrompt)
        {
            var viewModel = ViewModelBinder.BindViewModel<LoginViewModel>(this);
            // Set before InitializeComponent, so the value is already on the view model when the
            // page's XAML is loaded.
            viewModel.ShowLoginPrompt = showLoginPrompt;
            InitializeComponent ();
            viewModel.AuthenticationSuccess += (sender, args) =>
                                     {
                                         viewModel.Cleanup();
                                         // GoToRoot replaces MainPage, so this page leaves the
                                         // screen; true is passed on to LandingPage as
                                         // suppressSignout.
                                         App.GoToRoot(true);
                                     };
        }

        void Handle_UsernameCompleted(object sender, System.EventArgs e)
        {
            // Moves focus to the password field once the username is completed; the null check
            // covers a field that does not exist yet.
            PasswordEntry?.Focus();
        }
    }
}
