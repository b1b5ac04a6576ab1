/*
 * Drives day selection and swiping in a weekly diary view that shares its current date through the
 * static AppSetting.selDatePicker. ChangeDayIndicator resets all seven day tiles and highlights
 * the chosen one. It then shows that day's stack in the scroll view, moves the shared date to the
 * tapped weekday and rewrites the month and year labels. A swipe moves the date by one day through
 * SetDate, within the bounds of the loaded period list. Day changes, swipes and disappearing all
 * call Handle_Tapped(null, null) before anything else, and appearing logs the visit and reloads
 * view-model data.
 */
using System;
using System.Globalization;
using System.Linq;
using static MobileApp.Entity;
using MobileApp.ViewModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views
{
    public partial class QuabetecPage : ContentPage
    {
        void ChangeDayIndicator(int dayNumber)
        {
            // Invoked with null sender and arguments before any tile is repainted.
            Handle_Tapped(null, null);

            // Every tile is reset first so that only the one picked by the switch below ends up
            // highlighted; the data labels go back to the light or dark resource colour that
            // matches the app theme.
            monday_frame.BackgroundColor = Color.Transparent;
            monday_day.TextColor = Color.Gray;
            monday_data.SetAppThemeColor(Label.TextColorProperty, (Color)Application.Current.Resources["quabetec_data_text_light"],
                                                                  (Color)Application.Current.Resources["quabetec_data_text_dark"]);
            tuesday_frame.BackgroundColor = Color.Transparent;
            tuesday_day.TextColor = Color.Gray;
            tuesday_data.SetAppThemeColor(Label.TextColorProperty, (Color)Application.Current.Resources["quabetec_data_text_light"],
                                                                   (Color)Application.Current.Resources["quabetec_data_text_dark"]);
            wednesday_frame.BackgroundColor = Color.Transparent;
            wednesday_day.TextColor = Color.Gray;
            wednesday_data.SetAppThemeColor(Label.TextColorProperty, (Color)Application.Current.Resources["quabetec_data_text_light"],
                                                                    (Color)Application.Current.Resources["quabetec_data_text_dark"]);
            thursday_frame.BackgroundColor = Color.Transparent;
            thursday_day.TextColor = Color.Gray;
            thursday_data.SetAppThemeColor(Label.TextColorProperty, (Color)Application.Current.Resources["quabetec_data_text_light"],
                                                                    (Color)Application.Current.Resources["quabetec_data_text_dark"]);
            friday_frame.BackgroundColor = Color.Transparent;
            friday_day.TextColor = Color.Gray;
            friday_data.SetAppThemeColor(Label.TextColorProperty, (Color)Application.Current.Resources["quabetec_data_text_light"],
                                                                    (Color)Application.Current.Resources["quabetec_data_text_dark"]);
            saturday_frame.BackgroundColor = Color.Transparent;
            saturday_day.TextColor = Color.Gray;
            saturday_data.SetAppThemeColor(Label.TextColorProperty, (Color)Application.Current.Resources["quabetec_data_text_light"],
                                                                    (Color)Application.Current.Resources["quabetec_data_text_dark"]);
            sunday_frame.BackgroundColor = Color.Transparent;
            sunday_day.TextColor = Color.Gray;
            sunday_data.SetAppThemeColor(Label.TextColorProperty, (Color)Application.Current.Resources["quabetec_data_text_light"],
                                                                    (Color)Application.Current.Resources["quabetec_data_text_dark"]);

            var color = Color.FromHex("#045772");
            // Day numbers run 1 for Monday through 7 for Sunday; any other value matches no case
            // and leaves every tile unhighlighted.
            switch (dayNumber)
            {
                case 1:
                    monday_frame.BackgroundColor = color;
                    monday_day.TextColor = Color.LightGray;
                    monday_data.TextColor = Color.White;
                    break;
                case 2:
                    tuesday_frame.BackgroundColor = color;
                    tuesday_day.TextColor = Color.LightGray;
                    tuesday_data.TextColor = Color.White;
                    break;
                case 3:
                    wednesday_frame.BackgroundColor = color;
                    wednesday_day.TextColor = Color.LightGray;
                    wednesday_data.TextColor = Color.White;
                    break;
                case 4:
                    thursday_frame.BackgroundColor = color;
                    thursday_day.TextColor = Color.LightGray;
                    thursday_data.TextColor = Color.White;
                    break;
                case 5:
                    friday_frame.BackgroundColor = color;
                    friday_day.TextColor = Color.LightGray;
                    friday_data.TextColor = Color.White;
                    break;
                case 6:
                    saturday_frame.BackgroundColor = color;
                    saturday_day.TextColor = Color.LightGray;
                    saturday_data.TextColor = Color.White;
                    break;
                case 7:
                    sunday_frame.BackgroundColor = color;
                    sunday_day.TextColor = Color.LightGray;
                    sunday_data.TextColor = Color.White;
                    break;
            }
            // Stacks is indexed from zero while day numbers start at 1, so Wednesday (3) maps to
            // Stacks[2], which is shown only if Stacks holds at least three entries; otherwise the
            // scroll view keeps its current content.
            var index = dayNumber - 1;
            if (Stacks.Count > 0 && (Stacks.Count - 1) >= index)
            {
                scrollView.Content = Stacks[index];
            }
            // Remembers the selected day in its 1-based form.
            indexTab = dayNumber;


            // Gets the day value that GetStartEndWeekIndx reports for the currently shared date,
            // which is compared with the tapped dayNumber below.
            var selectedDate = PopUpDatePicker.Get.GetStartEndWeekIndx(AppSetting.selDatePicker.Date).day;

            // Offset from the current day to the tapped one: if the current date reports day 3 and
            // dayNumber is 5, dayInd is 2 and the shared date moves forward two days, so other
            // views reading selDatePicker see the tapped day.
            var dayInd = (int)dayNumber - (int)selectedDate;
            AppSetting.selDatePicker = AppSetting.selDatePicker.AddDays(dayInd);

            // The size shrinks as the font scale grows: a scale of 1.0 gives 18 / 1.0 + 2 = 20,
            // and a scale of 1.5 gives 18 / 1.5 + 2 = 14.
            month_label.FontSize = 18 / AppSetting.Get.GetFontScale() + 2;
            year_label.FontSize = 18 / AppSetting.Get.GetFontScale() + 2;

            // Above a scale of 1.3 the year text is cleared and only the month is shown; in both
            // branches the month name uses the ru-RU culture and is title-cased.
            if (AppSetting.Get.GetFontScale() > 1.3)
            {
                month_label.Text = AppSetting.selDatePicker.ToString("MMMM", CultureInfo.GetCultureInfo("ru-RU")).ToTitleCase();
                year_label.Text = "";
            }
            else
            {
                month_label.Text = AppSetting.selDatePicker.ToString("MMMM", CultureInfo.GetCultureInfo("ru-RU")).ToTitleCase();
                year_label.Text = AppSetting.selDatePicker.ToString("yyyy", CultureInfo.GetCultureInfo("ru-RU"));
            }
        }
        /// <summary>
        /// Logs the page visit before loading; being async void, the caller cannot await the load,
        /// which continues after this method returns.
        /// </summary>
        public async void MyOnAppearing()
        {
            AppSetting.Get.SendLog("Страница-Дневник");
            
            await viewModel.LoadFromGetawey();
        }
        /// <summary>
        /// Runs the base handler and then the same Handle_Tapped call used on day changes and
        /// swipes.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Handle_Tapped(null, null);
        }

        private async void OnSwiped(object sender, SwipedEventArgs e)
        {
            Handle_Tapped(null, null);
            // The period list is fetched again on every swipe; if it is empty, neither direction
            // changes the date.
            var period = await AppSetting.Get.GetPeriod(false);
            switch (e.Direction)
            {
                // A right swipe steps back one day, but only while the current date is on or after
                // the start date of the first period; the check runs before the step is taken.
                case SwipeDirection.Right:
                    if (period.Count() > 0)
                    {
                        DateTime lastDay = period[0].StartDate.Date;
                        if (AppSetting.selDatePicker.Date >= lastDay)
                        {
                            await SetDate(AppSetting.selDatePicker.Date.AddDays(-1));
                        }
                    }
                    break;
                // A left swipe steps forward one day, but only while the current date is on or
                // before the end date of the last period.
                case SwipeDirection.Left:
                    if (period.Count() > 0)
                    {
                        DateTime lastDay = period[period.Count() - 1].EndDate.Date;
                        if (AppSetting.selDatePicker.Date <= lastDay)
                        {
                            await SetDate(AppSetting.selDatePicker.Date.AddDays(1));
                        }
                    }
                    break;
            }
            
        }
    }
}
