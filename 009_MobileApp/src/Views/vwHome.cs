/*
 * Shows the current user's campaigns as a list of tappable cards built entirely in code. Each time
 * the page appears, LoadPage sends the user to a passcode screen if none is set; otherwise it asks
 * LoadData for campaigns and builds a ListView around them. LoadData serves its instance cache
 * when that is non-empty. Otherwise it runs a version check, fetches campaigns from the server,
 * filters and sorts them, and stores the result in both the instance cache and the static
 * cacheCampaign list. The cell template binds each card to a campaign through nested value
 * converters, which compare StartDate with UtcNow to choose colour, arrow visibility, tap count
 * and countdown text. Pull-to-refresh clears the instance cache and reloads.
 */
using MobileApp;
using MobileApp.Models;
using MobileApp.Models.Base;
using MobileApp.Partials;
using MobileApp.Services;
using Newtonsoft.Json;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using WebAddress;

namespace MobileApp.Views
{
    /// <summary>
    /// Process-wide copy of the last filtered list LoadData fetched from the server; it starts as
    /// an empty list and LoadData replaces it on every fetch.
    /// </summary>
    public static class cacheCampaign
    {
        public static List<campaign> campaign = new List<campaign>();
    }

    public class vwHome : TemplateContentPage
    {
        /// <summary>
        /// Per-page cache. While it is null or empty, LoadData goes to the server; once filled, a
        /// page reappearance reuses it without a network call.
        /// </summary>
        List<campaign> dataCache = null;

        public vwHome()
        {

        }

        /// <summary>
        /// LoadPage is async void, so this returns before any data arrives, and the page content is
        /// rebuilt on every appearance.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            LoadPage();
        }

        private async void LoadPage()
        {
            // With no passcode set, only the passcode screen is pushed, and nothing is built or
            // loaded on this call.
            if (deviceParam.isPasscode == false)
            {
                await Navigation.PushModalAsync(new vwPasscode());
                return;
            }

            ListView lv = new ListView();

            var dataArray = await LoadData();

            // A single label shared by the first build and every refresh, used as the list header
            // only when there are no campaigns.
            Label txtNoData = new Label() { Text = "No campaigns have been assigned", HorizontalTextAlignment = TextAlignment.Center, Margin = new Thickness(0, 20) };

            this.Title = "Available Canvasses";

            // The factory runs once per cell; every binding inside it resolves against one
            // campaign item from ItemsSource.
            DataTemplate lvCampaign = new DataTemplate(() =>
            {
                Grid grd = new Grid()
                {
                    Margin = new Thickness(0, 0, 0, 8),
                    BackgroundColor = COLORS.LightGray,
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                };

                // If any step below throws, the exception is swallowed and the partly built grid
                // is still returned as the cell.
                try
                {
                    // Only row 0 is defined, with a fixed height of 50 for the name bar; the
                    // details stack is placed in row 1.
                    grd.RowDefinitions.Add(new RowDefinition() { Height = 50 });
                    grd.ColumnDefinitions.Add(new ColumnDefinition());
                    grd.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });

                    TxtHeading txtName = new TxtHeading() { TextColor = Color.White };
                    txtName.SetBinding(Label.FormattedTextProperty, new Binding("Name", converter: new NameConverter()));
                    StackLayout stkName = new StackLayout() { Padding = new Thickness(15, 5), Children = { txtName } };
                    // The name bar turns blue once StartDate is at or before UtcNow, and stays
                    // gray before that.
                    stkName.SetBinding(VisualElement.BackgroundColorProperty, new Binding("StartDate", converter: new StatusColorConverter()));
                    grd.Children.Add(stkName, 0, 0);

                    StackLayout stkArrow = new StackLayout() { BackgroundColor = COLORS.Turquoise, Padding = new Thickness(20, 5), Children = { new FALabel() { TextColor = Color.White, Text = "\uF054", HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand } } };
                    // The arrow column is shown only for campaigns that have started.
                    stkArrow.SetBinding(VisualElement.IsVisibleProperty, new Binding("StartDate", converter: new IsActiveConverter()));
                    grd.Children.Add(stkArrow, 1, 0);

                    TapGestureRecognizer tap = new TapGestureRecognizer();
                    // Binding CampaignID through CommandConverter gives each card its own command,
                    // which opens vwCampaign for that ID.
                    tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("CampaignID", converter: new CommandConverter(), converterParameter: "StartDate"));
                    // A started campaign needs 1 tap and an unstarted one needs 99999, so in
                    // practice only started campaigns open.
                    tap.SetBinding(TapGestureRecognizer.NumberOfTapsRequiredProperty, new Binding("StartDate", converter: new Command2Converter(), converterParameter: "StartDate"));
                    grd.GestureRecognizers.Add(tap);

                    // The six spans join into one label, e.g. "Available Now, expires in 2 days, 5
                    // hours, 30 minutes" followed by a new line with "Division: X, Y".
                    Span spnPrefix = new Span() { };
                    spnPrefix.SetBinding(Span.TextProperty, new Binding("DateComplete", converter: new PrefixConverter()));
                    Span spnDays = new Span() { FontAttributes = FontAttributes.Bold, FontSize = 12 };
                    spnDays.SetBinding(Span.TextProperty, new Binding("DateComplete", converter: new CountdownDaysConverter()));
                    Span spnHours = new Span() { FontAttributes = FontAttributes.Bold, FontSize = 12 };
                    spnHours.SetBinding(Span.TextProperty, new Binding("DateComplete", converter: new CountdownHoursConverter()));
                    Span spnMinutes = new Span() { FontAttributes = FontAttributes.Bold, FontSize = 12 };
                    spnMinutes.SetBinding(Span.TextProperty, new Binding("DateComplete", converter: new CountdownMinutesConverter()));
                    Span spnDivision = new Span() { FontSize = 12 };
                    spnDivision.SetBinding(Span.TextProperty, new Binding("DivisionName", converter: new DivisionNameConverter()));
                    Span spnState = new Span() { FontSize = 12 };
                    spnState.SetBinding(Span.TextProperty, new Binding("State", converter: new StateConverter()));

                    StackLayout stkDetails = new StackLayout() { Padding = 15, Children = {
                    new Label() {  VerticalOptions = LayoutOptions.CenterAndExpand, FontSize = 12, FormattedText = new FormattedString() {
                        Spans = {
                            spnPrefix,
                            spnDays,
                            spnHours,
                            spnMinutes,
                            spnDivision,
                            spnState
                        }
                    } } } };
                    // The details go in row 1 and span both columns, so they run under the name
                    // bar and the arrow.
                    grd.Children.Add(stkDetails, 0, 1);
                    Grid.SetColumnSpan(stkDetails, 2);
                }
                catch (Exception)
                {

                }

