/*
 * Shows the current customer's payment history. The constructor binds a view model to the customer
 * details, fetches payments only when the active schedule's cached list is empty, and renders
 * them. A flag records whether this loading succeeded, and OnAppearing reads it to choose between
 * normal appearance and a retry-or-cancel alert.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using MobileApp.Shared.ViewModels;
using MobileApp.Shared.Models;
using System.Linq;
using Xamarin.Forms.Xaml;
using MobileApp.Shared.Controllers;
using Microsoft.AppCenter.Crashes;
using CYVETO.Api.PublicInterface.Models;

namespace MobileApp.Shared.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PaymentHistory : ContentPage
	{
        /// <summary>
        /// Set by the constructor and read in OnAppearing; it stays false if any loading step
        /// throws.
        /// </summary>
        bool APIstatus = false;

		public PaymentHistory()
		{
            try
            {
                InitializeComponent();
                ViewModel = new PaymentHistoryViewModel(UserContext.Current.CustomerDetails);

                // The fetched list is stored on the shared customer context, so later pages reuse
                // it instead of fetching again.
                if (UserContext.Current.CustomerDetails.ActiveSchedule.Payments.Count <= 0)
                {
                    // GetAwaiter().GetResult() blocks the constructor until the fetch completes,
                    // and any exception it raises goes to the catch below.
                    var payments = UserController.GetPaymentHistory(UserContext.Current.CustomerDetails.AccountId, UserContext.Current.CustomerDetails.ActiveSchedule.ContractId).GetAwaiter().GetResult();
                    UserContext.Current.CustomerDetails.ActiveSchedule.Payments = (List<Payment>)payments;
                }

                ViewModel.RenderData(this, UserContext.Current.CustomerDetails.ActiveSchedule.Payments);
                APIstatus = true;
            } catch (Exception ex)
            {
                Crashes.TrackError(ex);
                APIstatus = false;
            }
		}

        async void FetchPaymentDetailsFailed()
        {
            bool response = false;

            response = await DisplayAlert("Information", "Apologies, unable to display the Payment History Details right now. Please try again later.", "     Retry     ", "     Cancel     ");

            if (response)
            {
                System.Threading.Thread.Sleep(1000);
                // Retry pushes a fresh page, whose constructor repeats the fetch; the failed page
                // is then removed from the stack.
                await Navigation.PushAsync(new PaymentHistory());
                Navigation.RemovePage(this);
            }
            else
            {
                // Cancel discards this page and every page above the root.
                await Navigation.PopToRootAsync();
            }
        }

        public PaymentHistoryViewModel ViewModel
        {
            // Yields null when the binding context is not a PaymentHistoryViewModel.
            get { return BindingContext as PaymentHistoryViewModel; }
            set { BindingContext = value; }
        }

        protected override void OnAppearing()
        {
            if (APIstatus)
            {
                try
                {
                    base.OnAppearing();
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                }
            }
            else if (!APIstatus)
            {
                // This call is not awaited, so the alert is shown after OnAppearing has already
                // returned.
                FetchPaymentDetailsFailed();
            }
        }
	}
}
