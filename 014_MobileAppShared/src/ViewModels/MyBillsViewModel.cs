/*
 * Loads a customer's bill history and exposes it, newest first, as a bindable list alongside
 * account, address and next-payment text. FetchData awaits the history and handles connectivity
 * and other failures. In every case it then stores the result in the current user context and
 * marshals RenderData onto the UI thread. RenderData fills the list, sets APIStatus and tells the
 * MyBills page whether to show data, then hides its progress indicator.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Windows.Input;
using MobileApp.Shared.Controllers;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Helpers;
using MobileApp.Shared.Models;
using MobileApp.Shared.Views;
using Newtonsoft.Json;
using CYVETO.Api.ApiClient;
using CYVETO.Api.PublicInterface.Models;
using Xamarin.Essentials;
using Xamarin.Forms;



namespace MobileApp.Shared.ViewModels
{
	public class MyBillsViewModel : SwitchAccountModel
	{
		CustomerDetails details;

		public MyBillsViewModel(CustomerDetails details) : base(details.ReferenceNumber, details.ActiveSchedule)
		{
			this.details = details;
		}
		public ICommand ListViewItemSelected { get; set; }
		public ObservableCollection<BillItemModel> _listViewIS = new ObservableCollection<BillItemModel>();
		public ObservableCollection <BillItemModel> ListViewIS
		{
			get
			{
				return _listViewIS;
			}
			set
			{
				_listViewIS = value;
			}
		}

		public bool APIStatus;
		/// <summary>
		/// Declared async void, so callers cannot await it; completion is signalled only by
		/// RenderData calling back into sender. On a connectivity failure the page's handler is
		/// subscribed to ConnectivityChanged and an alert is shown on the UI thread; any other
		/// exception is logged.
		/// </summary>
		public async void FetchData(MyBills sender)
		{
			IEnumerable<BillDetails> billHistory = null;

			try
			{
				billHistory = await UserController.GetBillHistory();
			}
			catch (NoConnectivityException ex)
			{
				Connectivity.ConnectivityChanged += sender.Connectivity_ConnectivityChanged;
				AsyncHelper.RunAtUI(() =>
				{
					sender.DisplayAlert("Internet connection", $"Ooops, no internet connection",
					                    "OK");
				});
			} catch(Exception ex)
            {
				Common.Helpers.LogHelper.Logger?.Error(ex);
            }
			finally
			{
				// Runs on success and failure alike, so a failed fetch writes null into the shared
				// context, and RenderData then sees null and sets APIStatus false.
				UserContext.Current.CustomerDetails.ActiveSchedule.BillingHistory = billHistory;
				AsyncHelper.RunAtUI(() => RenderData(sender, billHistory));
			}
		}

		public void RenderData(MyBills sender, IEnumerable<BillDetails> details)
		{
			_listViewIS.Clear();
			// The argument only decides the outcome here; the rows themselves come from the stored
			// details' billing history, sorted by BillDate descending.
			if (details != null)
			{
				this.details.ActiveSchedule.BillingHistory.OrderByDescending(x => x.BillDate).ToList().ForEach(x => _listViewIS.Add(new BillItemModel(x)));
				APIStatus = true;
			}
			else
			{
				APIStatus = false;
			}

			OnPropertyChanged(nameof(ListViewIS));

			// ShowData gets true only for a non-empty sequence: null and empty both give false,
			// although an empty but non-null history still leaves APIStatus true.
			sender?.ShowData(details?.Any() == true);
			sender?.HideProgressIndicator();
		}

		public override string AccountDisplay => UserContext.Current.CustomerDetails.DisplayName;

		public override string Address => UserContext.Current.CustomerDetails?.ActiveSchedule.GetAddress().ToDisplayAddress();

		/// <summary>
		/// Chosen in order: arrears first, then Direct Debit, then a plain request to pay, with the
		/// amount included only when NextDueAmount is non-zero. Each sentence ends with "on" or
		/// "by" for NextPaymentDate to complete.
		/// </summary>
		public string NextPaymentText {
			get {
				if (details.ActiveSchedule.OverdueAmount > 0)
				{
					return $"Your account is currently in arrears by {this.details.ActiveSchedule.OverdueAmount.ToDisplayCurrency()} and your most recent payment was on";
				}
				else if (details.ActiveSchedule.IsDirectDebit)
				{
					if (details.ActiveSchedule.NextDueAmount != 0)
					{
						return $"Your next Direct Debit of {details.ActiveSchedule.NextDueAmount.ToDisplayCurrency()} will leave your account by";
					}
					else return "Your next Direct Debit will leave your account by";
				}
				else
				{
					if (details.ActiveSchedule.NextDueAmount != 0)
					{
						return $"Please pay {details.ActiveSchedule.NextDueAmount.ToDisplayCurrency()} by";
					}
					else
					{
						return "Please pay by";
					}
				}
			}
		}

		public bool HasNextPaymentDate => details.ActiveSchedule.NextPayment.HasValue;

		public string NextPaymentDate
		{
			get
			{
				// When in arrears this returns the latest payment date, or "no payments yet" if
				// there are none, matching the "most recent payment was on" text; otherwise it
				// returns the next payment date, or null when none is set.
				if (details.ActiveSchedule.OverdueAmount > 0)
				{
					var result = details.ActiveSchedule.Payments.Any() ? (DateTime?)details.ActiveSchedule.Payments.OrderByDescending(x => x.Date).First().Date : null;
					return result?.ToDisplayDate() ?? "no payments yet";
				}
				else if (details.ActiveSchedule.NextPayment.HasValue)
				{
					return details.ActiveSchedule.NextPayment.ToDisplayDate(true);
				}
				return null;
			}
		}

		static IDictionary<long, DateTime> lastBillHistoryFetch = new Dictionary<long, DateTime>();
	}
}
