/*
 * Shows and edits a customer's billing preference (paper or paperless), up to three phone numbers
 * and email address. The constructor loads the customer details synchronously, stores them in
 * UserContext.Current and binds a new AccountDetailsViewModel; if loading throws, isFailed is set,
 * and OnAppearing turns that into a retry or cancel alert. While the page is shown, a one-second
 * timer enables Confirm whenever the view model reports a change. Confirm_Clicked saves each
 * changed item in turn and gathers the failures, while OnDisappearing offers to save unsaved
 * changes in background tasks unless a save has already failed. Tap handlers flip paired Edit/Show
 * flags on the view model to switch fields between display and edit mode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using MobileApp.Shared.Common.Helpers;
using MobileApp.Shared.Controllers;
using MobileApp.Shared.Models;
using MobileApp.Shared.Validators;
using MobileApp.Shared.ViewModels;
using CYVETO.Api.PublicInterface.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Shared.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountDetails
    {
        /// <summary>
        /// Return value of the timer callback: true keeps the one-second timer repeating, and
        /// OnDisappearing sets it false so the timer stops at its next tick.
        /// </summary>
        private bool checkForChanges = true;
        /// <summary>
        /// Set by Confirm_Clicked when any save fails, so that OnDisappearing skips its
        /// unsaved-changes prompt.
        /// </summary>
        private bool saveFailed = false;
        /// <summary>
        /// Becomes true at the first timer tick. Before that, toggle changes update the label but
        /// don't scroll the page.
        /// </summary>
        private bool onAppeared = false;
        /// <summary>
        /// 0 when the constructor finished loading, 1 when it threw; OnAppearing reads it.
        /// </summary>
        private int isFailed = 0;

        public AccountDetails()
        {
            try
            {
                InitializeComponent();

                // A constructor can't await, so the call blocks on the task. Any exception it
                // raises lands in the catch below.
                var customerDetail = UserController.GetCustomerDetails().GetAwaiter().GetResult();
                var defaultschecule = ScheduleController.GetDefaultSchedule(customerDetail).Value;

                // Later code reads the details back from UserContext.Current.CustomerDetails
                // rather than from these locals.
                UserContext.Current.SetCustomerDetails(customerDetail, defaultschecule);

                // The ViewModel setter assigns BindingContext, so the XAML bindings pick up this
                // model.
                ViewModel = new AccountDetailsViewModel(UserContext.Current.CustomerDetails)
                {
                    NoMorePaperBills = UserContext.Current.CustomerDetails.EBilling
                };

                // When the active schedule has Collections set, the phone and email edit controls
                // are hidden and the billing toggle is disabled, leaving the page read-only.
                EditNumbers.IsVisible = !UserContext.Current.CustomerDetails.ActiveSchedule.Collections;
                EmailEdit.IsVisible = !UserContext.Current.CustomerDetails.ActiveSchedule.Collections;
                NoMorePaperBills.IsEnabled = !UserContext.Current.CustomerDetails.ActiveSchedule.Collections;
                if (EmailEdit.IsVisible)
                {
                    try
                    {
                        // The validator is attached only when email editing is possible, and a
                        // failure while adding it is ignored.
                        EmailEdit.Behaviors.Add(new EmailValidator());
                    }
                    catch
                    {
                        // ignored
                    }
                }

                isFailed = 0;
            }
            catch
            {
                // Any exception from this block, InitializeComponent included, ends up here. The
                // page still exists, but ViewModel may be null.
                isFailed = 1;
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            LogHelper.Logger?.Info(Title + ".OnAppearing");

            checkForChanges = true;
            // The flag is reset before the timer starts, because a false value left by an earlier
            // OnDisappearing would stop the timer at its first tick.
            Device.StartTimer(TimeSpan.FromSeconds(1), CheckForChanges);

            var response = false;

            if (isFailed == 1)
            {
                // Hides the content so that only the alert is shown.
                scroller.IsVisible = false;

                response = await DisplayAlert("Information",
                    "Apologies, unable to fetch the Account Details right now. Please try again later.",
                    "     Retry     ", "     Cancel     ");

                if (response == true)
                {
                    // Retry pushes a new page in place of this one. Cancel returns to the root page
                    // instead.
                    await Navigation.PushAsync(new AccountDetails());
                    // The fresh page reruns the constructor's load. Removing this page afterwards
                    // keeps a single copy on the navigation stack.
                    Navigation.RemovePage(this);
                }
                else if (response == false)
                {
                    await Navigation.PopToRootAsync();
                }
            }
        }

        /// <summary>
        /// Timer callback. It returns false to stop the timer when there is no view model, for
        /// example after a failed constructor. Otherwise Confirm is enabled when any of the three
        /// change flags is set.
        /// </summary>
        private bool CheckForChanges()
        {
            onAppeared = true;

            if (ViewModel != null)
            {
                Confirm.IsEnabled = ViewModel.HasBillingPreferenceChanged || ViewModel.HasEmailAddressChanged
                                    || ViewModel.HavePhoneNumbersChanged;

                return checkForChanges;
            }

            return false;
        }

        protected override async void OnDisappearing()
        {
            // Any exception in this method is swallowed, so leaving the page can't raise one.
            try
            {
                //To let the user know if they have an item to save
                bool saveChanges = false;
                // The prompt appears only when no save has failed and at least one change is
                // flagged.
                if (!saveFailed &&
                    (ViewModel.HasBillingPreferenceChanged || ViewModel.HasEmailAddressChanged ||
                     ViewModel.HavePhoneNumbersChanged))
                {
                    saveChanges = await DisplayAlert("Save changes",
                        "You have unsaved changes, would you like to save them?", "Yes", "No");
                }

                // base.OnDisappearing runs only after the prompt has been answered.
                base.OnDisappearing();
                if (saveChanges)
                {
                    //Update the fields 
                    if (ViewModel.HasBillingPreferenceChanged)
                    {
                        // None of these tasks is awaited, so the page neither waits for nor sees
                        // the outcome of the save.
                        Task.Run(() => UserController.SaveBillingPreferenceChange(ViewModel.NoMorePaperBills));
                    }

                    // Changed phone numbers are skipped unless validatePhoneType is true, the same
                    // check Confirm_Clicked applies.
                    if (ViewModel.HavePhoneNumbersChanged && ViewModel.validatePhoneType)
                    {
                        Task.Run(() => UserController.SavePhoneNumbers(ViewModel.NewPhoneNumbers));
                    }

                    if (ViewModel.HasEmailAddressChanged)
                    {
                        // MyAccountUrl is the website address with a trailing slash appended.
                        var emailUpdateRequest = new CustomerEmailUpdateRequest
                        {
                            NewEmail = ViewModel.EmailAddress,
                            OldEmail = ViewModel.originalEmailAddress,
                            AccountId = UserContext.Current.CustomerDetails.AccountId,
                            MyAccountUrl = $"{Settings.Common.Website}{"/"}",
                            CompanyName = Settings.CompanyNameAbbreviation
                        };
                        Task.Run(() => UserController.UpdateEmailAddress(emailUpdateRequest));
                    }
                }

                // Stops the change-check timer at its next tick.
                checkForChanges = false;
            }
            catch
            {
            }
        }

        /// <summary>
        /// The getter returns null when BindingContext holds something other than an
        /// AccountDetailsViewModel.
        /// </summary>
        public AccountDetailsViewModel ViewModel
        {
            get { return BindingContext as AccountDetailsViewModel; }
            set { BindingContext = value; }
        }

        void NoMorePaperBills_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The label follows the toggle: on shows "Paperless", off shows "Paper".
            NoMorePaperBillsState.Text = NoMorePaperBills.IsToggled ? "Paperless" : "Paper";

            if (onAppeared)
            {
                // Brings Confirm into view so the user can save. The scroll is not awaited.
                scroller.ScrollToAsync(Confirm, 0, true);
            }
        }

        private async void ChangePassword_Tapped(object sender, EventArgs e)
        {
            var result = await DisplayAlert("Change Password",
                "For security reasons please log in to MyAccount to change password",
                "OK", "Cancel");

            if (result)
            {
                // Opens the website outside the app for the password change.
                Device.OpenUri(new Uri(Settings.Common.Website));
            }
        }

        void AddNewPhone_Tapped(object sender, EventArgs e)
        {
            // Reflection picks the next slot by name. A count of 1 sets EditPhoneNum2 to true, and
            // a count of 0 sets EditPhoneNum1. Because the count must be below 3, the name stays
            // within EditPhoneNum1 to EditPhoneNum3.
            if (ViewModel.PhoneNumberCount < 3)
            {
                var x = ViewModel.GetType().GetProperty($"EditPhoneNum{ViewModel.PhoneNumberCount + 1}");
                x.SetValue(ViewModel, true);
                AddNewPhone.IsVisible = false;
            }
        }

        /// <summary>
        /// Returns slot 1's number and type to display mode once entry is complete; the next two
        /// handlers do the same for slots 2 and 3.
        /// </summary>
        void PhoneNum1Edit_Completed(object sender, EventArgs e)
        {
            ViewModel.EditPhoneNum1 = false;
            ViewModel.ShowPhoneNum1 = true;
            ViewModel.EditPhoneType1 = false;
            ViewModel.ShowPhoneType1 = true;
        }

        void PhoneNum2Edit_Completed(object sender, EventArgs e)
        {
            ViewModel.EditPhoneNum2 = false;
            ViewModel.ShowPhoneNum2 = true;
            ViewModel.EditPhoneType2 = false;
            ViewModel.ShowPhoneType2 = true;
        }

        void PhoneNum3Edit_Completed(object sender, EventArgs e)
        {
            ViewModel.EditPhoneNum3 = false;
            ViewModel.ShowPhoneNum3 = true;
            ViewModel.EditPhoneType3 = false;
            ViewModel.ShowPhoneType3 = true;
        }

        void EmailEdit_Tapped(object sender, EventArgs e)
        {
            // Puts the email into edit mode and swaps the edit icon for the done control before
            // focusing the entry.
            ViewModel.EditEmail = true;
            ViewModel.ShowEmail = false;
            DoneEditingEmail.IsVisible = true;
            EmailEdit.IsVisible = false;
            EmailValueEdit.Focus();
        }

        /// <summary>
        /// Only slots currently in display mode are switched to editing, so hidden slots stay
        /// hidden. The number and type flags are handled separately.
        /// </summary>
        void EditMode_Tapped(object sender, EventArgs e)
        {
            if (ViewModel.ShowPhoneNum1)
            {
                ViewModel.EditPhoneNum1 = true;
                ViewModel.ShowPhoneNum1 = false;
            }

            if (ViewModel.ShowPhoneNum2)
            {
                ViewModel.EditPhoneNum2 = true;
                ViewModel.ShowPhoneNum2 = false;
            }

            if (ViewModel.ShowPhoneNum3)
            {
                ViewModel.EditPhoneNum3 = true;
                ViewModel.ShowPhoneNum3 = false;
            }

            if (ViewModel.ShowPhoneType1)
            {
                ViewModel.EditPhoneType1 = true;
                ViewModel.ShowPhoneType1 = false;
            }

            if (ViewModel.ShowPhoneType2)
            {
                ViewModel.EditPhoneType2 = true;
                ViewModel.ShowPhoneType2 = false;
            }

            if (ViewModel.ShowPhoneType3)
            {
                ViewModel.EditPhoneType3 = true;
                ViewModel.ShowPhoneType3 = false;
            }

            EditNumbers.IsVisible = false;
            AddNewPhone.IsVisible = false;
            DoneEditing.IsVisible = true;
            PhoneNum1Edit.Focus();
        }

        /// <summary>
        /// All three slots are set back to display mode, whichever were being edited. The add
        /// button then shows only if the view model allows another number.
        /// </summary>
        void DoneEditing_Tapped(object sender, EventArgs e)
        {
            ViewModel.EditPhoneNum1 = false;
            ViewModel.ShowPhoneNum1 = true;
            ViewModel.EditPhoneNum2 = false;
            ViewModel.ShowPhoneNum2 = true;
            ViewModel.EditPhoneNum3 = false;
            ViewModel.ShowPhoneNum3 = true;
            ViewModel.EditPhoneType1 = false;
            ViewModel.ShowPhoneType1 = true;
            ViewModel.EditPhoneType2 = false;
            ViewModel.ShowPhoneType2 = true;
            ViewModel.EditPhoneType3 = false;
            ViewModel.ShowPhoneType3 = true;

            EditNumbers.IsVisible = true;
            AddNewPhone.IsVisible = ViewModel.CanAddPhoneNumber;
            DoneEditing.IsVisible = false;

            scroller.ScrollToAsync(Confirm, 0, true);
        }

        void DoneEditingEmail_Tapped(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(ViewModel.EmailAddress) && ViewModel.EmailAddress.Contains("@") &&
                ViewModel.EmailAddress.Contains("."))
            {
                //Allow them to leave edit mode
                ViewModel.EditEmail = false;
                ViewModel.ShowEmail = true;
                EmailEdit.IsVisible = true;
                ((View)sender).IsVisible = false;
                scroller.ScrollToAsync(Confirm, 0, true);
            }
        }

        /// <summary>
        /// Disables the pressed button, then saves billing, phones and email one after another,
        /// each awaited. It collects a label for every part that fails.
        /// </summary>
        private async void Confirm_Clicked(object sender, EventArgs e)
        {
            var failedList = new List<string>();
            ((Button)sender).IsEnabled = false;
            if (ViewModel.HasBillingPreferenceChanged)
            {
                var billPrefWorked = await UserController.SaveBillingPreferenceChange(ViewModel.NoMorePaperBills);

                if (!billPrefWorked)
                {
                    failedList.Add("billing preference");
                }
            }

            if (ViewModel.HavePhoneNumbersChanged)
            {
                var phoneTypework = ViewModel.validatePhoneType;

                if (!phoneTypework)
                {
                    // An invalid phone type adds this message instead of attempting the save.
                    failedList.Add("Phone Details. Mobile Number should start with '07' ");
                }
                else
                {
                    var phoneNumWorked = await UserController.SavePhoneNumbers(ViewModel.NewPhoneNumbers);
                    if (!phoneNumWorked)
                    {
                        failedList.Add("phone numbers");
                    }
                }
            }

            if (ViewModel.HasEmailAddressChanged)
            {
                var emailUpdateRequest = new CustomerEmailUpdateRequest
                {
                    NewEmail = ViewModel.EmailAddress,
                    OldEmail = ViewModel.originalEmailAddress,
                    AccountId = UserContext.Current.CustomerDetails.AccountId,
                    MyAccountUrl = $"{Settings.Common.Website}{"/"}" ,
                    CompanyName = Settings.CompanyNameAbbreviation
                };
                var emailWorked = await UserController.UpdateEmailAddress(emailUpdateRequest);

                if (!emailWorked)
                {
                    failedList.Add("email address");
                }
            }

            //Check if we've failed to save anything, if so, we'll stop the user.
            if (failedList.Any())
            {
                saveFailed = true; //Used so we know not to ask if they want to save changes when leaving the page
                // For example, failures in billing and email produce "We've been unable to update
                // your billing preference, email address, please try again later".
                await DisplayAlert("Error", "We've been unable to update your " + string.Join(", ", failedList) + ", please try again later", "OK");
            }
            else
            {
                //If it's all worked then will close the screen after 2 seconds
                //so the user can see the confirmation
                ((Button)sender).Text = "Thanks";
                // After success the page closes in two seconds. Meanwhile the binding is rebuilt
                // from UserContext.Current.CustomerDetails, and that new model is what
                // OnDisappearing later checks.
                Device.StartTimer(TimeSpan.FromSeconds(2), ClosePage);
                ViewModel = new AccountDetailsViewModel(UserContext.Current.CustomerDetails)
                {
                    NoMorePaperBills = UserContext.Current.CustomerDetails.EBilling,
                };
            }
        }

        /// <summary>
        /// Returning false makes the timer fire only once. PopAsync is not awaited.
        /// </summary>
        bool ClosePage()
        {
            base.Navigation.PopAsync();
            return false;
        }

        private async void CancelEmailUpdate_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Asks the server to cancel a pending change for the current address. False shows
                // an alert, true relabels the button and closes the page after two seconds, and an
                // exception shows the apology below.
                var updateCancelled = await UserController.CancelEmailUpdate(ViewModel.EmailAddress);

                if (!updateCancelled)
                {
                    await DisplayAlert("Error", "No outstanding email updates were found.", "OK");
                }
                else
                {
                    ((Button)sender).Text = "Email update cancelled";
                    Device.StartTimer(TimeSpan.FromSeconds(2), ClosePage);
                }
            }
            catch
            {
                await DisplayAlert("Information",
                    "Apologies, Unable to cancel the email change. Please try again later.", "OK");
            }
        }
    }
}
