/*
 * Lets the signed-in user set a new password. The click handler checks that both entries are
 * filled and match, sends the new password with the current user's id to the API, confirms, then
 * switches the app to the account details page. A connection failure is shown as an alert, and a
 * cancelled request leaves the page silently.
 */
using System;
using MobileApp.BLL;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Forms.MenuViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePassword : ContentPage
    {
        public ChangePassword()
        {
            InitializeComponent();
        }

        private async void Button_OnClicked(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(EntryPassword.Text))
            {
                await DisplayAlert("Error", "New Password Cannot be empty", "Ok");
                return;
            }

            if (string.IsNullOrWhiteSpace(EntryConfirm.Text))
            {
                await DisplayAlert("Error", "Confirm Password Cannot be empty", "Ok");
                return;
            }

            // The comparison is exact and case-sensitive, and runs only after both fields have
            // passed the blank checks.
            if (EntryPassword.Text != EntryConfirm.Text)
            {
                await DisplayAlert("Error", "Password does not match", "Ok");
                return;
            }

            // The API client is disposed once the call completes or throws.
            using (var context = new GarmentApi())
            {
                try
                {

                    // If this call is cancelled, no alert appears and the user stays on this page.
                    await context.ChangePassword(new ChangePasswordInput()
                    {
                        UserId = GlobalAccess.UserAccount.UserId,
                        Password = EntryPassword.Text
                    });
                    await DisplayAlert("Success", "Password is changed", "Ok");
                    ((MobileApp.Forms.App) App.Current).Switch<AccountDetails>();
                   
                }
                catch (TaskCanceledException)
                {

                }
                catch (ConnectionException ex)
                {
                    await DisplayAlert("Error", ex.Message, "Ok");
                    return;
                }

            }

        }
    }
}
