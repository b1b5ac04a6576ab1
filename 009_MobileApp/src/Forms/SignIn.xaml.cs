/*
 * Signs a user in. The sign-in handler checks both entries and calls the login API. On success it
 * fills the shared GlobalAccess state (account, signed-in flag, status cache, cleared search
 * settings, terms flag), then switches the app to the terms page or home. While a request runs,
 * both buttons are disabled and the activity indicator spins. The sign-up button pushes the
 * sign-up page onto the navigation stack.
 */
using MobileApp.BLL;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Forms
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SignIn : ContentPage
	{
		public SignIn()
		{
			InitializeComponent();
		}

		private async void BtnSignUp_OnClicked(object sender, EventArgs e)
		{
			await Navigation.PushAsync(new SignUp());
		}

		private async void BtnSignIn_OnClicked(object sender, EventArgs e)
        {
            // Both buttons are disabled before any await so a second tap cannot start another
            // login or navigation while this one is pending.
            ActivityIndicator.IsRunning = true;           
            BtnSignIn.IsEnabled = false;
            BtnSignUp.IsEnabled = false;
            // Clears a message left by an earlier failed attempt.
            ErrorLabel.Text = "";

            if (string.IsNullOrWhiteSpace(EntryEmail.Text))
			{
				await DisplayAlert("Error", "Username is required", "Ok");
				BtnSignIn.IsEnabled = true;
				BtnSignUp.IsEnabled = true;
				ActivityIndicator.IsRunning = false;
                return;
			}

			if (string.IsNullOrWhiteSpace(EntryPassword.Text))
			{
				await DisplayAlert("Error", "Password is required", "Ok");
				BtnSignIn.IsEnabled = true;
				BtnSignUp.IsEnabled = true;
				ActivityIndicator.IsRunning = false;
                return;
			}

            using (var api = new GarmentApi())
            {
                try
                {
                    // The flag is reset before the call, so a rejected or interrupted attempt
                    // leaves the app marked as signed out.
                    GlobalAccess.IsSignedIn = false;

                    var user = await api.Login(new LoginModel { Password = EntryPassword.Text, Email = EntryEmail.Text });
                    if (user.IsSuccessfull)
                    {
                        GlobalAccess.UserAccount = user;
                        GlobalAccess.IsSignedIn = true;
                        // AccountStatus reads UserAccount.UserId, so it must run after the
                        // assignment above.
                        GlobalAccess.Cache = await api.AccountStatus(GlobalAccess.UserAccount.UserId, GlobalAccess.Device.GetTypeNumber(), GlobalAccess.Device.GetVersion());
                        // Nulling the search settings drops any left by a previous user.
                        GlobalAccess.SearchSettings = null;

                        var tacStatus = await api.ValidateTaC((GetModel)user.UserId);
                        GlobalAccess.TermsAccepted = tacStatus.IsAccepted;

                        // Users who have not accepted the terms go to the terms page instead of
                        // home.
                        if (!GlobalAccess.TermsAccepted)
                            ((App)Application.Current).Switch<TermsAndConditions>();
                        else
                            ((App)Application.Current).Switch<MenuViews.Home>();
                    }
                    else
                    {
                        // Only the first error is shown; if Errors is empty, FirstOrDefault gives
                        // null and the label shows no text.
                        ErrorLabel.Text = user.Errors.FirstOrDefault();
                        ErrorLabel.IsVisible = true;
                        ErrorLabel.TextColor = Color.Red;
                    }
                }
                catch (TaskCanceledException)
                {
                }
                catch (ConnectionException exception)
                {
                    await DisplayAlert("Error", exception.Message, "Ok");
                }
            }

            // Reached after success, a rejected login, or either caught exception, so the form is
            // usable again.
            BtnSignIn.IsEnabled = true;
            BtnSignUp.IsEnabled = true;
            ActivityIndicator.IsRunning = false;
        }
	}
}
