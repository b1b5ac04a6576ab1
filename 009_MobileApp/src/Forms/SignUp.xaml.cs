/*
 * Collects registration details from the page, checks the email format, then registers the account
 * through GarmentApi and, on success, signs the user in by filling GlobalAccess. After registering
 * it loads the account status for this device, clears search settings and asks whether the terms
 * were accepted, then switches the app to the terms page or to the home page. Errors returned by
 * the service appear in the error label, while thrown exceptions appear as alerts.
 */
namespace MobileApp.Forms
{
    using System;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    using MobileApp.BLL;

    /// <summary>
    /// The sign up.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignUp
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SignUp"/> class.
        /// </summary>
        public SignUp()
        {
            this.InitializeComponent();
            this.EntryEmail.Keyboard = Keyboard.Chat;
        }

        /// <summary>
        /// The button next_ on clicked.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private async void ButtonNext_OnClicked(object sender, EventArgs e)
        {
            if (!Regex.Match(
                    this.EntryEmail.Text ?? string.Empty, 
                    @"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,3})+)$").Success)
            {
                await this.DisplayAlert("Error", "Invalid Email Entered", "Ok");
                // Returning here happens before the indicator starts, so there is nothing to
                // reset.
                return;
            }

            // The indicator is cleared after the using block.
            this.ActivityIndicator.IsRunning = true;

            // The context is disposed when the block ends, on success and on every caught failure.
            using (GarmentApi context = new GarmentApi())
            {
                try
                {
                    // The new account always gets access level 2, empty card fields and the "N/A"
                    // ID number, and both timestamps come from the local clock.
                    var login = await context.Register(
                                    new User
                                    {
                                        AccessLevelID = 2, 
                                        Email = this.EntryEmail.Text, 
                                        Password = this.EntryPassword.Text, 
                                        CVV = "", 
                                        CardNumber = "",
                                        DateAdded = DateTime.Now,
                                        IDNumber = "N/A",
                                        Expiry = "",
                                        IsActive = true,
                                        Name = this.EntryName.Text,
                                        LastName = this.EntrySurname.Text,
                                        RequestCVV = true,
                                        UpdateDate = DateTime.Now,
                                        ContactNumber = this.EntryContact.Text
                                    });

                    var user = login;

                    // On success the object returned by Register becomes the signed-in account.
                    if (user.IsSuccessfull)
                    {
                        await this.DisplayAlert("Register Successfull", "You will be signed in automatically", "Ok");
                        GlobalAccess.UserAccount = user;
                        GlobalAccess.IsSignedIn = true;
                        // This must follow the UserAccount assignment because it reads UserId from
                        // it, together with the device type number and version.
                        GlobalAccess.Cache = await context.AccountStatus(
                                                 GlobalAccess.UserAccount.UserId, 
                                                 GlobalAccess.Device.GetTypeNumber(), 
                                                 GlobalAccess.Device.GetVersion());

                        // Clears any search settings held from before this sign-in.
                        GlobalAccess.SearchSettings = null;
                        var termsAndConditions = await context.ValidateTaC(user.UserId);

                        GlobalAccess.TermsAccepted = termsAndConditions.IsAccepted;

                        // Users who have not accepted the terms are sent to the terms page; all
                        // others go to the home page.
                        if (!GlobalAccess.TermsAccepted)
                        {
                            ((App)App.Current).Switch<TermsAndConditions>();
                        }
                        else
                        {
                            ((App)App.Current).Switch<MenuViews.Home>();
                        }
                    }
                    else
                    {
                        // Only the first error is shown; an empty error list leaves the label text
                        // null.
                        this.ErrorLabel.Text = user.Errors.FirstOrDefault();
                        this.ErrorLabel.IsVisible = true;
                        this.ErrorLabel.TextColor = Color.Red;
                    }
                }
                catch (ConnectionException connectionException)
                {
                    // This catch must come before the general Exception catch, or the compiler
                    // rejects it as unreachable.
                    await this.DisplayAlert("Error", connectionException.Message, "Ok");
                }
                catch (Exception exception)
                {
                    await this.DisplayAlert("Error", exception.Message, "Ok");
                }
            }

            // Runs after success and after any caught failure, because both catches complete
            // normally.
            this.ActivityIndicator.IsRunning = false;
        }
    }
}
