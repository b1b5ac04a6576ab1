/*
 * Builds the side menu page: a header grid (optional share icon, a text label or banner logo, and
 * an account button when logged in) sits above a list of menu entries with a version footer.
 * Tapping an entry pops the navigation stack to its root and broadcasts "MenuEntrySelected"
 * through MessagingCenter, unless the current carousel page reports itself busy. The banner logo
 * is loaded asynchronously on the first appearance only. Its image is widened once the page has
 * been laid out at 200 or more. While the page is visible it listens for "ShowNewsPage" and opens
 * a News page the same way.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;
using MobileApp.Logic;
using MobileApp.Ui.Container;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using MobileApp.Common;
using MobileApp.Common.Enums;
using MobileApp.Common.ApiContainer;
using MobileApp.Ui.Navigation;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Platform;
using MobileApp.Ui.Controls;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Resources;
using MobileApp.Specific.Ui;
using MobileApp.Helpers;

namespace MobileApp.Ui.Pages {
    public class MenuPage : ContentPageExtended {
        private ListView menuList;
        private Grid headerStack;
        private View headerLogo;
        /// <summary>
        /// Static, so it is shared by every MenuPage instance; it holds the cell that was last
        /// marked selected so the next tap can unselect it.
        /// </summary>
        public static MenuEntryCell LastSelectedCell { get; set; }

        /// <summary>
        /// Static default; each constructor run overwrites it with a platform-dependent size (40 or
        /// 32) before the header row and share icon use it.
        /// </summary>
        private static int ShareIconSize = 32;

        private bool firstAppearing = true;
        /// <summary>
        /// Negative means not yet measured; RetrieveMenuWidth keeps polling only while this stays
        /// below zero.
        /// </summary>
        private double menuWidth = -1;
        public MenuPage() : base(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault) {
            DesignStyle designStyle = LogicState.CurrentDataContent.DesignStyleSafe();

            BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyle.MenuCommon.BackgroundColor);
            IconImageSource = UiHelper.DeviceOnPlatform<string>("menu_icon.png");
            ShareIconSize = UiHelper.DeviceOnPlatform(40, 32, 32);

            IDeviceHook deviceHook = DependencyService.Get<IDeviceHook>();
            menuList = new ListView(ListViewCachingStrategy.RetainElement) {
                BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyle.MenuCommon.BackgroundColor),
                RowHeight = designStyle.MenuList.RowHeightPlatform,
                ItemsSource = NavigationState.MenuSelection.MenuItems,
                SeparatorVisibility = SeparatorVisibility.Default,
                SeparatorColor = DesignStyleHelper.ConvertFromHex(designStyle.MenuList.SeparatorColor),
                ItemTemplate = new DataTemplate(() => {
                    // With RetainElement caching, the template runs once per row, so each cell
                    // keeps its own handlers for its lifetime.
                    MenuEntryCell cell = new MenuEntryCell();
                    // Moves the selected look from the previous cell to this one and records it;
                    // the previous cell is skipped when none was recorded yet.
                    cell.Tapped += (sender, args) => {
                        LastSelectedCell?.SetUnselected();
                        cell.SetSelected();
                        LastSelectedCell = cell;
                    };
                    // The first cell to appear becomes LastSelectedCell without being marked
                    // selected, so the first tap calls SetUnselected on it.
                    cell.Appearing += (sender, args) => {
                        if (LastSelectedCell == null) {
                            LastSelectedCell = cell;
                        }
                    };
                    return cell;
                }),
                Footer = new LabelViewDefault(designStyle.PageDefault) {
                    Margin = 5,
                    Label = {
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalTextAlignment = TextAlignment.Center,
                        TextColor = DesignStyleHelper.ConvertFromHex(designStyle.MenuCommon.ItemSubtitleTextColor),
                        FontSize = DesignStyleHelper.TextSizePlatform("Micro", typeof(Label)),
                        Text = "v" + deviceHook.InstalledApplicationVersion() +
                            " - Build " + deviceHook.InstalledApplicationBuild()
                    }
                }
            };

            // Three rows: row 0 holds the share icon, row 1 the label or logo, and row 2 the
            // account button. Rows 0 and 2 collapse to height 0 when there is no share link or no
            // login. The top padding comes from the status bar height for the first platform
            // argument only.
            headerStack = new Grid {
                Padding = new Thickness(0, UiHelper.DeviceOnPlatform(deviceHook.StatusBarHeight(), 0, 0), 0, 0),
                ColumnDefinitions = { new ColumnDefinition {Width=new GridLength(1, GridUnitType.Star) }},
                RowSpacing = 0,
                ColumnSpacing = 0,
                RowDefinitions = {
                    new RowDefinition {
                        Height = !string.IsNullOrEmpty(LogicState.CurrentDataContent.ShareLink) ?
                            new GridLength(ShareIconSize) : 0
                    },
                    new RowDefinition {
                        Height = new GridLength(1, GridUnitType.Auto)
                    },
                    new RowDefinition {
                        Height = Settings.IsLoggedIn ? SpecificUiConstants.ButtonHeight : 0
                    },
                }
            };

            if (!string.IsNullOrEmpty(LogicState.CurrentDataContent.ShareLink)) {
                // Colours the icon from the banner background, falling back to the menu background
                // when no banner is defined.
                Color shareIconColor = 
                    DesignStyleHelper.ConvertFromHex(designStyle.MenuBanner?.BackgroundColor ?? designStyle.MenuCommon.BackgroundColor);
                var shareImage = new ImageDefault(designStyle.PageDefault) {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start,
                    WidthRequest = ShareIconSize,
                    HeightRequest = ShareIconSize,
                    Margin = new Thickness(0, designStyle.MenuGrid.ItemPadding?.Top??0, 
                        designStyle.MenuGrid.ItemPadding?.Right??0, 0),
                    Source = PlatformHelper.Picture("share", "share", "share_wp", shareIconColor)
                };
                var shareGesture = new TapGestureRecognizer();
                // Opens the platform share sheet with the configured text and link, then logs an
                // analytics event carrying the link.
                shareGesture.Tapped += (s, e) => {
                    ShareHandler.ShareThis("ObvaDex", LogicState.CurrentDataContent.ShareText,
                        LogicState.CurrentDataContent.ShareLink);
                    UiHelper.TrackAnalyticsEvent(AnalyticsEvent.Category.UserAction,
                        AnalyticsEvent.EventName.UserAction.ShareApplication, "Url: " + LogicState.CurrentDataContent.ShareLink);
                };
                shareImage.GestureRecognizers.Add(shareGesture);
                headerStack.Children.Add(shareImage, 0, 0);
            }

            // With a visible banner, row 1 stays empty here because OnAppearing later inserts the
            // asynchronously loaded logo; otherwise the static menu label fills it at once.
            if ((designStyle.MenuBanner != null) && (designStyle.MenuBanner.IsVisible)) {
                headerStack.BackgroundColor =
                    DesignStyleHelper.ConvertFromHex(designStyle.MenuBanner.BackgroundColor);
            } else {
                headerStack.Children.Add(UiHelper.LabelForMenu, 0, 1);
            }

            if (Settings.IsLoggedIn) {
                ButtonViewDefault accountButton = new ButtonViewDefault(designStyle.PageDefault) {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Fill,
                    Margin = new Thickness(0, 6)
                };
                accountButton.Button.HorizontalOptions = LayoutOptions.FillAndExpand;
                accountButton.Button.Text = GlobalResources.Account;
                // The command ignores its arguments and passes this page and null, which
                // MyAccountButtonClicked does not use.
                accountButton.Button.Command = new Command(() => MyAccountButtonClicked(this, null));
                headerStack.Children.Add(accountButton, 0, 2);
            }

            // Header above the list; the list's footer carries the version and build text.
            Content = new StackLayoutDefault {
                Children = {
                    headerStack,
                    menuList
                }
            };

            menuList.ItemSelected += ItemSelected;
            menuList.ItemTapped += ItemTapped;
        }

        /// <summary>
        /// On Android the navigation bar is re-enabled first. The registration page is then pushed
        /// without awaiting. Finally "ShowMenu" is sent with Parameter false.
        /// </summary>
        private void MyAccountButtonClicked(MenuPage menuPage, object p) {
            if (Device.RuntimePlatform == Device.Android) {
                NavigationPage.SetHasNavigationBar(this, true);
            }
            ContentPageExtended registrationPage = new RegistrationPage(PageAnimationType.Default);
            NavigationState.NavigationPage.Navigation.PushAsync(registrationPage);

            MessagingCenter.Send(new InternalEvent {
                Parameter = false
            }, "ShowMenu");
        }

        /// <summary>
        /// Walks the filtered pages with a running index, and the last News page wins. For example,
        /// pages [Home, News, Info, News] yield MenuEntry(Page, 3). With no News page, nothing
        /// happens.
        /// </summary>
        public static void OpenNewsPage() {
            MenuEntry tappedItem = null;
            int i = 0;
            foreach (var content in LogicState.CurrentDataContent.FilteredPages.ToList()) {
                if (content.PageType == PageType.News) {
                    tappedItem = new MenuEntry(MenuEntryKind.Page, i);
                }
                i++;
            }
            if (tappedItem != null) {
                // Same guard as MenuItemSelected: navigation proceeds when the current carousel
                // page is not a ContentPageExtended, or when it is not busy.
                if (!(NavigationState.CurrentCarouselPage is ContentPageExtended extended) || !extended.IsPageBusy()) {
                    NavigationState.NavigationPage.PopToRootAsync();
                    MessagingCenter.Send(new InternalEvent {
                        Parameter = tappedItem
                    }, "MenuEntrySelected");
                }
            }
        }

        private void ItemSelected(object sender, SelectedItemChangedEventArgs args) {
        }

        private void ItemTapped(object sender, EventArgs args) {
            // Assumes the event args are ItemTappedEventArgs and the item is a MenuEntry; a
            // non-MenuEntry item reaches MenuItemSelected as null.
            MenuEntry tappedItem = (args as ItemTappedEventArgs).Item as MenuEntry;
            MenuItemSelected(tappedItem);
        }

        private void MenuItemSelected(MenuEntry tappedItem) {
            if (!(NavigationState.CurrentCarouselPage is ContentPageExtended extended) || !extended.IsPageBusy()) {
                // PopToRootAsync is not awaited, so the message goes out while the pop may still
                // be running. A busy page swallows the tap entirely.
                NavigationState.NavigationPage.PopToRootAsync();
                MessagingCenter.Send(new InternalEvent {
                    Parameter = tappedItem
                }, "MenuEntrySelected");
            }
            // The list selection is cleared on UWP only; other platforms keep the selected item
            // set.
            if (Device.RuntimePlatform == Device.UWP) {
                menuList.SelectedItem = null;
            }
        }

        /// <summary>
        /// The async void override means exceptions from the logo load are not observed by the
        /// caller.
        /// </summary>
        protected override async void OnAppearing() {
            base.OnAppearing();
            if (firstAppearing) {
                if ((LogicState.CurrentDataContent.DesignStyleSafe().MenuBanner != null) &&
                    (LogicState.CurrentDataContent.DesignStyleSafe().MenuBanner.IsVisible)) {
                    // The logo width is a fixed share of the device width. On iOS a 375-wide
                    // device gives 375 * 300 / 375 = 300; elsewhere a 360-wide device gives 360 *
                    // 296 / 360 = 296.
                    View headerLogoView = await UiHelper.HeaderLogoForMenu(
                        (Device.RuntimePlatform == Device.iOS)
                        ? UiHelper.DeviceWidth * 300 / 375
                        : UiHelper.DeviceWidth * 296 / 360);
                    headerLogo = headerLogoView;
                    headerStack.Children.Add(headerLogo, 0, 1);
                    RetrieveMenuWidth();
                }
                // The flag is cleared even when no banner is shown, so the logo branch is
                // evaluated on the first appearance only.
                firstAppearing = false;
            }
            // The subscription is renewed on every appearance and removed in OnDisappearing, so
            // "ShowNewsPage" is handled only while the page is visible.
            SubscribeToInternalEvents();
        }

        /// <summary>
        /// Polls every 10 ms, reading Width on the main thread, and reschedules itself while the
        /// width is under 200. The first width of 200 or more is stored. When the banner is
        /// full-width or fills its zone, the logo's inner Image gets that width, which assumes the
        /// logo is a ContentView wrapping an Image.
        /// </summary>
        private void RetrieveMenuWidth() {
            if (menuWidth < 0) {
                Task.Delay(10).ContinueWith(task => {
                    Device.BeginInvokeOnMainThread(() => {
                        double width = Width;
                        if (width < 200) {
                            RetrieveMenuWidth();
                        } else {
                            menuWidth = width;
                            if (headerLogo != null) {
                                if (LogicState.CurrentDataContent.DesignStyleSafe().MenuBanner.IsFullWidth ||
                                    LogicState.CurrentDataContent.DesignStyleSafe().MenuBanner.FillZone) {
                                    (((headerLogo as ContentView).Content) as Image).WidthRequest = width;
                                }
                            }
                        }
                    });
                });
            }
        }

        /// <summary>
        /// Pairs with SubscribeToInternalEvents in OnAppearing.
        /// </summary>
        protected override void OnDisappearing() {
            base.OnDisappearing();
            UnsubscribeFromInternalEvents();
        }

        void SubscribeToInternalEvents() {
            MessagingCenter.Subscribe<InternalEvent>(this, "ShowNewsPage", (eventMessage) => {
                OpenNewsPage();
            });
        }

        void UnsubscribeFromInternalEvents() {
            MessagingCenter.Unsubscribe<InternalEvent>(this, "ShowNewsPage");
        }

        protected override void AppearedHook() {
            base.AppearedHook();
        }

        protected override void DisappearedHook() {
            base.DisappearedHook();
        }
    }
}
