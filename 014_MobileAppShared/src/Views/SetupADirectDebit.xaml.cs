/*
 * Code-behind for a Xamarin.Forms page that collects bank details, a payment frequency and a
 * payment day to set up a Direct Debit. The constructor binds a SetupDirectDebitViewModel as the
 * page's BindingContext and passes the page itself to it. The view model can therefore call back
 * public methods such as PlansFetched, Quotefailed, displaySubmit or hideBankDetails. Entry and
 * picker events move focus between fields, hide the submit button and ask the view model to
 * revalidate through CheckModelIsValid. Validator behaviours are attached on appearing and cleared
 * on disappearing, and that pair also sets the hasViewBeenClosed flag read by SetupDDComplete.
 */
using MobileApp.Shared.Helpers;
using MobileApp.Shared.Models;
using MobileApp.Shared.Validators;
using MobileApp.Shared.ViewModels;
using System;
using System.Linq;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Shared.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SetupADirectDebit : ContentPage
    {
        /// <summary>
        /// OnDisappearing sets this to true and OnAppearing sets it back to false, so
        /// SetupDDComplete pops the page only while it is on screen.
        /// </summary>
        bool hasViewBeenClosed;

        public SetupADirectDebit()
        {
            hasViewBeenClosed = false;
            InitializeComponent();
            // The page is passed in so the view model can call back into the public methods below.
            ViewModel = new SetupDirectDebitViewModel(UserContext.Current.CustomerDetails, this);
            // The title depends on whether the customer's active schedule is already a Direct
            // Debit.
            Title = UserContext.Current.CustomerDetails.ActiveSchedule.IsDirectDebit ? "My Direct Debit" : "Set up a Direct Debit";
            sectionHeading.Text = ViewModel.SectionHeadingText;

            // Remote fetches start only when connected; without a connection, OnAppearing shows an
            // alert instead.
            if (CommonHelper.HasConnectivity)
            {
                ViewModel.PopulateBankDetails();
                ViewModel.GetAvailablePlans();
            }

            AccountHolderName.Keyboard = Keyboard.Create(KeyboardFlags.CapitalizeSentence);
            // Submit stays hidden until displaySubmit is called.
            Submit.IsVisible = false;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Behaviours are cleared in OnDisappearing, so adding them on each appearance does not
            // stack duplicates. The minimum lengths are 3 for the name, 7 for the account number
            // and 2 for each sort code part.
            AccountHolderName.Behaviors.Add(new MinLengthValidator(3));

            BankAccountNumber.Behaviors.Add(new MinLengthValidator(7));
            SortCode1.Behaviors.Add(new MinLengthValidator(2));
            SortCode2.Behaviors.Add(new MinLengthValidator(2));
            SortCode3.Behaviors.Add(new MinLengthValidator(2));

            if (!CommonHelper.HasConnectivity)
            {
                await DisplayAlert("No Connectivity", "Ooops, unfortunately you have no internet connectivity, please try again when you have a connection", "OK");
            }
            // This reset follows the alert, so a page shown again is marked as open once more.
            hasViewBeenClosed = false;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            AccountHolderName.Behaviors.Clear();
            BankAccountNumber.Behaviors.Clear();
            SortCode1.Behaviors.Clear();
            SortCode2.Behaviors.Clear();
            SortCode3.Behaviors.Clear();
            hasViewBeenClosed = true;
        }

        public SetupDirectDebitViewModel ViewModel
        {
            // The cast yields null if BindingContext holds any other type.
            get => BindingContext as SetupDirectDebitViewModel;
            set => BindingContext = value;
        }

        void FrequencyPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            hideSubmit();
            try
            {
                // Picking the retry entry or the error message means the plan fetch failed. In
                // that case the selection is cleared, the code waits two seconds and the plans are
                // fetched again.
                if (frequencyPicker.SelectedItem.ToString() == "--Retry--" || frequencyPicker.SelectedItem.ToString() == "Apologies, Unable to fetch the Frequency Plan Details right now. Please try again later.")
                {
                    ViewModel.FrequencySelected = false;
                    Thread.Sleep(2000);
                    ViewModel.GetAvailablePlans();
                }
                else
                {
                    // Payment days for the chosen frequency are loaded before the selection is
                    // marked and the form revalidated.
                    ViewModel.GetPaymentDays((sender as Picker).SelectedItem as string);
                    ViewModel.FrequencySelected = true;
                    ViewModel.CheckModelIsValid();
                }
            }
            catch { }
        }

        void SortCode1_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Focus advances after two digits: the account number moves to SortCode1, then to
            // SortCode2, then to SortCode3. This handler does not revalidate, unlike those for the
            // other sort code parts.
            if (((Entry)sender).Text.Length == 2)
                SortCode2.Focus();
        }

        void SortCode2_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (((Entry)sender).Text.Length == 2)
                SortCode3.Focus();
            ViewModel.CheckModelIsValid();
        }

        void SortCode3_TextChanged(object sender, TextChangedEventArgs e)
        {
            ViewModel.CheckModelIsValid();

        }

        void BankAccountNumber_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The jump happens at 8 digits, so a 7-digit number passes the length validator but
            // keeps focus here.
            if (((Entry)sender).Text.Length == 8)
                SortCode1.Focus();
            ViewModel.CheckModelIsValid();
        }

        public void SetupDDComplete()
        {
            // This guard stops a late completion callback from popping whatever page is now on
            // top.
            if (!hasViewBeenClosed)
                Navigation?.PopAsync();
        }

        public async void PlansFetched()
        {
            // With null or no plans, the user is told and the page is popped. Otherwise, entering
            // new details is allowed only when no bank details are already on file.
            if (ViewModel.AvailablePlans == null || !ViewModel.AvailablePlans.Any())
            {
                await DisplayAlert("Information", "Unfortunately we cannot set up a Direct Debit for you at this time, please try again another time", "Disappointed, but OK");
                await this.Navigation.PopAsync();
            }
            else
            {
                ViewModel.NewDetailsEnabled = !ViewModel.BankDetailsExist;
            }
        }

        public async void Plansfailed()
        {
            // The alert offers Retry and Cancel, but the button pressed is not read here.
            await DisplayAlert("Information", "Unable to fetch the Frequency Plans", "Retry", "Cancel");


        }
        public void displaySubmit()
        {
            Submit.IsVisible = true;
        }
        public void hideSubmit()
        {
            Submit.IsVisible = false;
        }
        public async void Quotefailed()
        {
            // Retry waits two seconds and reruns CheckModelIsValid, while Cancel leaves the page.
            var retry = await DisplayAlert("Information", "Apologies, unable to fetch the Payment Plan Quote Details right now. Please try again later.", "     Retry     ", "     Cancel     ");
            if (retry == true)
            {

                Thread.Sleep(2000);
                ViewModel.CheckModelIsValid();
            }
            else if (retry == false)
                await this.Navigation.PopAsync();
        }

        void PaymentDayPicker_SelectedIndexChanged(object sender, EventArgs e)
        {

            // Submit is hidden so it cannot be used with a choice made before the day changed.
            hideSubmit();
            ViewModel.CheckModelIsValid();
        }

        async void Submit_Clicked(object sender, EventArgs e)
        {
            // The command runs only when the user answers Yes.
            if (await DisplayAlert("Set up a Direct Debit", "Please confirm that you wish to set up a Direct Debit and agree to the payment schedule?", "Yes", "No"))
                ViewModel.SetupDirectDebitCommand.Execute(null);
        }

        void AccountHolderName_Completed(object sender, EventArgs e)
        {
            ViewModel.CheckModelIsValid();
            BankAccountNumber.Focus();
        }

        void BankAccountPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            hideSubmit();
            try
            {
                // An entry containing "**" is treated as an account already on file. Its
                // new-detail grid rows collapse to zero height and the sort code fields are
                // hidden; any other choice restores star-sized rows. In both cases the quote text
                // is cleared and new details are enabled.
                if (ViewModel.BankDetailsToUse.Contains("**"))
                {
                    newDetailsRow0.Height = 0;
                    newDetailsRow1.Height = 0;
                    newDetailsRow2.Height = 0;
                    SortCodeSep1.IsVisible = false;
                    SortCodeSep2.IsVisible = false;
                    SortCode1.IsVisible = false;
                    SortCode2.IsVisible = false;
                    SortCode3.IsVisible = false;
                }
                else
                {
                    newDetailsRow0.Height = new GridLength(1, GridUnitType.Star);
                    newDetailsRow1.Height = new GridLength(1, GridUnitType.Star);
                    newDetailsRow2.Height = new GridLength(1, GridUnitType.Star);
                    SortCodeSep1.IsVisible = true;
                    SortCodeSep2.IsVisible = true;
                    SortCode1.IsVisible = true;
                    SortCode2.IsVisible = true;
                    SortCode3.IsVisible = true;
                }

                ViewModel.QuoteText = string.Empty;
                ViewModel.NewDetailsEnabled = true;
            }
            catch { }
        }

        void DDGuaranteeLabel_Tapped(object sender, EventArgs e)
        {
            // The link is built from the site root and the guarantee path, joined with "/".
            Device.OpenUri(new Uri(Settings.Common.Website + "/" + Settings.Common.DDGuaranteePath));
        }

        void ChangeDetails_Clicked(object sender, EventArgs e)
        {
            // The section is revealed and the button hides itself, so it can be used only once.
            ViewModel.ShowChangeNewDetailsSection = true;
            ((Button)sender).IsVisible = false;
        }


        /// <summary>
        /// This runs when the bank details placeholder gains focus, and acts only if fetching
        /// existing bank details failed. Unfocus stops the alert from being raised again by the
        /// same focus. Retry waits two seconds and repeats PopulateBankDetails, while Cancel leaves
        /// the page.
        /// </summary>
        public async void Bankcall(object sender, FocusEventArgs e)
        {
            bool retry = false;
            if (!ViewModel.ExistingBankDetailsStatus)
            {
                BankAccountPicker.IsVisible = false;
                BankAccountFail.Unfocus();
                retry = await DisplayAlert("Information", "Apologies, unable to fetch the Bank Details right now. Please try again later.", "     Retry     ", "     Cancel     ");
                if (retry == true)
                {
                    Thread.Sleep(2000);
                    ViewModel.PopulateBankDetails();
                }
                else
                    await this.Navigation.PopAsync();
            }
        }
        /// <summary>
        /// This and hideBankDetails toggle the picker and the failure placeholder so that only one
        /// of them shows.
        /// </summary>
        public void displayBankDetails()
        {
            BankAccountPicker.IsVisible = true;
            BankAccountFail.IsVisible = false;
        }

        public void hideBankDetails()
        {
            BankAccountPicker.IsVisible = false;
            BankAccountFail.IsVisible = true;
        }
        /// <summary>
        /// This follows the same pattern as Bankcall, for the frequency plans: failure hides the
        /// picker and offers a retry through GetAvailablePlans.
        /// </summary>
        async void Frequencycall(object sender, FocusEventArgs e)
        {
            bool retry = false;
            if (!ViewModel.FrequencyPlanStatus)
            {
                frequencyPicker.IsVisible = false;
                FrequencyFail.Unfocus();
                retry = await DisplayAlert("Information", "Apologies, unable to fetch the Frequency Details right now. Please try again later.", "     Retry     ", "     Cancel     ");
                if (retry == true)
                {
                    Thread.Sleep(2000);
                    ViewModel.GetAvailablePlans();
                }
                else
                    await this.Navigation.PopAsync();
            }

        }
        /// <summary>
        /// This and hideFrequencyDetails swap the frequency picker with its failure placeholder.
        /// </summary>
        public void showFrequencyDetails()
        {
            frequencyPicker.IsVisible = true;
            FrequencyFail.IsVisible = false;
        }

        public void hideFrequencyDetails()
        {
            frequencyPicker.IsVisible = false;
            FrequencyFail.IsVisible = true;
        }
    }
}