                return new ViewCell { View = grd };
            });
            lv.HasUnevenRows = true;
            lv.SeparatorVisibility = SeparatorVisibility.None;
            lv.SelectionMode = ListViewSelectionMode.None;
            lv.ItemTemplate = lvCampaign;
            lv.ItemsSource = dataArray;
            // The header and footer are mutually exclusive: an empty list shows only the no-data
            // text, and 3 items show only the footer "3 Canvasses".
            lv.Header = dataArray.Any() ? null : txtNoData;
            lv.Footer = dataArray.Any() ? new Label() { Text = dataArray.Count().ToString() + " Canvasses", HorizontalTextAlignment = TextAlignment.Center, TextColor = COLORS.DarkGray, FontSize = 14, Margin = new Thickness(0, 20) } : null;
            lv.IsPullToRefreshEnabled = true;
            // Clearing dataCache first makes LoadData skip the cache and repeat the version check
            // and server fetch. Setting IsRefreshing to false stops the pull-to-refresh spinner.
            lv.RefreshCommand = new Command(async () =>
            {
                dataCache = null;
                var x = await LoadData();
                lv.ItemsSource = x;
                lv.IsRefreshing = false;
                lv.Header = x.Any() ? null : txtNoData;
                lv.Footer = x.Any() ? new Label() { Text = x.Count().ToString() + " Canvasses", HorizontalTextAlignment = TextAlignment.Center, TextColor = COLORS.DarkGray, FontSize = 14, Margin = new Thickness(0, 20) } : null;
            });
            this.Content = lv;
        }

        /// <summary>
        /// Returns the cached list, or an empty list when the request fails or the body
        /// deserialises to null. Those empty results leave both caches untouched.
        /// </summary>
        private async Task<List<campaign>> LoadData()
        {
            // An empty cached list counts as a miss, so a user with no campaigns triggers a server
            // fetch on every call.
            if (dataCache != null && dataCache.Any())
            {
                return dataCache;
            }

            // The version check runs before every server fetch. It may push a modal message, but
            // loading continues regardless.
            await CheckVersion();

            var result = await HttpRequest.POST("/api/Doorknock/GetCampaignsForCurrentUser");
            if (result.IsSuccessStatusCode == false)
            {
                return new List<campaign>();
            }

            var content = await result.Content.ReadAsStringAsync();
            var dataArray = JsonConvert.DeserializeObject<List<campaign>>(content);
            if (dataArray == null)
            {
                return new List<campaign>();
            }

            // Sorts by StartDate ascending, then keeps campaigns whose EndDate is later than
            // UtcNow, that are Active, whose Name does not contain "[LB]", and whose CampaignType
            // is not 1.
            var items = dataArray.OrderBy(a => a.StartDate).Where(a => a.EndDate > DateTime.UtcNow && a.Active == true && !a.Name.Contains("[LB]") && a.CampaignType != 1).ToList();
            items.ForEach(a =>
            {
                // The countdown converters bind to the single DateComplete path, so this copies
                // both dates into one dateVal they can read.
                a.DateComplete = new dateVal() { StartDate = a.StartDate, EndDate = a.EndDate };
            });

            // Both caches now refer to the same list instance.
            dataCache = items;
            cacheCampaign.campaign = items;

            return items;
        }

        /// <summary>
        /// Posts the app's version to the server. A response with a non-zero Code opens a vwMessage
        /// modal over the app's main page. A failed request, JSON that does not parse, or a zero
        /// Code does nothing.
        /// </summary>
        private static async Task CheckVersion()
        {
            var result = await HttpRequest.POST("/api/Doorknock/GetAppVersion?appVersion=" + deviceParam.AppVer);
            if (result.IsSuccessStatusCode == false)
            {
                return;
            }

            var content = await result.Content.ReadAsStringAsync();
            initVal init = null;
            try
            {
                init = JsonConvert.DeserializeObject<initVal>(content);
            }
            catch (JsonException)
            {
            }

            if (init != null && init.Code != 0)
            {
                await Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(new vwMessage(init.Code, init.Message));
            }
        }

        /// <summary>
        /// Binds to StartDate: Blue once the campaign has started relative to UtcNow, Gray before.
        /// </summary>
        public class StatusColorConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                if (System.Convert.ToDateTime(value) <= DateTime.UtcNow)
                {
                    return COLORS.Blue;
                }
                else
                {
                    return COLORS.Gray;
                }
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// A name that begins with "[" loses its first five characters, so "[AB] North" becomes
        /// "North"; any other name is returned unchanged.
        /// </summary>
        public class NameConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                if (value.ToString().Substring(0, 1) == "[")
                {
                    return value.ToString().Substring(5);
                }
                else
                {
                    return value.ToString();
                }
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Returns true once StartDate is at or before UtcNow; the arrow's visibility is bound to
        /// this.
        /// </summary>
        public class IsActiveConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return System.Convert.ToDateTime(value) <= DateTime.UtcNow;
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Receives the whole dateVal and picks the wording by whether StartDate has passed.
        /// </summary>
        public class PrefixConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                if (System.Convert.ToDateTime(((dateVal)value).StartDate) <= DateTime.UtcNow)
                {
                    return "Available Now, expires in ";
                }
                else
                {
                    return "Available in ";
                }
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// The target date is EndDate once started, otherwise StartDate. UtcNow minus a future
        /// target is negative, hence the times -1. For a target 2 d 5 h 30 m ahead, the span is
        /// -2.05:30, giving "2 days, ". The value is fixed when the binding applies and is not
        /// updated as time passes.
        /// </summary>
        public class CountdownDaysConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                var dateVal = (dateVal)value;
                var endDiff = DateTime.UtcNow - System.Convert.ToDateTime(System.Convert.ToDateTime(dateVal.StartDate) <= DateTime.UtcNow ? dateVal.EndDate : dateVal.StartDate);
                return $"{endDiff.Days * -1} days, ";
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Uses the same target choice as the days converter, but takes the hours component (0 to
        /// 23). For the example above, -5 hours becomes "5 hours, ".
        /// </summary>
        public class CountdownHoursConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                var dateVal = (dateVal)value;
                var endDiff = DateTime.UtcNow - System.Convert.ToDateTime(System.Convert.ToDateTime(dateVal.StartDate) <= DateTime.UtcNow ? dateVal.EndDate : dateVal.StartDate);
                return $"{endDiff.Hours * -1} hours, ";
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Takes the minutes component of the same span; it ends the countdown without a trailing
        /// comma, e.g. "30 minutes".
        /// </summary>
        public class CountdownMinutesConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                var dateVal = (dateVal)value;
                var endDiff = DateTime.UtcNow - System.Convert.ToDateTime(System.Convert.ToDateTime(dateVal.StartDate) <= DateTime.UtcNow ? dateVal.EndDate : dateVal.StartDate);
                return $"{endDiff.Minutes * -1} minutes";
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// The leading newline moves division and state onto a second line inside the single
        /// details label.
        /// </summary>
        public class DivisionNameConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return $"\nDivision: " + (string)value;
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Appends ", " and the state name after the division name.
        /// </summary>
        public class StateConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return $", " + (string)value;
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// The value must be the int CampaignID. The command pushes vwCampaign onto the navigation
        /// stack of the first child of the app's TabbedPage main page, not through this page's own
        /// Navigation.
        /// </summary>
        public class CommandConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return new Command(() => {
                    ((Xamarin.Forms.Application.Current.MainPage as TabbedPage).Children.FirstOrDefault() as NavigationPage).Navigation.PushAsync(new vwCampaign((int)value));
                });
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Produces the tap count for the card: 1 once StartDate has passed, otherwise 99999.
        /// </summary>
        public class Command2Converter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return System.Convert.ToDateTime(value) <= DateTime.UtcNow ? 1 : 99999;
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotImplementedException();
            }
        }
    }
}
