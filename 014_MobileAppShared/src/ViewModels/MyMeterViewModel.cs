/*
 * Holds the current account's meter readings and the rules for whether a new reading may be
 * submitted. FetchData reads account and contract ids from the shared user context, loads the
 * readings and fills the bindable list. AddNewReading reloads customer details in the background,
 * stores them in the context with a chosen schedule on the UI thread, then calls FetchData again.
 * The submission properties all read the first meter of the first property on the active schedule.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using MobileApp.Shared.Controllers;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Helpers;
using MobileApp.Shared.Models;
using Newtonsoft.Json;
using CYVETO.Api.PublicInterface.Models;
using Xamarin.Forms;

namespace MobileApp.Shared.ViewModels
{
	public class MyMeterViewModel : BaseViewModel
	{

		public ObservableCollection<MeterReadingModel> _listViewIS = new ObservableCollection<MeterReadingModel>();
		public ICommand ListViewItemSelected { get; set; }
		public ObservableCollection<MeterReadingModel> ListViewIS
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
		public bool ReadingStatus { get; set; }
		public int readingcount { get; set; }

		public async Task FetchData()
		{
			try
			{
				_listViewIS.Clear();
				// Awaits the readings without blocking the calling thread; any failure, including
				// missing customer details, lands in the catch below.
				var meterReadings = await UserController.GetMeterReadings(UserContext.Current.CustomerDetails.AccountId, UserContext.Current.CustomerDetails.ActiveSchedule.ContractId);
				// Newest first, and readings on the same date put the highest reading first.
				// ReadingStatus and readingcount are set only after the list is filled, so a
				// failed fetch leaves the list cleared and ReadingStatus false.
				meterReadings.OrderByDescending(x => x.Date).ThenByDescending(y => y.Reading).ToList().ForEach(x => _listViewIS.Add(new MeterReadingModel(x)));
				OnPropertyChanged(nameof(ListViewIS));
				ReadingStatus = true;
				readingcount = meterReadings.Count();
			}
			catch
			{
				ReadingStatus = false;
			}
		}

		public void AddNewReading()
		{

			// The continuation reads the task's result inside the UI callback, so a failed details
			// fetch rethrows there rather than here.
			Task.Run(() => UserController.GetCustomerDetails().ContinueWith(x =>
			{
				AsyncHelper.RunAtUI(() => DetailsFetched(x.GetAwaiter().GetResult()));
			}));


		}

		void DetailsFetched(CustomerDetails details)
		{
			var id = ScheduleController.GetDefaultSchedule(details).Value;
			// A default schedule id of 0 falls back to the active schedule's id.
			if (id == 0)
			{
				id = details.ActiveSchedule.Id;
			}
			UserContext.Current.SetCustomerDetails(details, id);
			// Not awaited, so this method returns before the readings have reloaded.
			FetchData();
		}
		public WaterMeter ActiveMeter => UserContext.Current?.CustomerDetails.ActiveSchedule.Properties?.FirstOrDefault()
			.Meters?.FirstOrDefault();
		public bool MeterReadAccepted { get; set; } = false;
		public bool ResubmitMeterReadingOverrideWarnings { get; set; } = false;
		public string MeterReading { get; set; }
		/// <summary>
		/// One zero per digit of the last reading, e.g. 12345 gives "00000"; with no last reading
		/// the placeholder is "0000".
		/// </summary>
		public string PlaceHolder => new string('0', ActiveMeter.LastReading?.ToString().Length ?? 4);
		bool IsOutsideBillingCycle
		{
			get
			{
				var schedule = UserContext.Current.CustomerDetails.ActiveSchedule;
				// True only while now is on or after the first instalment's due date and before
				// the last one's; with no instalments it is false.
				var hasSingleInstalment = schedule.Instalments.Any() && schedule.Instalments.First().Due <= DateTime.Now && schedule.Instalments.Last().Due > DateTime.Now;
				return hasSingleInstalment;
			}
		}
		public bool HasMultipleMeters => UserContext.Current.CustomerDetails.ActiveSchedule.MeterCount() > 1;

		public string MeterSerialNumber => ActiveMeter.SerialNumber;
		public bool CanSubmitMeterRead
		{
			get
			{
				// Needs an updatable meter, an account not in collections, and no more than one
				// meter.
				var isUpdatableReading = ActiveMeter.IsUpdatable &&
				                         !UserContext.Current.CustomerDetails.ActiveSchedule.Collections
				                         && !HasMultipleMeters;
				return isUpdatableReading;
			}
		}
		
		public string CantSubmitReasonText
		{
			get
			{
				// Later checks overwrite earlier ones, so the priority is no connectivity, then
				// collections, then multiple meters, then the general billing-month text. For
				// example, a collections account that is offline gets the connectivity text. Null
				// means submission is allowed and a connection is present.
				string reason = null;
				if (!CanSubmitMeterRead)
				{
					reason = "You can submit your meter readings twice a year in your billing month.  Your historical reads are shown below.";
				}
				if (HasMultipleMeters)
				{
					reason = "We don't currently support submission for multiple meters from our App, please use the website";
				}
				if (UserContext.Current.CustomerDetails.ActiveSchedule.Collections)
				{
					reason = "If you want to make changes to your account, please contact us";
				}
				if (!CommonHelper.HasConnectivity)
				{
					reason = "Ooops, you have no internet connection";
				}

				return reason;
			}
		}
	}

}
