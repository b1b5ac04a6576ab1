/*
 * Presents the active schedule's payments as a bindable list, newest first, along with account,
 * address and next-payment text. FetchData lists every payment from the shared user context.
 * RenderData lists at most twelve payments from the details given to the constructor, limited to
 * the last thirteen months. Both clear the list first and raise a change for ListViewIS.
 */
using MobileApp.Shared.Controllers;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Helpers;
using MobileApp.Shared.Models;
using MobileApp.Shared.Views;
using CYVETO.Api.ApiClient;
using CYVETO.Api.PublicInterface.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Essentials;

namespace MobileApp.Shared.ViewModels
{
	public class PaymentHistoryViewModel : SwitchAccountModel
	{
		CustomerDetails details;

		public PaymentHistoryViewModel(CustomerDetails details) : base(details.ReferenceNumber, details.ActiveSchedule)
		{
			this.details = details;
		}
		public ICommand ListViewItemSelected { get; set; }
		public ObservableCollection<PaymentHistoryItemModel> _listViewIS = new ObservableCollection<PaymentHistoryItemModel>();

		public ObservableCollection<PaymentHistoryItemModel> ListViewIS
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
		public void FetchData()
		{
			_listViewIS.Clear();
			// Without customer details or an active schedule the list is left empty and the change
			// is still announced.
			if (UserContext.Current.CustomerDetails != null && UserContext.Current.CustomerDetails.ActiveSchedule != null)
			{
				UserContext.Current.CustomerDetails.ActiveSchedule.Payments.OrderByDescending(x => x.Date).ToList().ForEach(x => _listViewIS.Add(new PaymentHistoryItemModel(x)));
			}

			OnPropertyChanged(nameof(ListViewIS));
		}

		public override string Address => details?.ActiveSchedule.GetAddress().ToDisplayAddress();
		public override string AccountDisplay => details?.DisplayName;
		public void RenderData(PaymentHistory sender, IEnumerable<Payment> details)
		{
			_listViewIS.Clear();
			if (details != null)
			{
				// The argument only gates whether rows are added. Example: with fifteen payments
				// inside the thirteen-month window only the newest twelve appear, and a payment
				// from fourteen months ago never does.
				this.details.ActiveSchedule.Payments.OrderByDescending(x => x.Date).Where(x => x.Date > DateTime.Now.AddMonths(-13)).Take(12).ToList().ForEach(x => _listViewIS.Add(new PaymentHistoryItemModel(x)));
			}
			OnPropertyChanged(nameof(ListViewIS));
		}

		public bool HasOverdueAmount => UserContext.Current.CustomerDetails.ActiveSchedule.OverdueAmount > 0;

		public string NextPaymentText
		{
			get
			{
				// Checked in order: arrears first, then Direct Debit, which includes its amount
				// when non-zero. Any other payment method gets a fixed text with no amount.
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
					return "Please pay by";
				}
			}
		}

		public string NextPaymentDate

		{
			get
			{
				// In arrears the date shown is the most recent payment, or "no payments yet" when
				// there are none; otherwise it is the next payment date, or null.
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



	}
}
