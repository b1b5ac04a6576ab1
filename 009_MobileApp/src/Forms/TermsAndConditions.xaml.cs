/*
 * Shows the terms in a web view and lets a signed-in user accept them. Each time the page appears
 * it asks the service whether the current user has already accepted, and it enables the agree
 * button only if not. Pressing the button fetches the user record, marks the terms accepted, saves
 * the record, updates GlobalAccess and switches to the home page.
 */
namespace MobileApp.Forms
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;

    using MobileApp.BLL;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    ///     The terms and conditions.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsAndConditions
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="TermsAndConditions" /> class.
        /// </summary>
        public TermsAndConditions()
        {
            this.InitializeComponent();

            if (Device.OS == TargetPlatform.Android)
            {
                this.ViewTerms.Source = "http://www.tailortrove.example/static/tac.html";
            }
            else
            {
                this.ViewTerms.Source = "https://www.tailortrove.example/static/tac.html";
            }

            // Bindings in the page's XAML resolve against the page's own properties, such as
            // IsBusy.
            this.BindingContext = this;
            // The button stays disabled until OnAppearing confirms that acceptance is still
            // outstanding.
            this.ButtonAggree.IsEnabled = false;
        }

        /// <summary>
        ///     The on appearing.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // When no one is signed in the button stays disabled, since UserAccount would not
            // identify anyone.
            if (GlobalAccess.IsSignedIn)
            {
                try
                {
                    using (GarmentApi context = new GarmentApi())
                    {
                        // The button is enabled only when IsAccepted is false; because this runs
                        // after an await, the page is already visible before the answer arrives.
                        this.ButtonAggree.IsEnabled =
                            !(await context.ValidateTaC(GlobalAccess.UserAccount.UserId)).IsAccepted;
                    }
                }
                catch (TaskCanceledException)
                {
                }
                catch (ConnectionException connectionException)
                {
                    await this.DisplayAlert("Error", connectionException.Message, "Ok");
                }
            }
        }

        /// <summary>
        /// The button aggree_ on clicked.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private async void ButtonAggree_OnClicked(object sender, EventArgs e)
        {
            using (GarmentApi context = new GarmentApi())
            {
                this.IsBusy = true;
                try
                {
                    // The user record is fetched fresh, and only that copy is marked accepted and
                    // sent back to the service.
                    var user = await context.GetUser(GlobalAccess.UserAccount.UserId);
                    user.TermsAccepted = true;
                    await context.Update(user);
                    // The global flag is set only after Update completes, so a failed save leaves
                    // it unchanged.
                    GlobalAccess.TermsAccepted = true;
                    ((App)App.Current).Switch<MenuViews.Home>();
                }
                catch (TaskCanceledException)
                {
                }
                catch (ConnectionException connectionException)
                {
                    await this.DisplayAlert("Error", connectionException.Message, "Ok");
                }
                finally
                {
                    // Resets the busy state on every outcome, including a cancelled request.
                    this.IsBusy = false;
                }
            }
        }
    }
}
