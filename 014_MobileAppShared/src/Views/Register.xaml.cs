/*
 * Registration page that collects customer reference, surname, postcode, phone, email and two
 * password entries, each checked by a validator behavior, with the values bound to a
 * RegisterViewModel. Submitting sends that view model to AuthenticationController.Register on a
 * background task and turns API error codes into alerts. On success, AfterRegister runs on the
 * main thread to ask about logging in and then navigate. While the page is visible, a two-second
 * timer polls IsModelValid. The keepTimerRunning flag is shared between the appearing and
 * disappearing overrides and the timer callback, and registerNotAMatchCount carries over from one
 * submit to the next.
 */
using System;
using System.Threading.Tasks;
using MobileApp.Shared.Common.Helpers;
using MobileApp.Shared.Constants;
using MobileApp.Shared.Controllers;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Helpers;
using MobileApp.Shared.ViewModels;
using Microsoft.AppCenter.Analytics;
using CYVETO.Api.ApiClient;
using CYVETO.Api.PublicInterface.Exceptions;
using CYVETO.Api.PublicInterface.Models.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Shared.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Register : ContentPage
	{
		/// <summary>
		/// Read by the timer callback on each tick, so clearing it stops the timer at its next
		/// tick.
		/// </summary>
		private bool keepTimerRunning = true;
		/// <summary>
		/// Counts RegisterDetailsNotMatch failures for this page instance and is never reset, so
		/// the wording of the alert escalates as it grows.
		/// </summary>
		private int registerNotAMatchCount = 0;

		public Register()
		{
			InitializeComponent();

			// Setup view binding
			ViewModel = new RegisterViewModel();

			// Password and ConfirmPassword both get PasswordValidator, while Surname and PhoneNum
			// share MinLengthValidator with minimums of 2 and 5.
			CustRef.Behaviors.Add(new Validators.CustomerReferenceValidator());
			Surname.Behaviors.Add(new Validators.MinLengthValidator(2));
			Postcode.Behaviors.Add(new Validators.PostcodeValidator());
			PhoneNum.Behaviors.Add(new Validators.MinLengthValidator(5));
			EmailAddress.Behaviors.Add(new Validators.EmailValidator());
			Password.Behaviors.Add(new Validators.PasswordValidator());
			ConfirmPassword.Behaviors.Add(new Validators.PasswordValidator());

			Surname.Keyboard = Keyboard.Create(KeyboardFlags.CapitalizeSentence);
			Postcode.Keyboard = Keyboard.Create(KeyboardFlags.CapitalizeCharacter);
			// The page starts with the toggle on, so its default is paperless billing.
			NoMorePaperBills.IsToggled = true;
		}

		//Set a repeated timer to test IsModelValid
		protected override void OnAppearing()
		{
			base.OnAppearing();

			LogHelper.Logger?.Info($"Register.OnAppearing");

			// check for no connectivity
			if (!CommonHelper.HasConnectivity)
			{
				this.DisplayNoConnectivity();
				Submit.IsEnabled = false;
			}

			// Each appearance sets keepTimerRunning back to true and starts another two-second
			// timer, which runs until the page disappears.
			keepTimerRunning = true;
			Device.StartTimer(TimeSpan.FromSeconds(2), () => CheckModelIsValid());
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			keepTimerRunning = false;
		}

		/// <summary>
		/// Device.StartTimer calls this on each tick and schedules another tick only while it
		/// returns true, so the timer lives as long as keepTimerRunning stays set.
		/// </summary>
		private bool CheckModelIsValid()
		{
			bool isValid = ViewModel.IsModelValid;

			return keepTimerRunning;
		}

		public RegisterViewModel ViewModel
		{
			// The as cast returns null if BindingContext has been replaced with another type.
			get => BindingContext as RegisterViewModel;
			set => BindingContext = value;
		}

		private void NoMorePaperBills_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			NoMorePaperBillsState.Text = NoMorePaperBills.IsToggled ? "Paperless" : "Paper";
		}

        private void showHidePassword_OnTapped(object sender, EventArgs args)
        {
			// Flips the masking, then sets the tapped label to offer the opposite action.
			Password.IsPassword = !Password.IsPassword;
			((Label)sender).Text = Password.IsPassword ? "Show" : "Hide";
		}

		private async void Submit_Clicked(object sender, EventArgs e)
		{
			// Runs before the connectivity check, so a password mismatch is reported even when
			// offline.
			if (ViewModel.Password != ViewModel.ConfirmPassword)
			{
				await DisplayAlert("Password error", "Your passwords do not match, please check and try again", "OK");
				return;
			}

			//check for no connectivity
			if (!CommonHelper.HasConnectivity)
			{
				this.DisplayNoConnectivity();

				return;
			}

			((Button)sender).IsEnabled = false;
			activityInd.IsVisible = true;

			try
			{
				// The call runs on a worker thread so the UI stays responsive, and the await
				// resumes here before PostRegister is called.
				await Task.Run(() => AuthenticationController.Register(ViewModel));

				PostRegister();
			}
			catch (NoConnectivityException)
			{
				await DisplayAlert("No internet connection", "Ooops, sorry we couldn't connect, please retry once you have network connectivity", "OK");
			}
			catch (ApiHttpErrorException apiError)
			{
				if (apiError.ApiHttpError.GetErrorCode() == ApiHttpErrorCodes.RegisterAlreadyComplete)
				{
					await DisplayAlert("Register", "This account is already registered.  Please try again or reset password", "OK");
				}
				else if (apiError.ApiHttpError.GetErrorCode() == ApiHttpErrorCodes.RegisterDetailsNotMatch)
				{
					// Example: the first mismatch shows the generic message, the second explains
					// which fields must match the bill, and the third and later ones ask the user
					// to contact the company.
					registerNotAMatchCount++;

					if (registerNotAMatchCount <= 1)
					{
						await DisplayAlert("Information", "The information you've provided doesn't match our records. Please check and try again.", "OK");
					}
					else if (registerNotAMatchCount == 2)
					{
						await DisplayAlert("Information", "Your customer reference , surname and postcode should match as it appears on your bill. Please check and try again.", "OK");
					}
					else
					{
						await DisplayAlert("Error", "We've been unable to find your account listed. Please contact us.", "OK");
					}
				}
				else
				{
					await DisplayAlert("Register", "Sorry something went wrong, please contact us", "OK");
				}
			}
			catch (Exception ex)
			{
				((Button)sender).IsEnabled = true;
				await DisplayAlert("Information",
								"Apologies, unable to Register the Details right now. Please try again later.",
                                "     OK     ");

				// Runs only after the user dismisses the alert.
				ExceptionHelper.HandleCommonExceptions(this, ex);
			}
			finally
			{
				// Also runs after a successful submit, so Submit is enabled again even while
				// AfterRegister is still queued.
				activityInd.IsVisible = false;
				Submit.IsEnabled = true;
			}
		}

		private void PostRegister()
		{
			// Queues AfterRegister on the UI thread without awaiting it, so Submit_Clicked carries
			// on into its finally block straight away.
			Device.BeginInvokeOnMainThread(async () => await AfterRegister());
		}

		private void UpdateBillingPreference()
		{
			try
			{
				UserController.SaveBillingPreferenceChange(true);
			}
			catch (Exception ex)
			{
				LogHelper.Logger?.Error(ex, "Error updating billing preference after registration");
			}
		}

		private async Task AfterRegister()
		{
			LogHelper.Logger?.Info($"Account registered");
			Analytics.TrackEvent("Account registered");

			activityInd.IsVisible = false;

			// The Yes/No answer is used only in the branch that pops back to the previous page.
			bool askResult = await DisplayAlert("Register", "Thank you for registering.  Would you like us to log you in?", "Yes", "No");

			if (ViewModel.IsModelValid)
			{
				// A stack deeper than one means another page pushed this one, so popping returns
				// there, and a Yes answer is broadcast with the view model for a listener to act
				// on.
				if (Navigation.NavigationStack.Count > 1)//If there is somewhere to go back to, DO SO, else go to the menu and home page.
				{
					await Navigation.PopAsync(); // Go Back To Login Page When Submitted.
					if (askResult)
					{
						MessagingCenter.Send(ViewModel, MessagingCenterConstants.AccountRegistered);
					}
				}
				else
				{
					var mdp = new CustomMasterDetailPage
					{
						Master = new MasterMenu() { Title = "Menu" },
						Detail = new NavigationPage(new Home())
					};

					// Replacing MainPage drops the current navigation stack and shows the menu
					// with Home as the detail.
					Application.Current.MainPage = mdp;
				}
			} else {
				Submit.IsEnabled = true;
			}
		}

		private void Postcode_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Example: typing "AB12" (old text "AB1") appends a space to give "AB12 ", whereas
			// deleting back from "AB12 " to "AB12" leaves it alone because the old text ended with
			// a space.
			if(!string.IsNullOrWhiteSpace(e.NewTextValue) && e.NewTextValue.Length == 4 && !e.NewTextValue.EndsWith(" ") && (e.OldTextValue == null || !e.OldTextValue.EndsWith(" ")))
			{
				Postcode.Text += " ";
			}
		}

		private void CustRef_Completed(object sender, EventArgs e)
		{
			Surname.Focus();
		}

		private void Surname_Completed(object sender, EventArgs e)
		{
			Postcode.Focus();
		}

        	private void Postcode_Completed(object sender, EventArgs e)
		{
			PhoneNum.Focus();
		}


		private void PhoneNum_Completed(object sender, EventArgs e)
		{
			EmailAddress.Focus();
		}

		private void EmailAddress_Completed(object sender, EventArgs e)
		{
			// The scroll is not awaited, so focus moves while the scroll is still animating.
			scrollView.ScrollToAsync(Password, ScrollToPosition.MakeVisible, true);
			Password.Focus();
		}

		private void Password_Completed(object sender, EventArgs e)
		{
			ConfirmPassword.Focus();
		}

		protected void CustomerReferenceHelp_OnTapped(object sender, EventArgs args)
		{
			DisplayAlert("Customer Reference", "Your customer reference number is 8 digits long and follows UC or MC. It can be found on any bill or letter we have sent you", "OK");
		}

        protected void CustomerSurnameHelp_OnTapped(object sender, EventArgs args)
        {
            DisplayAlert("Customer Surname", "Please enter the last name registered for your account", "OK");
        }

        protected void CustomerPostcodeHelp_OnTapped(object sender, EventArgs args)
        {
            DisplayAlert("Customer Postcode", "Please enter the postcode of the address your bill is sent to", "OK");
        }

        protected void CustomerPhoneNumHelp_OnTapped(object sender, EventArgs args)
        {
            DisplayAlert("Customer Phone number", "Please enter the phone number that you gave to us when you moved in", "OK");
        }
		protected void CustomerEmailAddressHelp_OnTapped(object sender, EventArgs args)
        {
            DisplayAlert("Customer Email", "Please enter the email address that you gave to us when you moved in", "OK");
        }

        private void Password_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Whitespace-only text counts as having no value.
			ViewModel.PasswordHasValue = !string.IsNullOrWhiteSpace(e.NewTextValue);
		}
	}
}
