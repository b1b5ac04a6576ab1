/*
 * Builds a campaign walk-list page that shows the campaign's addresses either as a searchable list
 * or as pins on a map, switched by a two-button tab bar. LoadData fetches street records once per
 * page and caches them, then fetches the addresses on every call, joins each one to its street to
 * build display text, and numbers the rows from 1. OnAppearing calls LoadData on every appearance:
 * while isLoaded is false it builds the whole UI with LoadPage, and after that it only swaps the
 * list or map source. Nested value converters turn bound status, index and indicator strings into
 * colors, texts, tap commands, donut charts and pin icons. The static type and campaignId fields
 * are shared by every instance, so the chosen view and the campaign id carry over between pages.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Microcharts;
using Microcharts.Forms;
using MobileApp.Shared;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using SkiaSharp;
using Xamarin.Essentials;
using Xamarin.Forms;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms.GoogleMaps;
using System.Linq;
using System.Threading.Tasks;



namespace MobileApp.Views
{
    public class vwCampaign : TemplateContentPage
    {
        /// <summary>
        /// Created only by the list branch of LoadPage. OnAppearing reads it only once isLoaded is
        /// true, and only that branch sets isLoaded.
        /// </summary>
        SearchBar search;
        /// <summary>
        /// Street records from the first successful street request. Later LoadData calls reuse
        /// them, so streets are fetched at most once per page; after a failed request it stays null
        /// and the next call tries again.
        /// </summary>
        private List<streets> dataCacheStreet = null;
        /// <summary>
        /// Latest result of LoadData. It feeds the list, the map pins, the search filters and the
        /// household count in the footer.
        /// </summary>
        private List<addressesEdited> datas = null;
        ListView listView;
        /// <summary>
        /// Holds "LIST" or "MAP". Because it is static, the view picked on one page is the one the
        /// next vwCampaign opens with.
        /// </summary>
        private static string type = "LIST";
        /// <summary>
        /// Static because CommandConverter and the pin click handler have no page reference and
        /// read it from here. Constructing another page overwrites it for every instance.
        /// </summary>
        static int campaignId;
        /// <summary>
        /// The cacheAddress.addressList reference seen at the last appearance. OnAppearing compares
        /// it with the current list to decide whether the map pins must be rebuilt.
        /// </summary>
        private List<addressesEdited> dataCacheMap = null;
        Map map;
        /// <summary>
        /// Becomes true only at the end of the list branch of LoadPage, and is also passed to the
        /// address request. While it is false, every appearance calls LoadPage again, so a page
        /// first shown in map mode is rebuilt each time it appears.
        /// </summary>
        bool isLoaded = false;
        /// <summary>
        /// Set by LoadData when more than 2500 addresses arrive or when reading the response
        /// throws. LoadPage then adds the red warning banner. No code here sets it back to false.
        /// </summary>
        public bool isOverLoad = false;

        #region Convertors
        /// <summary>
        /// One-way converter for the Status field. "SIMY" becomes red, "Doorknocked" green, and any
        /// other value, null included, dark gray.
        /// </summary>
        public class StatusColorConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {

                if ((string)value == "SIMY")
                {
                    return COLORS.Red;
                }
                if ((string)value == "Doorknocked")
                {
                    return COLORS.Green;
                }
                return COLORS.DarkGray;
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }
        /// <summary>
        /// Turns the same Status keys into label text, with every other value, null included, shown
        /// as "Pending". Used for both the list label and the map pin label.
        /// </summary>
        public class StatusTxtConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                if ((string)value == "SIMY")
                {
                    return "Sorry I Missed You";
                }
                if ((string)value == "Doorknocked")
                {
                    return "Doorknocked";
                }
                return "Pending";
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }
        /// <summary>
        /// Bound to Index. It returns a command that pushes vwHousehold(campaignId, value) onto the
        /// first tab's navigation stack. This relies on the main page being a TabbedPage whose
        /// first child is a NavigationPage; otherwise a cast yields null and the command throws
        /// when run.
        /// </summary>
        public class CommandConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return new Command(() =>
                {
                    ((Application.Current.MainPage as TabbedPage).Children
                      .FirstOrDefault() as NavigationPage).Navigation.PushAsync(new vwHousehold(campaignId, (int)value));
                });
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }
        /// <summary>
        /// Returns a command that opens the bound string as a URI, for example an address's
        /// GoogleMaps link.
        /// </summary>
        public class CommandMapConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return new Command(() =>
                {
                    Device.OpenUri(new Uri((string)value));
                });
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Turns a comma-separated string of counts into a donut chart, with one slice per field
        /// colored by its position.
        /// </summary>
        public class IndicatorConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                string intents = (string)value;
                List<Microcharts.Entry> entries = new List<Microcharts.Entry>();
                // With no data, a single slice of 100 in the default color is drawn, so the row
                // still shows a ring.
                if (string.IsNullOrEmpty(intents))
                {
                    entries.Add(new Microcharts.Entry(100)
                    {
                        Color = SKColor.Parse(CHARTCOLOR.Default)
                    });
                    return new DonutChart
                    {
                        Entries = entries,
                        BackgroundColor = SKColor.Parse("00FFFFFF")
                    };
                }

                // Example: "3,,5" gives three slices: 3 in Default, 0 in NationParty (the empty
                // field becomes 0) and 5 in Labor. Fields past position 8 keep the Default color.
                string[] counts = intents.Split(',');
                int index = 0;
                foreach (var indicator in counts)
                {
                    var clr = CHARTCOLOR.Default;
                    switch (index)
                    {
                        case (0):
                            {
                                clr = CHARTCOLOR.Default;
                                break;
                            }
                        case (1):
                            {
                                clr = CHARTCOLOR.NationParty;
                                break;
                            }
                        case (2):
                            {
                                clr = CHARTCOLOR.Labor;
                                break;
                            }
                        case (3):
                            {
                                clr = CHARTCOLOR.IndependentOther;
                                break;
                            }
                        case (4):
                            {
                                clr = CHARTCOLOR.Swinger;
                                break;
                            }
                        case (5):
                            {
                                clr = CHARTCOLOR.Greens;
                                break;
                            }
                        case (6):
                            {
                                clr = CHARTCOLOR.OneNation;
                                break;
                            }
                        case (7):
                            {
                                clr = CHARTCOLOR.LNP;
                                break;
                            }
                        case (8):
                            {
                                clr = CHARTCOLOR.PalmerUnited;
                                break;
                            }
                    }
                    var countText = indicator;
                    // Empty fields between consecutive commas count as 0. Text that is not numeric
                    // makes Convert.ToInt32 throw a FormatException.
                    if (countText == "")
                        countText = "0";
                    var intInd = System.Convert.ToInt32(countText);

                    entries.Add(new Microcharts.Entry(intInd)
                    {
                        Color = SKColor.Parse(clr)
                    });
                    index++;
                }
                return new DonutChart
                {
                    Entries = entries,
                    BackgroundColor = SKColor.Parse("00FFFFFF")
                };
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }
        /// <summary>
        /// The value is the IndexStatus string "index,status" built by LoadData. For example,
        /// "12,SIMY" becomes a red 30x30 square labeled 12. "None" is gray and any other status is
        /// green, including an empty one: a null Status formats as "12," and so falls to the green
        /// default.
        /// </summary>
        public class MapIconConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                var strings = ((string)value).Split(',');

                var color = COLORS.Green;
                switch (strings[1])
                {
                    case ("None"):
                        {
                            color = COLORS.DarkGray;
                            break;
                        }
                    case ("SIMY"):
                        {
                            color = COLORS.Red;
                            break;
                        }
                }
                double marginLeft;
                double marginTop;
                double marginRight;
                double marginBottom;
                // The negative margins shift the label so its text sits inside the 30x30 frame.
                // iOS and the other platforms use different offsets.
                if (DeviceInfo.Platform.ToString() == "iOS")
                {
                    marginLeft = -12;
                    marginTop = -12;
                    marginRight = -13;
                    marginBottom = 0;
                }
                else
                {
                    marginLeft = -10;
                    marginTop = -15;
                    marginRight = -15;
                    marginBottom = -15;
                }
                // Count() counts the characters of the index text. Three or more digits (index 100
                // and up) shift the label another 5 units left to fit the wider number.
                if (strings[0].Count() > 2)
                {
                    marginLeft -= 5;
                }
                // The view is rendered into a bitmap, so the icon is a static image built once for
                // each pin.
                return BitmapDescriptorFactory.FromView(new ContentView
                {
                    WidthRequest = 30,
                    HeightRequest = 30,
                    Content = new Frame
                    {
                        CornerRadius = 0,
                        HasShadow = false,
                        BorderColor = Color.White,
                        BackgroundColor = color,
                        WidthRequest = 30,
                        HeightRequest = 30,
                        Content = new Label
                        {
                            Text = strings[0],
                            FontSize = 12,
                            TextColor = Color.White,
                            Margin = new Thickness(marginLeft, marginTop, marginRight, marginBottom),
                            FontAttributes = FontAttributes.Bold
                        }
                    }
                });
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }
        #endregion

        /// <summary>
        /// Only stores the id and creates the map; the UI is built later in LoadPage. The single
        /// Map instance is reused on every rebuild, so its region and pins survive when the user
        /// switches tabs.
        /// </summary>
        public vwCampaign(int campaignID)
        {
            Title = "Walk List";
            campaignId = campaignID;
            map = new Map
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                MyLocationEnabled = true
            };
            map.UiSettings.MyLocationButtonEnabled = true;
        }
        /// <summary>
        /// Declared async void, so its exceptions never reach a caller. The data is loaded before
        /// the first UI build, which needs datas for the list header and footer.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            datas = await LoadData();
            // First appearance: build the UI, then record the current address cache for the later
            // change check.
            if (isLoaded == false)
            {
                LoadPage();
                dataCacheMap = cacheAddress.addressList;
                return;
            }
            if (type == "MAP")
            {
                if (dataCacheMap != null)
                {
                    // Pins are reset only when an IndexStatus from the previous snapshot is
                    // missing from the current list and the list reference has changed. Example:
                    // if address 5 moved from "5,None" to "5,SIMY", "5,None" has no match and the
                    // map is given the fresh datas.
                    if (dataCacheMap.Where(a => !cacheAddress.addressList.Any(b => a.IndexStatus == b.IndexStatus)).Any() && cacheAddress.addressList != dataCacheMap)
                    {
                        map.Pins.Clear();
                        map.ItemsSource = datas;
                    }
                }
                dataCacheMap = cacheAddress.addressList;
                return;
            }
            // Reapplies the current search after a reload. Here any non-empty keyword filters,
            // unlike Search_TextChanged, which waits for 3 characters. The match is a
            // case-insensitive substring test on Address that skips rows with no address.
            string keyword = search.Text;
            if (!(string.IsNullOrEmpty(keyword)) && keyword.Length >= 1 )
            {
                listView.ItemsSource = datas.Where(a =>
                        a.Address != null && a.Address.ToLower().Contains(keyword.ToLower()));

                return;
            }
            listView.ItemsSource = datas;

        }
        /// <summary>
        /// Replaces the whole page Content on each call: on the first appearance and whenever a tab
        /// button switches the view. Declared async void, so callers do not wait for it to finish.
        /// </summary>
        private async void LoadPage()
        {
            // Two equal columns for the List and Map buttons. Row 0 holds the buttons and row 1 a
            // 4-unit underline, which is visible only under the active view.
            Grid gridNav = new Grid
            {
                ColumnSpacing = 10
            };
            gridNav.ColumnDefinitions.Add(new ColumnDefinition());
            gridNav.ColumnDefinitions.Add(new ColumnDefinition());

            gridNav.RowDefinitions.Add(new RowDefinition { Height = 30 }); //Buttons
            gridNav.RowDefinitions.Add(new RowDefinition { Height = 4 });


            gridNav.Children.Add(new Button
            {
                Text = "List",
                Style = (Style)Application.Current.Resources["btnLink"],
                TextColor = type == "LIST" ? COLORS.DarkBlue : COLORS.DarkBlue,
                Command = new Command(() =>
                {
                    // Tapping the tab that is already active does nothing. Tapping the other one
                    // flips the static type and rebuilds the page.
                    if (type == "MAP")
                    {
                        type = "LIST";
                        this.LoadPage();
                    }

                })
            }, 0, 0);
            gridNav.Children.Add(new BoxView
            {
                BackgroundColor = COLORS.DarkBlue,
                IsVisible = type == "LIST"
            }, 0, 1);
            gridNav.Children.Add(new Button
            {
                Text = "Map",
                Style = (Style)Application.Current.Resources["btnLink"],
                TextColor = type == "MAP" ? COLORS.DarkBlue : COLORS.DarkBlue,
                Command = new Command(() =>
                {
                    if (type == "LIST")
                    {
                        type = "MAP";
                        this.LoadPage();
                    }

                })
            }, 1, 0);

            gridNav.Children.Add(new BoxView
            {
                BackgroundColor = COLORS.DarkBlue,
                IsVisible = type == "MAP"
            }, 1, 1);

            // The banner is built on every call but added only when isOverLoad is set.
            var overLoadedData = new StackLayout
            {
                BackgroundColor = COLORS.Red,
                Padding = 10,
                HorizontalOptions = LayoutOptions.Fill,
                Children =
                {
                    new Label
                    {
                        Text="The amount of data is too large for your device to handle. Please contact your campaign coordinator.",
                        TextColor=Color.White,
                        HorizontalTextAlignment=TextAlignment.Center
                    }
                }
                
            };
            


            if (type == "MAP")
            {

                // Without location permission the page shows only the tab bar and a message, and
                // the map is never added.
                if (!await Shared.Utils.CheckPermissions(Permission.Location))
                {
                    var txtPerms = new Label
                    {
                        Text = "To use the Map, Location Services needs to be enabled and permission granted to this app",
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalOptions = LayoutOptions.CenterAndExpand
                    };
                    
                    this.Content=new StackLayout
                    {
                        Children={gridNav,txtPerms}
                    };

                    return;
                }
                // A busy popup covers the location lookup and pin setup. It is popped, without
                // await, once ItemsSource is set.
                await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Application.Current.MainPage.Navigation, new TemplatePopUpActivity());
                try
                {
                    // Asks for a medium-accuracy fix first, then falls back to the last known
                    // location. If both are null, reading Latitude throws and the catch shows the
                    // alert; the pins are still loaded after that.
                    var locator = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium));
                    if (locator == null)
                    {
                        locator = await Geolocation.GetLastKnownLocationAsync();
                    }
                    // Centers the map on the user with a one-mile radius.
                    map.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(locator.Latitude, locator.Longitude), Distance.FromMiles(1)), true);

                }
                catch (Exception)
                {
                    await DisplayAlert("Location Permission", "To use the Map, Location Services needs to be enabled and permission granted to this app", "OK");
                }
                // Each addressesEdited item becomes a pin. ZIndex is bound to Index, so the click
                // handler reads the tapped household's Index from the pin; the same value also
                // sets drawing order.
                map.ItemTemplate = new DataTemplate(() =>
                {
                    var pin = new Pin();
                    pin.SetBinding(Pin.AddressProperty, "Address");
                    pin.SetBinding(Pin.PositionProperty, "Position");

                    pin.SetBinding(Pin.LabelProperty, new Binding(
                        "Status",
                        converter: new StatusTxtConverter()));
                    pin.SetBinding(Pin.IconProperty, new Binding(
                        "IndexStatus",
                        converter: new MapIconConverter()));
                    pin.SetBinding(Pin.ZIndexProperty, "Index");
                    pin.Clicked += (sender, e) =>
                    {
                        var tappedPin = sender as Pin;
                        ((Application.Current.MainPage as TabbedPage).Children
                      .FirstOrDefault() as NavigationPage).Navigation.PushAsync(new vwHousehold(campaignId, tappedPin.ZIndex));
                    };
                    return pin;
                    
                });
                // Assigning ItemsSource makes the map create pins through the template above.
                map.ItemsSource = datas;
                Rg.Plugins.Popup.Extensions.NavigationExtension.PopAllPopupAsync(Application.Current.MainPage.Navigation);

                var stack = new StackLayout
                {
                    Children = { gridNav }
                };

                if (isOverLoad)
                    stack.Children.Add(overLoadedData);

                stack.Children.Add(map);
                Content = stack;
            }
            else //LIST 
            {
                // Used as the list header only when there are no addresses.
                var txtNoData = new Label
                {
                    Text = "No areas have been assigned",
                    HorizontalTextAlignment = TextAlignment.Center,
                    Margin = new Thickness(0, 20)

                };
                // Row layout: 25-unit index column, 35-unit chart column, a star column for the
                // status, address and people text, and an auto-width column for the chevron
                // button.
                DataTemplate dataTemplate = new DataTemplate(() =>
                {



                    Grid grid = new Grid
                    {
                        ColumnSpacing = 10,
                    };

                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 25 });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 35 });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                    var lblIndex = new Label
                    {
                        TextColor = COLORS.DarkGray,
                        FontSize = 12,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalTextAlignment = TextAlignment.Center,

                    };
                    lblIndex.SetBinding(Label.TextProperty, "Index");
                    grid.Children.Add(lblIndex, 0, 0);


                    ChartView chart = new ChartView
                    {
                        HeightRequest = 30,
                        BackgroundColor = Color.Transparent,

                    };
                    chart.SetBinding(ChartView.ChartProperty, new Binding(
                        "Indicator",
                        converter: new IndicatorConverter()));
                    var lblStatus = new TxtHeading
                    {
                        Text = "Pending",
                        TextColor = COLORS.DarkGray,
                        FontSize = 16
                    };
                    lblStatus.SetBinding(Label.TextProperty, new Binding(
                           "Status",
                           converter: new StatusTxtConverter()));
                    lblStatus.SetBinding(Label.TextColorProperty, new Binding(
                           "Status",
                           converter: new StatusColorConverter()));
                    var txtAddress = new Label
                    {
                        TextColor = COLORS.DarkGray,
                        FontSize = 12,

                    };
                    txtAddress.SetBinding(Label.TextProperty, "Address");
                    var spanPerson = new Span
                    {
                        TextColor = COLORS.DarkGray,
                        FontSize = 12
                    };
                    spanPerson.SetBinding(Span.TextProperty, "ConstituentCount");
                    var txtPeople = new Label
                    {
                        TextColor = COLORS.DarkGray,
                        FontSize = 12,
                        FormattedText = new FormattedString
                        {
                            Spans =
                        {
                            new Span { Text = "\uF0C0 ", TextColor=COLORS.DarkGray, FontFamily=FONTS.FontAwesome },
                            spanPerson
                        }
                        }
                    };
                    grid.Children.Add(chart, 1, 0);
                    grid.Children.Add(new StackLayout
                    {
                        Spacing = 2,
                        Children =
                    {
                        lblStatus,txtAddress,
                        txtPeople
                    }
                    }, 2, 0);

                    // Both the row tap and the chevron button bind Index through CommandConverter,
                    // so either one opens the same household page.
                    TapGestureRecognizer gs = new TapGestureRecognizer();
                    gs.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(
                        "Index",
                        converter: new CommandConverter()));

                    grid.GestureRecognizers.Add(gs);



                    var btn = new FABtn
                    {
                        Text = "\uF054"
                    };
                    btn.SetBinding(
                       Button.CommandProperty,
                        new Binding("Index",
                        converter: new CommandConverter()));

                    grid.Children.Add(btn, 3, 0);
                    return new ViewCell
                    {
                        View = new StackLayout
                        {
                            Padding = new Thickness(0, 10),
                            Children = {
                            grid
                        }
                        }
                    };
                });
                search = new SearchBar
                {
                    BackgroundColor = Color.Transparent,
                    Margin = 0,
                    Placeholder = "Find Address"
                };

                search.TextChanged += Search_TextChanged;

                // The header and footer are computed once from datas. Pull-to-refresh computes
                // them again, and LoadData always returns a non-null list, so Any() is safe to
                // call.
                listView = new ListView
                {
                    HasUnevenRows = true,
                    ItemsSource = datas,
                    SeparatorVisibility = SeparatorVisibility.None,
                    ItemTemplate = dataTemplate,
                    SelectionMode = ListViewSelectionMode.None,
                    Header=datas.Any() ? null : txtNoData,
                    Footer = datas.Any() ? new Label
                    {
                        Text = (datas.Count()).ToString() + " Households",
                        HorizontalTextAlignment = TextAlignment.Center,
                        TextColor = COLORS.DarkGray,
                        FontSize = 14,
                        Margin = new Thickness(0, 40)

                    }:null,
                    IsPullToRefreshEnabled = true

                };
                // Clears the shared cacheAddress.addressList, reloads, and replaces datas, the
                // list source, the header and the footer. The reloaded list is shown unfiltered
                // whatever the search bar holds. Setting IsRefreshing to false hides the pull
                // spinner.
                listView.RefreshCommand = new Command(async () =>
                {
                    cacheAddress.addressList = new List<addressesEdited>();
                    var dataRefresh = await LoadData();
                    datas = dataRefresh;
                    listView.ItemsSource = dataRefresh;
                    listView.IsRefreshing = false;
                    listView.Header=dataRefresh.Any() ? null : txtNoData;
                    listView.Footer=dataRefresh.Any() ? new Label
                                 {
                                     Text = (dataRefresh.Count()).ToString() + " Households",
                                     HorizontalTextAlignment=TextAlignment.Center,
                                     TextColor = COLORS.DarkGray,
                                     FontSize = 14,
                                     Margin=new Thickness(0,40)
                                     
                                 }:null;

                });
                var stack = new StackLayout
                {
                    Children = { gridNav }
                };
                if (isOverLoad)
                    stack.Children.Add(overLoadedData);
                stack.Children.Add(search);
                stack.Children.Add(listView);
                Content = stack;
                // Later appearances now only refresh the data source instead of rebuilding the
                // page.
                isLoaded = true;
            }

        }

        /// <summary>
        /// Keywords of 3 or more characters filter case-insensitively on Address; shorter text
        /// restores the full list. Only the first 1000 entries of datas are searched, so matches
        /// beyond them are not listed.
        /// </summary>
        private void Search_TextChanged(object sender, TextChangedEventArgs e)
        {
            string keyword = search.Text;
            if (keyword.Length >= 3 )
            {
                listView.ItemsSource = datas.Take(1000).Where(a =>
                        a.Address != null && a.Address.ToLower().Contains(keyword.ToLower()));
                
                return;
            }
            listView.ItemsSource = datas;

        }

        /// <summary>
        /// Never returns null: an HTTP failure yields an empty list, and an exception while reading
        /// yields an empty list and sets isOverLoad.
        /// </summary>
        private async Task<List<addressesEdited>> LoadData()
        {



            if (dataCacheStreet == null)
            {
                // A failed street request returns an empty list at once and leaves dataCacheStreet
                // null, so the next call tries again.
                var resp = await HttpRequest.POST(string.Format("/api/Doorknock/GetStreetsForCampaign?campaignID={0}", campaignId), null, false, false, false);

                if (!resp.IsSuccessStatusCode)
                {
                    return new List<addressesEdited>();
                }
                else
                {
                    var data1 = await resp.Content.ReadAsStringAsync();

                    var deserialized = JsonConvert.DeserializeObject<List<streets>>(data1);
                    dataCacheStreet = deserialized;
                }
            }
            // The address list is requested on every call, so a refresh or reappearance picks up
            // status changes from the server.
            var r = await HttpRequest.POST(string.Format("/api/Doorknock/GetAddressesForCampaign?campaignID={0}", campaignId), null, false, isLoaded, false);



            if (r.IsSuccessStatusCode == false)
            {
                return new List<addressesEdited>();
            }
                var res = new List<addressesEdited>();
			try
			{
            var data = await r.Content.ReadAsStringAsync();

            var deserialized = JsonConvert.DeserializeObject<List<addresses>>(data);

			// Keeps only the 2500 lowest AddressIDs and raises the overload banner. For example,
			// 3000 addresses leave 2500 shown and 500 never loaded.
			if (deserialized.Count>2500){
				isOverLoad=true;
				deserialized = deserialized.OrderBy(a=>a.AddressID).Skip(0).Take(2500).ToList();
			}


            // Joins each address to its cached street. Address is the flat number, street number,
            // name, type, habitation, locality and postcode, joined by spaces; Trim removes spaces
            // only at the ends, so empty inner parts leave double spaces. With no matching street,
            // Address and StreetName are null, and search skips such rows.
            res = deserialized.Select(a => new addressesEdited
            {
                Status = a.Status,
                AddressID = a.AddressID,
                Address = dataCacheStreet.Where(b => b.StreetID == a.StreetID).Select(b => string.Format("{0} {1} {2} {3} {4} {5} {6}",
                            a.FlatNumber,
                         a.StreetNumber,
                         b.StreetName,
                         b.StreetType,
                         b.Habitation,
                         b.Locality,
                        b.Postcode
                    ).Trim()).FirstOrDefault(),
                StreetNumber = a.StreetNumber,
                StreetName = dataCacheStreet.Where(b => b.StreetID == a.StreetID).Select(b => b.StreetName).FirstOrDefault(),
                FlatNumber = a.FlatNumber,
                GoogleMaps = string.Format("http://maps.google.com/?q={0},{1}", a.Lat, a.Long),
                ConstituentCount = a.ConstituentCount,
                Indicator = a.Indicator,
				Lat = a.Lat,
                Long = a.Long,
                Position =new Position((double)a.Lat,(double)a.Long)
            }).ToList();
            // Index runs from 1 in result order (AddressID order after a cut to 2500). IndexStatus
            // "i,Status" feeds the pin icon and the change check in OnAppearing.
            int i = 1;
            foreach (var row in res)
            {
                row.Index = i;
                row.IndexStatus = string.Format("{0},{1}",
                        i,
                        row.Status);
                i++;
            }
			// The shared cache is replaced only after a complete success; OnAppearing compares its
			// own snapshot against it.
			cacheAddress.addressList=res;
			}catch(System.Exception){
				isOverLoad=true;
				}

            return res;

          
        }
    }
}
