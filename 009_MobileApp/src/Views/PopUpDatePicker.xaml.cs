/*
 * A popup date picker whose range spans the periods returned by AppSetting.Get.GetPeriod(false)
 * and which opens on AppSetting.selDatePicker. A date the user picks is stored in
 * AppSetting.selDatePicker, the previous date goes into the static oldDatePicker, and a
 * "PopUpData" message is sent. The close button, a background tap or losing focus pops all popups.
 */
using static MobileApp.Entity;
using MobileApp.Helpers;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpDatePicker
    {
        static PopUpDatePicker myDatePicker;
        public static DateTime oldDatePicker;
        public static PopUpDatePicker Get => myDatePicker ?? new PopUpDatePicker();
        public PopUpDatePicker()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            
            var periods = await AppSetting.Get.GetPeriod(false);
            // With no periods, the picker's existing minimum and maximum dates stay in place.
            if (periods.Count() > 0)
            {
                datePicker.MinimumDate = periods.Min(x => x.StartDate);
                datePicker.MaximumDate = periods.Max(x => x.EndDate);
            }
            // This runs before Focus(), so the date-selected handler skips it and no message is
            // sent.
            datePicker.Date = AppSetting.selDatePicker;

            datePicker.Focus();
        }
        private void OnCloseButtonTapped(object sender, EventArgs e)
        {
            CloseAllPopup();
        }

        protected override bool OnBackgroundClicked()
        {
            CloseAllPopup();
            return false;
        }

        private async void CloseAllPopup()
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync();
        }

        private void datePicker_DateSelected(object sender, DateChangedEventArgs e)
        {
            // Only changes made while the picker is focused are stored and announced.
            if (datePicker.IsFocused)
            {
                try
                {
                    oldDatePicker = e.OldDate;
                    AppSetting.selDatePicker = datePicker.Date;
                    MessagingCenter.Send(datePicker, "PopUpData");
                }
                catch
                {

                }
            }
        }
        private void datePicker_Unfocused(object sender, FocusEventArgs e)
        {
            CloseAllPopup();
        }

        public (DateTime FirstDateOfWeek, DateTime LastDateOfWeek, DateTime oldDatePicker, int day) GetStartEndWeekIndx(DateTime date)
        {
            // Sunday maps to 7, so weeks run Monday (1) to Sunday (7). For a Wednesday, m is 3,
            // the first day is two days earlier and the last day is four days later. For a Sunday,
            // m is 7, so the week starts six days earlier and ends that day.
            var m = (int)date.Date.DayOfWeek;
            if ((int)date.Date.DayOfWeek == 0)
                m = 7;
            DateTime FirstDateOfWeek = date.Date.AddDays(-1 * m + 1).Date;
            DateTime LastDateOfWeek = date.Date.AddDays(-1 * m + 7).Date;

            return (FirstDateOfWeek, LastDateOfWeek, oldDatePicker, m);
        }
    }
}
