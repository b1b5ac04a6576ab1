/*
 * Backs the home screen. Its read-only properties compute the account summary, address, balance
 * and credit state from UserContext.Current.CustomerDetails on every read. Null-conditional access
 * makes them null or false while no customer details are loaded. Those values have no setters, so
 * UpdateBalance must be called to make bindings re-read the balance. The navigation methods take
 * the calling page and push a new page onto its navigation stack.
 */
using System;
using MobileApp.Shared.Models;
using MobileApp.Shared.Extensions;
using Xamarin.Forms;
using MobileApp.Shared.Views;
using Microsoft.AppCenter.Crashes;

namespace MobileApp.Shared.ViewModels
{
    public class HomeViewModel : TileViewModel
    {
        public HomeViewModel() : base()
        {
        }

        public bool IsTablet => Xamarin.Essentials.DeviceInfo.Idiom == Xamarin.Essentials.DeviceIdiom.Tablet;

        public void UpdateBalance()
        {
            // Raises change notifications by name for the two balance properties so the view
            // re-reads them from the customer details; without this, a changed balance stays stale
            // on screen.
            OnPropertyChanged("DisplayBalance");
            OnPropertyChanged("IsInCredit");
        }

        public async void ApplyForMeter(object sender)
        {
            try
            {
                // The sender must be a ContentPage; any other object throws an
                // InvalidCastException, which the catch reports to App Center Crashes instead of
                // letting the async void method crash.
                var page = (ContentPage)(sender);
                await page.Navigation.PushAsync(new ApplyForMeter());
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        public async void MyMeter(object sender)
        {
            try
            {
                var page = (ContentPage)(sender);
                await page.Navigation.PushAsync(new MyMeter());
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        public async void BillsPayments(object sender)
        {
            try
            {
                var page = (ContentPage)(sender);
                await page.Navigation.PushAsync(new MyBillsAndPayments());
            }
            catch (Exception)
            {
            }
        }
        public void SetOutagesContext()
        {
            OutagesContext = _ServiceOutageService.GetNoticeOutageDescription();
            // An empty description hides the outage banner; any other text shows it.
            OutagesBannerVisible = OutagesContext != "";
        }

        public bool IsMeasured => UserContext.Current.CustomerDetails?.HasMeter() == true;
        public string AccountSummary => UserContext.Current.CustomerDetails?.DisplayName;
        /// <summary>
        /// True whenever IsMeasured is false, including when no customer details are loaded.
        /// </summary>
        public bool IsUnmeasured => UserContext.Current.CustomerDetails?.HasMeter() != true;
        public string Address => UserContext.Current.CustomerDetails?.ActiveSchedule.GetAddress().ToDisplayAddress();
        public string DisplayBalance => UserContext.Current.CustomerDetails?.ActiveSchedule.TotalAmountDue.ToDisplayCurrency();
        public bool IsInCredit => UserContext.Current.CustomerDetails?.ActiveSchedule.IsInCredit == true;
    }
}
