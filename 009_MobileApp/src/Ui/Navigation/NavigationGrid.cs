/*
 * Builds and runs the root menu page: one tile per entry in
 * NavigationState.MenuSelection.MenuItems, an optional banner above the tiles, an optional row of
 * action icons below them, an optional sliding strip of upcoming events for the CO2 application,
 * and an optional share icon floating over the top-right corner. Tapping a tile highlights it
 * through SetSelected, pops the navigation stack to its root and broadcasts a "MenuEntrySelected"
 * message. This page subscribes to that message only between OnAppearing and OnDisappearing, and
 * turns it into a pushed detail or carousel page. The layout is built once, asynchronously, from
 * the design style captured in the constructor, because images are loaded with awaits. SetSelected
 * depends on the exact order in which BuildGrid and BuildGridItem add children, so those three
 * methods must change together.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Common.Helper;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Logic.Service;
using MobileApp.Resources;
using MobileApp.Specific;
using MobileApp.Specific.Ui;
using MobileApp.Ui.Container;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Pages;
using MobileApp.Ui.Platform;
using MobileApp.Ui.ViewElement;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using XamSvg.XamForms;

namespace MobileApp.Ui.Navigation
{
    /// <summary>
    /// Root menu page. It implements IApiCallerDone, so the outcome of an API call is either handed
    /// to its PageBase helper or answered by popping the navigation stack.
    /// </summary>
    public class NavigationGrid : ContentPageExtended, IApiCallerDone
    {
        private bool firstAppearing = true;
        /// <summary>
        /// Side length of the floating share icon, and also the base of the extra top padding and
        /// of the action-row height; the icons inside the action row use their own literal 35.
        /// </summary>
        private const int ActionIconSize = 35;
        /// <summary>
        /// Helper that receives this page's appearing, disappearing and API-task callbacks; every
        /// use of it here is null-conditional.
        /// </summary>
        private PageBase pageBase;
        /// <summary>
        /// Captured once in the constructor. The grid, banner and panes are never rebuilt, so a
        /// later style change shows only in the bar colours that OnAppearing rereads.
        /// </summary>
        private DesignStyle currentDesignStyle;
        /// <summary>
        /// Kept so SetSelected can find a tile's view by its child position after the grid is
        /// built.
        /// </summary>
        private Grid menuGrid;

        /// <summary>
        /// Null until the first size allocation, so the first OnSizeAllocated always counts as a
        /// change and broadcasts once.
        /// </summary>
        private bool? isLandscape;

        /// <summary>
        /// The base page gets the default page style of the current data content; the same style
        /// object supplies every colour and size below.
        /// </summary>
        public NavigationGrid() : base(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
        {
            currentDesignStyle = LogicState.CurrentDataContent.DesignStyleSafe();
            BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.MenuCommon.BackgroundColor);
            // Created before BuildLayout runs, because BuildLayout calls pageBase.OnAppearing when
            // it finishes.
            pageBase = new PageBase(this, true, currentDesignStyle.PageDefault);
            // BuildLayout is async void, so the constructor returns at its first await and Content
            // is assigned later, once the grid and any banner have been built.
            BuildLayout();
        }

        /// <summary>
        /// Assembles the whole page: a one-cell Grid holding a vertical stack (banner, tile grid,
        /// events pane) and, when a share link exists, a share icon in the same cell on top of the
        /// stack. The caller does not await it.
        /// </summary>
        private async void BuildLayout()
        {
            var backgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.MenuCommon.BackgroundColor);
            // Same source colour as backgroundColor; it is passed on to become the tile grid's
            // background.
            var gridColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.MenuCommon.BackgroundColor);
            var actionPaneColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.MenuCommon.ItemBackgroundColor);

            var fullView = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Padding = 0
            };

            fullView.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(1, GridUnitType.Star),
            });

            fullView.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(1, GridUnitType.Star),
            });

            // Built first, although the stack adds it after the optional banner; awaiting here
            // lets tile images load before anything is shown.
            menuGrid = await BuildGrid(gridColor, actionPaneColor);

            var stack = new StackLayoutDefault
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = backgroundColor
            };
            // Platform-dependent top inset chosen by UiHelper among the values 40, 0 and 0. It is
            // applied both to the stack and to the share icon's margin, so the two start at the
            // same height.
            var topPadding = UiHelper.DeviceOnPlatform(40, 0, 0);
            // With no banner, the share icon would sit over the first row of tiles, so the stack
            // is pushed down by the icon height plus one row spacing. Example: topPadding 40 and
            // RowSpacing 5 give a top padding of 40 + 35 + 5 = 80. With a banner, the icon
            // overlays the banner instead and no extra space is reserved.
            if(currentDesignStyle.MenuBanner.IsVisible == false && !string.IsNullOrEmpty(LogicState.CurrentDataContent.ShareLink))
            {
                stack.Padding = new Thickness(0, topPadding + ActionIconSize + Convert.ToInt32(currentDesignStyle.MenuGrid.RowSpacing), 0, 0);
            }
            else
            {
                stack.Padding = new Thickness(0, topPadding, 0, 0);
            }



            if (currentDesignStyle.MenuBanner.IsVisible)
            {
                var banner = await BuildBanner();
                stack.Children.Add(banner);
            }

            stack.Children.Add(menuGrid);

            // The events strip exists only for the CO2 application and only when at least one
            // upcoming event is loaded; it sits below the tile grid.
            if (LogicHelper.CurrentApplication == SpecificApplication.CO2 && LogicState.NextEvents.Any())
            {
                stack.Children.Add(BuildEventsPane());
            }

            if (string.IsNullOrEmpty(LogicState.CurrentDataContent.ShareLink) == false)
            {
                // The share icon is drawn over the banner when a banner is visible, so its picture
                // is requested with the banner colour instead of the menu colour.
                if (currentDesignStyle.MenuBanner.IsVisible)
                {
                    backgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.MenuBanner.BackgroundColor);
                }
                // End/Start alignment in the shared grid cell floats the icon in the top-right
                // corner. Its top margin matches the stack's top inset plus one row spacing, and
                // its right margin is one column spacing.
                var shareImageBtn = new ImageDefault(currentDesignStyle.PageDefault)
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start,
                    WidthRequest = ActionIconSize,
                    HeightRequest = ActionIconSize,
                    Margin = new Thickness(0, topPadding + currentDesignStyle.MenuGrid.RowSpacing, currentDesignStyle.MenuGrid.ColumnSpacing, 0),
                    Source = PlatformHelper.Picture("share", "share", "share_wp", backgroundColor)
                };

                var tapGestureRecognizer = new TapGestureRecognizer();
                // Sharing uses the fixed title "ObvaDex" with the current content's share text and
                // link, then records an analytics event carrying the link.
                tapGestureRecognizer.Tapped += (s, e) =>
                {
                   Common.ShareHandler.ShareThis("ObvaDex", LogicState.CurrentDataContent.ShareText ,LogicState.CurrentDataContent.ShareLink);
                   UiHelper.TrackAnalyticsEvent(AnalyticsEvent.Category.UserAction, AnalyticsEvent.EventName.UserAction.ShareApplication, "Url: " + LogicState.CurrentDataContent.ShareLink);
                };
                shareImageBtn.GestureRecognizers.Add(tapGestureRecognizer);

                // Both views go in cell (0,0); the icon is added second, so it is drawn above the
                // stack and receives taps there.
                fullView.Children.Add(stack, 0, 0);
                fullView.Children.Add(shareImageBtn, 0, 0);
                Content = fullView;
            }
            else
            {
                fullView.Children.Add(stack);
                Content = fullView;
            }

            // Called here as well as from OnAppearing, because the layout finishes asynchronously
            // and may complete after the page has already appeared.
            pageBase?.OnAppearing();
        }

        /// <summary>
        /// Runs on each appearance, including returns from pushed pages. It re-subscribes to menu
        /// messages, clears the selected menu entry and reapplies the bar colours.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (firstAppearing)
            {
                firstAppearing = false;
            }
            SubscribeToInternalEvents();
            pageBase?.OnAppearing();

            RefreshPageTitle();

            // Cleared so the MenuEntrySelected handler starts from no selection; the handler sets
            // it again from each message's parameter.
            NavigationState.MenuSelection.CurrentMenuEntrySelected = null;

            // Read from the current data content each time, not from currentDesignStyle, so these
            // colours follow the content in force when the page reappears.
            UiHelper.ChangeNavigationBarBackgroundColor(DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar.BackgroundColor));
            UiHelper.ChangeStatusBarBackgroundColor(DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar.StatusBarColor));
        }

        /// <summary>
        /// Because it unsubscribes here, menu messages become page pushes only while this page is
        /// on screen.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            UnsubscribeFromInternalEvents();
            pageBase?.OnDisappearing();
        }

        /// <summary>
        /// Broadcasts "OrientationChanged" only when UiHelper.IsLandscape differs from the last
        /// recorded value, so repeated size allocations in one orientation send nothing.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            var isLandscape = UiHelper.IsLandscape;
            if (isLandscape == this.isLandscape) return;

            this.isLandscape = isLandscape;

            MessagingCenter.Send(new InternalEvent(), "OrientationChanged");
        }

        /// <summary>
        /// Handler for a tile tap. e must be an IntegerEventArgs carrying the menu index, as
        /// BuildGridItem passes it. The highlight moves before navigation starts.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var itemSelected = e as IntegerEventArgs;
            var tappedItem = NavigationState.MenuSelection.MenuItems[itemSelected.Value];
            SetSelected(itemSelected.Value);
            MenuItemSelected(tappedItem);
        }

        /// <summary>
        /// Task completion is handed to PageBase unchanged.
        /// </summary>
        public void TaskDone(CallerWaiting callerWaiting, object result, Exception raisedException)
        {
            pageBase?.TaskDone(callerWaiting, result, raisedException);
        }

        /// <summary>
        /// An invalid API result pops the top page of the shared navigation page.
        /// </summary>
        public void CallInvalidResult(CallerWaiting callerWaiting, object result)
        {
            NavigationState.NavigationPage.Navigation.PopAsync();
        }

        /// <summary>
        /// A successful result only removes the waiting indicator; the result itself is not used
        /// here.
        /// </summary>
        public void CallResultOk(CallerWaiting callerWaiting, object result)
        {
            pageBase?.HideWaiting();
        }

        public Uri AlternativeWebpage(CallerWaiting callerWaiting)
        {
            return new Uri(string.Format(CultureInfo.InvariantCulture, "http://www.vendor.example/", UiHelper.LanguageForApiCall));
        }

        /// <summary>
        /// Unsubscribes first, so repeated OnAppearing calls leave exactly one handler per message
        /// and a selection is not pushed twice.
        /// </summary>
        private void SubscribeToInternalEvents()
        {
            UnsubscribeFromInternalEvents();
            // The handler does its work on the main thread because it builds and pushes pages.
            MessagingCenter.Subscribe<InternalEvent>(this, "MenuEntrySelected", (eventMessage) =>
            {
                UiHelper.BeginInvokeOnMainThreadSafe(() =>
                {
                    var menuEntry = eventMessage.Parameter as MenuEntry;
                    NavigationState.MenuSelection.CurrentMenuEntrySelected = menuEntry;
                    // A message whose parameter is not a MenuEntry leaves the selection null and
                    // is ignored.
                    if (NavigationState.MenuSelection.CurrentMenuEntrySelected == null)
                        return;
                    DataContentPage menuItem = null;
                    // Position is an index into FilteredPages. Outside 0 to Count-1, no page
                    // content is found and the default detail page is pushed.
                    if (NavigationState.MenuSelection.CurrentMenuEntrySelected.Position > -1 && NavigationState.MenuSelection.CurrentMenuEntrySelected.Position < LogicState.CurrentDataContent.FilteredPages.Count())
                    {
                        menuItem = LogicState.CurrentDataContent.FilteredPages.ElementAt(NavigationState.MenuSelection.CurrentMenuEntrySelected.Position);
                    }
                    // A link element whose formatted URL ends in ".pdf" (compared after ToLower)
                    // stops here, and this handler pushes no page.
                    if (menuItem != null && menuItem.Element?.ElementType == ElementType.Link)
                    {
                        if (TelmerixHelper.FormatLink(menuItem.Element.Url).ToLower().EndsWith(".pdf"))
                        {
                            return;
                        }
                    }

                    Page newPage;
                    // Only carousel elements get their own page type. Every other entry, including
                    // one with no matching page content, uses MainDetailCommon bound to
                    // CurrentDetailEntrySelected, which this handler does not set.
                    if (menuItem != null && menuItem.Element?.ElementType == ElementType.Carousel)
                    {
                        newPage = new CarouselContent(menuItem.Element, true);
                    }
                    else
                    {
                        newPage = new MainDetailCommon
						{
							BindingContext = NavigationState.MenuSelection.CurrentDetailEntrySelected
						};
                    }

                    var contentPage = newPage as ContentPageExtended;
                    // A page that demands landscape rotates the device first, and the orientation
                    // switcher modal is pushed without animation before the page itself is pushed.
                    if (contentPage != null && contentPage.ForceLandscape)
                    {
                        DependencyService.Get<Logic.Platform.Hook.IDeviceHook>().ForceLandscape();
                        NavigationState.NavigationPage.Navigation.PushModalAsync(new OrientationSwitcherModal(), false);
                    }

                    // Not awaited: the push starts and the handler returns.
                    NavigationState.NavigationPage.PushAsync(newPage);
                });
            });

            // Lets other code open the news page by sending a message instead of calling
            // OpenNewsPage directly.
            MessagingCenter.Subscribe(this, "ShowNewsPage", (InternalEvent eventMessage) =>
            {
                OpenNewsPage();
            });
        }

        private void UnsubscribeFromInternalEvents()
        {
            MessagingCenter.Unsubscribe<InternalEvent>(this, "MenuEntrySelected");
            MessagingCenter.Unsubscribe<InternalEvent>(this, "ShowNewsPage");
        }

        /// <summary>
        /// Finds the News page among the filtered pages and opens it as if its tile had been
        /// tapped. The loop does not stop at a match, so the last News page wins: for page types
        /// Normal, News, Info, News the entry gets position 3. Nothing happens when there is no
        /// News page or the current carousel page reports it is busy.
        /// </summary>
        public static void OpenNewsPage()
        {
            MenuEntry menuItem = null;
            int i = 0;
            // i counts positions in the same FilteredPages order that the MenuEntrySelected
            // handler indexes with ElementAt.
            foreach(var currentFilteredPage in LogicState.CurrentDataContent.FilteredPages.ToList())
            {
                if (currentFilteredPage.PageType == PageType.News)
                {
                    menuItem = new MenuEntry(MenuEntryKind.Page, i);
                }
                i++;
            }
            if (menuItem != null)
            {
                var currentContentPage = NavigationState.CurrentCarouselPage as ContentPageExtended;
                // A missing current page, or one that is not a ContentPageExtended, counts as not
                // busy.
                if (currentContentPage == null || (currentContentPage != null && currentContentPage.IsPageBusy() == false))
                {
                    // Pops to the root first and then sends the selection, so the handler pushes
                    // the chosen page on top of the root. PopToRootAsync is not awaited.
                    NavigationState.NavigationPage.PopToRootAsync();
                    MessagingCenter.Send(new InternalEvent { Parameter = menuItem }, "MenuEntrySelected");
                }

            }


        }

        private void RefreshPageTitle()
        {
            // Fixed title that does not depend on the selected entry.
            Title = "ObvaDex";
        }

        /// <summary>
        /// Builds the top banner. For any application other than CO2, it is a single tappable image
        /// in a one-cell grid. For CO2, it is two stacked pictures from the "co2.pictures" element
        /// and a row of four tappable icons.
        /// </summary>
        private async Task<View> BuildBanner()
        {
            var bannerPadding = 0;
            var bannerHeightRequest = currentDesignStyle.MenuBanner.HeightPlatform;
            // bannerPadding is 0, so the image is as wide as the device.
            var bannerWidthRequest = UiHelper.DeviceWidth - 2 * bannerPadding;
            // Height of the CO2 icon row and width of each icon in it.
            var specificHeight = 30;
            if (LogicHelper.CurrentApplication == SpecificApplication.CO2)
            {
                bannerHeightRequest -= specificHeight;
            }
            Grid bannerLayout;
            if (LogicHelper.CurrentApplication != SpecificApplication.CO2)
            {
                // The banner for other applications is a full-width grid at the platform banner
                // height. It sits flush when the banner fills its zone or is full width; otherwise
                // it starts one tile padding lower.
                bannerLayout = new Grid
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Start,
                    HeightRequest = currentDesignStyle.MenuBanner.HeightPlatform,
                    WidthRequest = UiHelper.DeviceWidth,
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.MenuBanner.BackgroundColor),
                    Padding = bannerPadding,
                    Margin = (currentDesignStyle.MenuBanner.IsFullWidth || currentDesignStyle.MenuBanner.FillZone) ? 0 : new Thickness(0, currentDesignStyle.MenuGrid.ItemPadding.Top, 0, 0),
                    ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition{Width = new GridLength(1, GridUnitType.Auto)}
                },
                    RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition{Height = new GridLength(1, GridUnitType.Auto)}
                }
                };

                // FillZone wins over IsFullWidth. FillZone crops the picture to fill (AspectFill),
                // IsFullWidth stretches it (Fill), and with neither set the whole picture stays
                // visible (AspectFit).
                var aspect = Aspect.AspectFit;
                if (currentDesignStyle.MenuBanner.FillZone)
                {
                    aspect = Aspect.AspectFill;
                }
                else if (currentDesignStyle.MenuBanner.IsFullWidth)
                {
                    aspect = Aspect.Fill;
                }
                // The banner path is passed both as given and as resolved through
                // ExternalApi.PictureAbsolutePath.
                var imageView = await UiHelper.BuildImage(currentDesignStyle.MenuBanner.BannerPath, ExternalApi.PictureAbsolutePath(currentDesignStyle.MenuBanner.BannerPath), aspect);
                imageView.HeightRequest = bannerHeightRequest;
                imageView.WidthRequest = bannerWidthRequest;
                imageView.HorizontalOptions = LayoutOptions.Center;
                imageView.VerticalOptions = LayoutOptions.Start;
                imageView.BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.MenuBanner.BackgroundColor);
                var tap = new TapGestureRecognizer();

                // Opens a fixed address. Any exception from building or opening the Uri becomes an
                // invalid-link alert instead of escaping the tap handler.
                tap.Tapped += (sender, e) =>
                {
                    try
                    {
                        TelmerixHelper.OpenUri(new Uri("http://www.vendor.example/"));
                    }
                    catch (Exception)
                    {
                        NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, GlobalResources.InvalidUrlLink, GlobalResources.Ok);
                    }
                };
                imageView.GestureRecognizers.Add(tap);
                bannerLayout.Children.Add(imageView);
            }
            else
            {
                var margin = 15;
                // Three margins are added to the platform height. Example: HeightPlatform 150
                // gives 150 + 3 × 15 = 195, used by the grid and the background picture; the
                // overlay picture requests half of that, 97.5.
                var bannerHeight = currentDesignStyle.MenuBanner.HeightPlatform + 3 * margin;
                bannerLayout = new Grid
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.Start,
                    HeightRequest = bannerHeight,
                    WidthRequest = UiHelper.DeviceWidth,
                    BackgroundColor = Color.Transparent,
                    Padding = 0,
                    Margin = 0,
                    ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition{Width = new GridLength(1, GridUnitType.Star)}
                    },
                    RowDefinitions = new RowDefinitionCollection
                    {
                        new RowDefinition{Height = new GridLength(1, GridUnitType.Auto)},
                        new RowDefinition{Height = new GridLength(1, GridUnitType.Auto)}
                    }
                };

                // Picture 0 fills both rows as the background, cropped to cover them.
                var (imageSource, _) = GetImageSourceLegendFromPicturePageIndex(0);
                var imageViewCo2 = new CachedImage
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HeightRequest = bannerHeight,
                    WidthRequest = UiHelper.DeviceWidth,
                    BackgroundColor = Color.Transparent,
                    Aspect = Aspect.AspectFill,
                    Source = imageSource,
                    CacheDuration = LogicConstants.ImageCacheForIconTimeSpan
                };

                // Picture 1 sits in the first row over picture 0, fitted inside it, with 5-unit
                // side margins and a 30-unit top margin.
                var (imageSource1, _ ) = GetImageSourceLegendFromPicturePageIndex(1);
                var imageView1 = new CachedImage
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HeightRequest = bannerHeight * 0.5,
                    WidthRequest = UiHelper.DeviceWidth,
                    BackgroundColor = Color.Transparent,
                    Margin = new Thickness(5, 2 * margin, 5, 0),
                    Aspect = Aspect.AspectFit,
                    Source = imageSource1,
                    CacheDuration = LogicConstants.ImageCacheForIconTimeSpan
                };
                // Children.Add(view, left, right, top, bottom) uses exclusive end indexes: 0,1,0,2
                // is column 0 across rows 0 and 1, and the next call's 0,1,0,1 is row 0 only. The
                // overlay is added second, so it is drawn above the background.
                bannerLayout.Children.Add(imageViewCo2, 0, 1, 0, 2);
                bannerLayout.Children.Add(imageView1, 0, 1, 0, 1);

                // Centered horizontal row of icons, 30 high, placed in the grid's second row.
                var stackLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Start,
                    HeightRequest = specificHeight,
                    BackgroundColor = Color.Transparent,
                    Margin = 0
                };

                // Pictures 3 to 6 each give an icon and, as their legend, the address that a tap
                // on that icon opens.
                var (instagramImage, instagramUrl) = GetImageSourceLegendFromPicturePageIndex(3);
                CachedImage instagram = new CachedImage
                {
                    WidthRequest = specificHeight,
                    BackgroundColor = Color.Transparent,
                    VerticalOptions = LayoutOptions.Center,
                    Aspect = Aspect.AspectFit,
                    Source = instagramImage,
                    CacheDuration = LogicConstants.ImageCacheForIconTimeSpan
                };
                var instagramTap = new TapGestureRecognizer();
                instagramTap.Tapped += (sender, e) =>
                {
                    try
                    {
                        // A null or malformed legend makes the Uri constructor throw; the catch
                        // turns that into the same alert as a failed open. The other three icons
                        // handle taps the same way.
                        TelmerixHelper.OpenUri(new Uri(instagramUrl));
                    }
                    catch (Exception)
                    {
                        NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, GlobalResources.InvalidUrlLink, GlobalResources.Ok);
                    }
                };
                instagram.GestureRecognizers.Add(instagramTap);

                var (youtubeImage, youtubeUrl) = GetImageSourceLegendFromPicturePageIndex(4);
                CachedImage youtube = new CachedImage
                {
                    WidthRequest = specificHeight,
                    BackgroundColor = Color.Transparent,
                    VerticalOptions = LayoutOptions.Center,
                    Aspect = Aspect.AspectFit,
                    Source = youtubeImage,
                    CacheDuration = LogicConstants.ImageCacheForIconTimeSpan
                };
                var youtubeTap = new TapGestureRecognizer();
                youtubeTap.Tapped += (sender, e) =>
                {
                    try
                    {
                        TelmerixHelper.OpenUri(new Uri(youtubeUrl));
                    }
                    catch (Exception)
                    {
                        NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, GlobalResources.InvalidUrlLink, GlobalResources.Ok);
                    }
                };
                youtube.GestureRecognizers.Add(youtubeTap);

                var (flickrImage, flickrUrl) = GetImageSourceLegendFromPicturePageIndex(5);
                CachedImage flickr = new CachedImage
                {
                    WidthRequest = specificHeight,
                    BackgroundColor = Color.Transparent,
                    VerticalOptions = LayoutOptions.Center,
                    Aspect = Aspect.AspectFit,
                    Source = flickrImage,
                    CacheDuration = LogicConstants.ImageCacheForIconTimeSpan
                };
                var flickrTap = new TapGestureRecognizer();
                flickrTap.Tapped += (sender, e) =>
                {
                    try
                    {
                        TelmerixHelper.OpenUri(new Uri(flickrUrl));
                    }
                    catch (Exception)
                    {
                        NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, GlobalResources.InvalidUrlLink, GlobalResources.Ok);
                    }
                };
                flickr.GestureRecognizers.Add(flickrTap);

                var (facebookImage, facebookUrl) = GetImageSourceLegendFromPicturePageIndex(6);
                CachedImage facebook = new CachedImage
                {
                    WidthRequest = specificHeight,
                    BackgroundColor = Color.Transparent,
                    VerticalOptions = LayoutOptions.Center,
                    Aspect = Aspect.AspectFit,
                    Source = facebookImage,
                    CacheDuration = LogicConstants.ImageCacheForIconTimeSpan
                };
                var tapFacebook = new TapGestureRecognizer();
                tapFacebook.Tapped += (sender, e) =>
                {
                    try
                    {
                        TelmerixHelper.OpenUri(new Uri(facebookUrl));
                    }
                    catch (Exception)
                    {
                        NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, GlobalResources.InvalidUrlLink, GlobalResources.Ok);
                    }
                };
                facebook.GestureRecognizers.Add(tapFacebook);
                // Icons appear left to right in picture order 3, 4, 5, 6.
                stackLayout.Children.Add(instagram);
                stackLayout.Children.Add(youtube);
                stackLayout.Children.Add(flickr);
                stackLayout.Children.Add(facebook);

                // The span from row 1 to row 2 puts the icon row in the second grid row, below the
                // overlay picture and over the lower part of the background.
                bannerLayout.Children.Add(stackLayout, 0, 1, 1, 2);
            }
            return bannerLayout;
        }

        /// <summary>
        /// Builds the CO2 events strip: a 20-unit spacer, a 30-unit tappable handle showing picture
        /// 2, and a horizontal scroller of up to eight event cards. Tapping the handle slides the
        /// whole strip sideways to hide or show the cards.
        /// </summary>
        private Layout BuildEventsPane()
        {
            var heightPane = 100;
            var actionIconSize = 30;
            var paddingAction = 20;
            // Thumbnail width follows the list style's width ratio at the pane height. Example: a
            // ratio of 0.3 gives 100 × 0.3 = 30.
            var imageWidth = heightPane * currentDesignStyle.PageDefault.List.ItemThumbnailWidthRatio;

            var (imageSource, _) = GetImageSourceLegendFromPicturePageIndex(2);
            StackLayout container = new StackLayout
            {
                WidthRequest = UiHelper.DeviceWidth,
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                HeightRequest = heightPane
            };
            StackLayout actionPane = new StackLayout
            {
                WidthRequest = actionIconSize,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.Transparent
            };
            actionPane.Children.Add(new CachedImage
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = actionIconSize - 5,
                BackgroundColor = Color.Transparent,
                Source = imageSource,
                CacheDuration = LogicConstants.ImageCacheForPictureTimeSpan
            });

            // Width left after the handle and spacer: DeviceWidth − 30 − 20.
            var scrollView = new ScrollView
            {
                WidthRequest = UiHelper.DeviceWidth - actionIconSize - paddingAction,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = ScrollOrientation.Horizontal
            };

            var scrollLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.MenuCommon.ItemSelectedBackgroundColor),
                Spacing = 2
            };

            // At most eight events are shown, in ascending key order of NextEvents; maxCount
            // bounds the loop, so ElementAt stays in range.
            int maxCount = LogicState.NextEvents.Count > 8 ? 8 : LogicState.NextEvents.Count;
            var nextEvents = LogicState.NextEvents.OrderBy(eventItem => eventItem.Key).Select(eventItem => eventItem.Value).Take(maxCount);
            for (int i = 0; i < maxCount; i++)
            {
                var eventItem = nextEvents.ElementAt(i);

                // Each card is three quarters of the device width, so the cards overflow the
                // scroller and are reached by horizontal scrolling.
                var itemLayout = new RelativeLayout
                {
                    WidthRequest = UiHelper.DeviceWidth * 0.75,
                    VerticalOptions = LayoutOptions.Fill,
                    HorizontalOptions = LayoutOptions.Start,
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.PageDefault.List.ItemBackgroundColor),
                    Padding = 5
                };

                itemLayout.Children.Add(
                    new ImageDefault {Aspect = Aspect.AspectFill, HeightRequest = heightPane, WidthRequest = imageWidth, VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.Start, Source = eventItem.ThumbImageForList},
                    Constraint.Constant(0),
                    Constraint.Constant(0));

                // The title fills the upper half of the card to the right of the thumbnail, offset
                // by the list style's thumbnail left padding; the subtitle below takes the lower
                // half.
                itemLayout.Children.Add(
                    new LabelViewDefault(currentDesignStyle.PageDefault)
                    {
                        Label =
                        {
                            Text = eventItem.Title, TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.PageDefault.List.ItemTitleTextColor), VerticalTextAlignment = TextAlignment.Center
                        }
                    },
                    Constraint.Constant(imageWidth + currentDesignStyle.PageDefault.List.ItemThumbnailPaddingPlatform.Left),
                    Constraint.Constant(0),
                    Constraint.RelativeToParent(parent => parent.Width - imageWidth),
                    Constraint.RelativeToParent(parent => parent.Height / 2));
                itemLayout.Children.Add(
                    new LabelViewDefault(currentDesignStyle.PageDefault)
                    {
                        Label =
                        {
                            Text = eventItem.Subtitle, FontSize = SpecificUiConstants.ListItemSubtitleTextSize, TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.PageDefault.List.ItemSubtitleTextColor)
                        }
                    },
                    Constraint.Constant(imageWidth + currentDesignStyle.PageDefault.List.ItemThumbnailPaddingPlatform.Left),
                    Constraint.RelativeToParent(parent => parent.Height / 2),
                    Constraint.RelativeToParent(parent => parent.Width - imageWidth),
                    Constraint.RelativeToParent(parent => parent.Height / 2));

                var tap = new TapGestureRecognizer();
                // eventItem is declared inside the loop, so each tap handler opens its own event.
                // The page is created through PageManager with the event as its element and is
                // titled with the event's formatted title.
                tap.Tapped += (sender, e) =>
                {
                    Page eventPage = PageManager.CreatePageElement(null, PageType.Normal, eventItem, null, true, false);
                    eventPage.Title = eventItem.Title.FormatBarTitle();
                    NavigationState.NavigationPage.Navigation.PushAsync(eventPage);
                };
                // A transparent box added last covers the whole card, so a tap anywhere on it,
                // labels included, reaches this recognizer.
                BoxView box = new BoxView {BackgroundColor = Color.Transparent};
                box.GestureRecognizers.Add(tap);
                itemLayout.Children.Add(
                    box,
                    Constraint.Constant(0),
                    Constraint.Constant(0),
                    Constraint.RelativeToParent(parent => parent.Width),
                    Constraint.RelativeToParent(parent => parent.Height));
                scrollLayout.Children.Add(itemLayout);
            }

            var tapActionPane = new TapGestureRecognizer();
            // Uses the static isPaneOpen, which every NavigationGrid instance shares. When open,
            // the strip moves right by DeviceWidth − 50, leaving the 20-unit spacer and 30-unit
            // handle on screen; when closed, it returns to x = 0. Example: with DeviceWidth 400, a
            // strip at x 0 moves to x 350. Each slide lasts 300 ms with linear easing.
            tapActionPane.Tapped += (sender, e) =>
            {
                var rect = container.Bounds;
                if (isPaneOpen)
                {
                    container.LayoutTo(new Rectangle(new Point(new Size(rect.X + UiHelper.DeviceWidth - 50, rect.Y)), rect.Size), 300, Easing.Linear);
                }
                else
                {
                    container.LayoutTo(new Rectangle(new Point(new Size(0, rect.Y)), rect.Size), 300, Easing.Linear);
                }
                isPaneOpen = !isPaneOpen;
            };
            actionPane.GestureRecognizers.Add(tapActionPane);

            scrollView.Content = scrollLayout;
            // Children are added left to right in the order spacer, handle, scroller.
            container.Children.Add(new EmptyElement
            {
                WidthRequest = paddingAction,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.Transparent
            });
            container.Children.Add(actionPane);
            container.Children.Add(scrollView);

            return container;
        }

        /// <summary>
        /// Builds the row of action icons under the tiles. Each icon that is shown adds a star
        /// column and goes in the last column, so the icons share the width equally in this order:
        /// account, create notification, favorites, the bottom-center page, parameters.
        /// </summary>
        private async Task<View> BuildActionsPane(Color actionPaneColor)
        {
            var actionPane = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = actionPaneColor,
                Padding = new Thickness(currentDesignStyle.MenuGrid.ItemPadding.Left, currentDesignStyle.MenuGrid.ItemPadding.Top, currentDesignStyle.MenuGrid.ItemPadding.Right, currentDesignStyle.MenuGrid.ItemPadding.Bottom),
            };
            actionPane.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(1, GridUnitType.Star),
            });

            // The account and create-notification icons exist only for a logged-in user.
            if (Settings.IsLoggedIn)
            {
                // Falls back to the default style's icon when the current style gives none.
                var accountIconSource = currentDesignStyle.MenuCommon.AccountIconPath ?? DesignStyle.Default.MenuCommon.AccountIconPath;
                var accountIcon = await UiHelper.BuildImage(accountIconSource, ExternalApi.PictureAbsolutePath(accountIconSource), Aspect.AspectFit);
                accountIcon.HeightRequest = 35;
                accountIcon.WidthRequest = 35;
                accountIcon.HorizontalOptions = LayoutOptions.StartAndExpand;
                accountIcon.VerticalOptions = LayoutOptions.Center;
                var accountTapGestureRecognizer = new TapGestureRecognizer();
                accountTapGestureRecognizer.Tapped += AccountTapped;
                accountIcon.GestureRecognizers.Add(accountTapGestureRecognizer);
                actionPane.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star),
                });
                // ColumnDefinitions.Count - 1 is the column just added, so each icon lands in its
                // own new column.
                actionPane.Children.Add(accountIcon, actionPane.ColumnDefinitions.Count - 1, 0);

                if (LogicState.DisplayCreateNotificationAction)
                {
                    var createNotificationPage = LogicState.CurrentDataContent.FilteredPages.FirstOrDefault(p => p.PageType == PageType.CreateNotification);
                    // A non-empty TabIcon on the create-notification page wins; otherwise the
                    // style's icon is used, then the default style's icon. If all are empty, no
                    // icon is added.
                    string icon = string.IsNullOrEmpty(createNotificationPage?.TabIcon) ? currentDesignStyle.MenuCommon.NotificationIconPath ?? DesignStyle.Default.MenuCommon.NotificationIconPath : createNotificationPage.TabIcon;
                    if (string.IsNullOrEmpty(icon) == false)
                    {

                        var createNotificationIcon = await UiHelper.BuildImage(icon, ExternalApi.PictureAbsolutePath(icon), Aspect.AspectFit);
                        createNotificationIcon.HeightRequest = 35;
                        createNotificationIcon.WidthRequest = 35;
                        createNotificationIcon.HorizontalOptions = LayoutOptions.StartAndExpand;
                        createNotificationIcon.VerticalOptions = LayoutOptions.Center;
                        var createNotificationTapGestureRecognizer = new TapGestureRecognizer();
                        createNotificationTapGestureRecognizer.Tapped += CreateNotifTapped;
                        createNotificationIcon.GestureRecognizers.Add(createNotificationTapGestureRecognizer);
                        actionPane.ColumnDefinitions.Add(new ColumnDefinition
                        {
                            Width = new GridLength(1, GridUnitType.Star),
                        });
                        actionPane.Children.Add(createNotificationIcon, actionPane.ColumnDefinitions.Count - 1, 0);
                    }
                }
            }

            if (LogicState.DisplayFavoriteAction)
            {
                var favoriteListPageContent =
                    LogicState.CurrentDataContent.FilteredPages.FirstOrDefault(p => p.PageType == PageType.Favorites);
                // Unlike the account, notification and parameters icons, this one has no
                // default-style fallback; an empty result means no favorites icon.
                var favoriteIcon = string.IsNullOrEmpty(favoriteListPageContent?.TabIcon) ? currentDesignStyle.MenuCommon.FavoritesIconPath : favoriteListPageContent.TabIcon;
                if (string.IsNullOrEmpty(favoriteIcon) == false)
                {

                    var favoriteIconView = await UiHelper.BuildImage(favoriteIcon, ExternalApi.PictureAbsolutePath(favoriteIcon), Aspect.AspectFit);
                    favoriteIconView.HeightRequest = 35;
                    favoriteIconView.WidthRequest = 35;
                    favoriteIconView.HorizontalOptions = LayoutOptions.StartAndExpand;
                    favoriteIconView.VerticalOptions = LayoutOptions.Center;
                    var tapGestureRecognizer = new TapGestureRecognizer();
                    tapGestureRecognizer.Tapped += (sender, args) =>
                    {
                        // The favorites page is built on tap from the favorites page content,
                        // which is null when FilteredPages has no favorites page.
                        var favoritesPage = PageManager.CreatePageElement(favoriteListPageContent, PageType.Favorites, favoriteListPageContent?.Element, null, true, false);
                        NavigationState.NavigationPage.Navigation.PushAsync(favoritesPage);
                    };
                    favoriteIconView.GestureRecognizers.Add(tapGestureRecognizer);
                    actionPane.ColumnDefinitions.Add(new ColumnDefinition
                    {
                        Width = new GridLength(1, GridUnitType.Star),
                    });
                    actionPane.Children.Add(favoriteIconView, actionPane.ColumnDefinitions.Count - 1, 0);
                }
            }

            var menuBottomCenter = LogicState.MenuBottomCenterPage;
            if(menuBottomCenter != null)
            {
                {

                    var thumbImage = menuBottomCenter.ThumbImage;
                    var galleryIconView = await UiHelper.BuildImage(thumbImage, ExternalApi.PictureAbsolutePath(thumbImage), Aspect.AspectFit);
                    galleryIconView.HeightRequest = 35;
                    galleryIconView.WidthRequest = 35;
                    galleryIconView.HorizontalOptions = LayoutOptions.StartAndExpand;
                    galleryIconView.VerticalOptions = LayoutOptions.Center;
                    var tapGestureRecognizer = new TapGestureRecognizer();
                    // Uses a Command instead of the Tapped event; on tap, the page is looked up by
                    // the bottom-center page's id.
                    tapGestureRecognizer.Command = new Command(() =>
                    {
                        NavigationHelper.FindAndPushMatchingPage(menuBottomCenter.Id, PageAnimationType.Default, null);
                    });
                    galleryIconView.GestureRecognizers.Add(tapGestureRecognizer);
                    actionPane.ColumnDefinitions.Add(new ColumnDefinition
                    {
                        Width = new GridLength(1, GridUnitType.Star),
                    });
                    actionPane.Children.Add(galleryIconView, actionPane.ColumnDefinitions.Count - 1, 0);
                }
            }

            if (LogicState.DisplayParametersPage)
            {

                var paramIcon = currentDesignStyle.MenuCommon.ParametersIconPath ?? DesignStyle.Default.MenuCommon.ParametersIconPath;
                var paramIconView = await UiHelper.BuildImage(paramIcon, ExternalApi.PictureAbsolutePath(paramIcon), Aspect.AspectFit);
                paramIconView.HeightRequest = 35;
                paramIconView.WidthRequest = 35;
                // EndAndExpand keeps the parameters icon at the right edge when it is one of only
                // two icons.
                paramIconView.HorizontalOptions = LayoutOptions.EndAndExpand;
                paramIconView.VerticalOptions = LayoutOptions.Center;
                var paramTapGestureRecognizer = new TapGestureRecognizer();
                paramTapGestureRecognizer.Tapped += ParametersTapped;
                paramIconView.GestureRecognizers.Add(paramTapGestureRecognizer);
                actionPane.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star),
                });
                actionPane.Children.Add(paramIconView, actionPane.ColumnDefinitions.Count - 1, 0);
            }

            // With three or more icons, the first hugs the left, the last hugs the right and the
            // rest are centered in their columns. With one or two icons, the alignments set above
            // stay.
            if (actionPane.Children.Count > 2)
            {
                actionPane.Children[0].HorizontalOptions = LayoutOptions.StartAndExpand;
                actionPane.Children[actionPane.Children.Count - 1].HorizontalOptions = LayoutOptions.EndAndExpand;
                for (int i = 1; i < actionPane.Children.Count - 1; i++)
                {
                    actionPane.Children[i].HorizontalOptions = LayoutOptions.CenterAndExpand;
                }
            }

            // The border is drawn as the padding ring of a wrapper whose background is the border
            // colour, ItemBorderSize thick.
            if (currentDesignStyle.MenuGrid.ItemBorderIsDisplayed)
            {
                var fullItemBorderLayout = new GridItemLayout {HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.MenuGrid.ItemBorderColor), Padding = currentDesignStyle.MenuGrid.ItemBorderSize};
                fullItemBorderLayout.Children.Add(actionPane);
                return fullItemBorderLayout;
            }

            return actionPane;
        }

        /// <summary>
        /// Each tap pushes a new page instance onto the shared navigation page, without awaiting;
        /// the account and parameters handlers below work the same way.
        /// </summary>
        void CreateNotifTapped(object sender, EventArgs e)
        {
            CreateNotificationPage createNotificationPage = new CreateNotificationPage();
            NavigationState.NavigationPage.Navigation.PushAsync(createNotificationPage);
        }

        void AccountTapped(object sender, EventArgs e)
        {
            RegistrationPage registrationPage = new RegistrationPage(PageAnimationType.Default);
            NavigationState.NavigationPage.Navigation.PushAsync(registrationPage);
        }

        void ParametersTapped (object sender, EventArgs e)
        {
            ParametersPage registrationPage = new ParametersPage(PageAnimationType.Default);
            NavigationState.NavigationPage.Navigation.PushAsync(registrationPage);
        }

        /// <summary>
        /// Lays out one tile per menu item in a grid of ColumnCount equal columns and ceil(items /
        /// columns) equal rows, then optionally adds the action row. Example: 7 items and 3 columns
        /// give 3 rows, with the cells at column 1 row 2 and column 2 row 2 left empty.
        /// </summary>
        private async Task<Grid> BuildGrid(Color gridColor, Color actionPaneColor)
        {
            var columnsCount = currentDesignStyle.MenuGrid.ColumnCount;
            var rowsCount = (int) Math.Ceiling((double) NavigationState.MenuSelection.MenuItems.Count / columnsCount);

            var gridMenu = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = gridColor,
            };
            var padding = currentDesignStyle.MenuGrid.ItemPadding;
            gridMenu.RowSpacing = currentDesignStyle.MenuGrid.RowSpacing;
            gridMenu.ColumnSpacing = currentDesignStyle.MenuGrid.ColumnSpacing;
            // Grid padding is applied only when the style supplies ItemPadding.
            if (padding != null)
            {
                gridMenu.Padding = new Thickness(padding.Left, padding.Top, padding.Right, padding.Bottom);
            }

            for (int i = 0; i < rowsCount; i++)
            {
                gridMenu.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Star)
                });
            }

            for (int i = 0; i < columnsCount; i++)
            {
                gridMenu.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                });
            }

            // Columns form the outer loop and rows the inner loop, so the children are ordered
            // column by column, as the mapping in SetSelected assumes. Changing the loop order, or
            // adding views before the tiles, breaks that mapping.
            for (int i = 0; i < columnsCount; i++)
            {
                for (int j = 0; j < rowsCount; j++)
                {
                    // Tiles are numbered row by row (index = row × columns + column). Indexes at
                    // or above the item count, which are the empty cells of the last row, are
                    // skipped.
                    var index = Convert.ToInt32(j * columnsCount + i);
                    if (index >= NavigationState.MenuSelection.MenuItems.Count)
                    {
                        continue;
                    }

                    var itemLayout = await BuildGridItem(index);
                    gridMenu.Children.Add(itemLayout, i, j);
                }
            }

            // The action row has a fixed height of the icon size plus the item's top and bottom
            // padding (35 + 5 + 5 = 45 for paddings of 5). It sits under the last tile row and
            // spans every column. It is added after all tiles, so it does not shift their child
            // positions.
            if (LogicState.DisplayActionPane)
            {
                gridMenu.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(ActionIconSize + currentDesignStyle.MenuGrid.ItemPadding.Top + currentDesignStyle.MenuGrid.ItemPadding.Bottom, GridUnitType.Absolute)
                });
                var actionPane = await BuildActionsPane(actionPaneColor);
                gridMenu.Children.Add(actionPane, 0, rowsCount);
                Grid.SetColumnSpan(actionPane, columnsCount);
                rowsCount++;
            }

            return gridMenu;
        }

        /// <summary>
        /// Builds one tile as a one-cell wrapper grid: an optional background image first, then the
        /// tile itself as the wrapper's last child. SetSelected relies on that last position and
        /// uses the wrapper's child count to detect the image.
        /// </summary>
        private async Task<View> BuildGridItem(int index)
        {
            PageType pageType = PageType.Normal;
            // A menu index can exceed the filtered page count; such a tile is treated as Normal.
            // The page's Type is converted to PageType by name, so Enum.Parse throws when that
            // name is not a PageType member.
            if (index < LogicState.CurrentDataContent.FilteredPages.Count())
            {
                pageType = (PageType) Enum.Parse(typeof(PageType), LogicState.CurrentDataContent.FilteredPages[index].Type.ToString());
            }
            var menuItem = NavigationState.MenuSelection.MenuItems[index];

            var fullItem = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Padding = 0,
            };
            fullItem.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(1, GridUnitType.Star),
            });
            fullItem.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(1, GridUnitType.Star),
            });

            // The background image is stretched (Aspect.Fill) over the whole cell.
            if (string.IsNullOrEmpty(menuItem.BackgroundImage) == false)
            {
                var imageView = await UiHelper.BuildImage(menuItem.BackgroundImage, ExternalApi.PictureAbsolutePath(menuItem.BackgroundImage), Aspect.Fill);
                imageView.HorizontalOptions = LayoutOptions.FillAndExpand;
                imageView.VerticalOptions = LayoutOptions.FillAndExpand;
                fullItem.Children.Add(imageView, 0, 0);
            }

            var itemContainer = new GridItemLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Padding = 10
            };
            // Only a tile without a background image gets a colour, so an image shows through the
            // container. Outside Obdavio, Info tiles get the disabled colour and all other tiles
            // the normal item colour.
            if (string.IsNullOrEmpty(menuItem.BackgroundImage))
            {
                if (LogicHelper.CurrentApplication == SpecificApplication.Obdavio)
                {
                    // For Obdavio, the first tile always gets the disabled colour regardless of
                    // its page type, matching the home rule in SetSelected.
                    itemContainer.BackgroundColor = index == 0 ? DesignStyleHelper.ConvertFromHex(currentDesignStyle.MenuCommon.ItemDisabledBackgroundColor) : DesignStyleHelper.ConvertFromHex(currentDesignStyle.MenuCommon.ItemBackgroundColor);
                }
                else
                {
                    itemContainer.BackgroundColor = pageType.Equals(PageType.Info) ? DesignStyleHelper.ConvertFromHex(currentDesignStyle.MenuCommon.ItemDisabledBackgroundColor) : DesignStyleHelper.ConvertFromHex(currentDesignStyle.MenuCommon.ItemBackgroundColor);
                }
            }
            // Row 0 takes the remaining height for the icon; row 1 sizes itself to the label.
            itemContainer.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(1, GridUnitType.Star),
            });
            itemContainer.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(1, GridUnitType.Auto)
            });

            itemContainer.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(1, GridUnitType.Star),
            });

            // An empty icon path still gets an empty Image, so the tile keeps an icon view for
            // SetSelected to recolour.
            View icon = string.IsNullOrEmpty(menuItem.Icon) ? new Image() : await UiHelper.BuildImage(menuItem.Icon, ExternalApi.PictureAbsolutePath(menuItem.Icon), Aspect.AspectFit);
            icon.HorizontalOptions = LayoutOptions.Fill;
            icon.VerticalOptions = LayoutOptions.Fill;
            // The icon background follows the Info test in every application, Obdavio included.
            icon.BackgroundColor = pageType.Equals(PageType.Info) ? DesignStyleHelper.ConvertFromHex(currentDesignStyle.MenuCommon.ItemIconDisabledBackgroundColor) : DesignStyleHelper.ConvertFromHex(currentDesignStyle.MenuCommon.ItemIconBackgroundColor);
            itemContainer.Children.Add(icon, 0, 0);

            Label label = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.End,
                TextColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.MenuCommon.ItemTitleTextColor),
                Text = menuItem.Text,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = DesignStyleHelper.TextSizePlatform(currentDesignStyle.MenuCommon.ItemTitleTextSize, typeof(Label))
            };
            UiHelper.ApplyFontFamily(label, currentDesignStyle.MenuCommon.ItemTitleFont);
            itemContainer.Children.Add(label, 0, 1);

            // Info tiles get no tap handling, so they can never be selected.
            if (pageType != PageType.Info)
            {
                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += (a, b) => { TapGestureRecognizer_Tapped(this, new IntegerEventArgs(index)); };
                itemContainer.GestureRecognizers.Add(tapGestureRecognizer);
                // An SvgImage icon also gets the same action through its ClickedCommand, so a tap
                // on the icon selects the tile too.
                if (icon is SvgImage)
                {
                    (icon as SvgImage).ClickedCommand = new Command(() => { TapGestureRecognizer_Tapped(this, new IntegerEventArgs(index)); });
                }
            }

            // With borders on, the outer GridItemLayout carries the border colour and points at
            // the inner container, label and icon; without borders, the container points at
            // itself. Either way, SetSelected can recolour through ItemContainer, Label and Image.
            if (currentDesignStyle.MenuGrid.ItemBorderIsDisplayed)
            {
                var fullItemBorderLayout = new GridItemLayout {HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill, BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.MenuGrid.ItemBorderColor), Padding = currentDesignStyle.MenuGrid.ItemBorderSize};
                fullItemBorderLayout.Children.Add(itemContainer);
                fullItemBorderLayout.ItemContainer = itemContainer;
                fullItemBorderLayout.Label = label;
                fullItemBorderLayout.Image = icon;
                fullItem.Children.Add(fullItemBorderLayout, 0, 0);
                return fullItem;
            }

            itemContainer.ItemContainer = itemContainer;
            itemContainer.Label = label;
            itemContainer.Image = icon;
            fullItem.Children.Add(itemContainer, 0, 0);
            return fullItem;
        }

        /// <summary>
        /// Pops to the root and broadcasts the tapped entry unless the current carousel page
        /// reports it is busy. A missing page, or one that is not a ContentPageExtended, counts as
        /// not busy. Neither the pop nor the send is awaited.
        /// </summary>
        private static void MenuItemSelected(MenuEntry tappedItem)
        {
            var currentContentPage = NavigationState.CurrentCarouselPage as ContentPageExtended;
            if (currentContentPage == null || (currentContentPage != null && currentContentPage.IsPageBusy() == false))
            { 
                NavigationState.NavigationPage.PopToRootAsync();
                MessagingCenter.Send(new InternalEvent { Parameter = tappedItem }, "MenuEntrySelected");
            }
        }

        /// <summary>
        /// Static, so the open or closed state of the events strip is shared by all instances and
        /// survives rebuilding the page; it starts open.
        /// </summary>
        private static bool isPaneOpen = true;

        /// <summary>
        /// The tile highlighted last, or the home tile for Obdavio; null until the first selection.
        /// </summary>
        private GridItemLayout lastItemSelected;
        /// <summary>
        /// Moves the highlight from the previously selected tile to the tile at menu index `index`.
        /// It first restores the old tile's colours, but not when its container shows the disabled
        /// colour, so disabled tiles keep that colour. For Obdavio, index 0 is recorded as the
        /// last selection and then left unhighlighted.
        /// </summary>
        private void SetSelected(int index)
        {
            var isHome = index == 0 && LogicHelper.CurrentApplication == SpecificApplication.Obdavio;
            if (lastItemSelected != null && lastItemSelected.ItemContainer.BackgroundColor != DesignStyleHelper.ConvertFromHex(currentDesignStyle.MenuCommon.ItemDisabledBackgroundColor))
            {
                // With borders on, the coloured surface is the inner container and the outer
                // layout's colour is the border. Recolouring the outer layout would repaint the
                // border instead of the tile.
                // A tile with a background image has the image as an extra child of its wrapper,
                // and its container keeps no colour so the image shows through.
                var restoreColor = (lastItemSelected.Parent as Grid)?.Children.Count > 1 ? Color.Transparent : DesignStyleHelper.ConvertFromHex(currentDesignStyle.MenuCommon.ItemBackgroundColor);
                if (currentDesignStyle.MenuGrid.ItemBorderIsDisplayed)
                {
                    lastItemSelected.ItemContainer.BackgroundColor = restoreColor;
                }
                else
                {
                    lastItemSelected.BackgroundColor = restoreColor;
                }
                lastItemSelected.Label.BackgroundColor = restoreColor;
                lastItemSelected.Image.BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.MenuCommon.ItemIconBackgroundColor);
            }

            //compute position
            var rowsCount = (int) Math.Ceiling((double) NavigationState.MenuSelection.MenuItems.Count / currentDesignStyle.MenuGrid.ColumnCount);
            // BuildGrid adds tiles column by column (outer loop over columns, inner loop over
            // rows) and skips empty cells. A tile's position in menuGrid.Children is therefore not
            // its menu index. This code maps one to the other. Example with 4 items and 3 columns:
            // rowsCount is 2 and the child order is items 0, 3, 1, 2. For index 2, column is 2 and
            // computedIndex is 0 + 2*2 = 4. There are 6 - 4 = 2 empty cells, so the first column
            // with an empty cell is 3 - 2 = 1. Column 2 lies beyond it, so subtracting 2 - 1 = 1
            // gives child 3. For index 1, column 1 is not beyond it, so the result stays 2.
            var column = index % currentDesignStyle.MenuGrid.ColumnCount;
            var computedIndex = index / currentDesignStyle.MenuGrid.ColumnCount + column * rowsCount;
            // The empty cells are only in the last row, at its rightmost columns. Only columns
            // beyond the first column with an empty cell have fewer children before them, one
            // fewer per shorter column, so only those columns are corrected.
            if ((rowsCount * currentDesignStyle.MenuGrid.ColumnCount) > NavigationState.MenuSelection.MenuItems.Count && column > currentDesignStyle.MenuGrid.ColumnCount - (rowsCount * currentDesignStyle.MenuGrid.ColumnCount - NavigationState.MenuSelection.MenuItems.Count))
            {
                computedIndex -= column - (currentDesignStyle.MenuGrid.ColumnCount - (rowsCount * currentDesignStyle.MenuGrid.ColumnCount - NavigationState.MenuSelection.MenuItems.Count));
            }

            // The wrapper at the computed child position holds the tile as its last child, after
            // any background image.
            lastItemSelected = (menuGrid.Children[computedIndex] as Grid).Children.LastOrDefault() as GridItemLayout;

            if (isHome)
                return;

            if (currentDesignStyle.MenuGrid.ItemBorderIsDisplayed)
            {
                lastItemSelected.ItemContainer.BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.MenuCommon.ItemSelectedBackgroundColor);
            }
            else
            {
                lastItemSelected.BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.MenuCommon.ItemSelectedBackgroundColor);
            }
            lastItemSelected.Label.BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.MenuCommon.ItemSelectedBackgroundColor);
            // The icon gets its own selected colour, separate from the colour of the container and
            // label.
            lastItemSelected.Image.BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.MenuCommon.ItemIconSelectedBackgroundColor);
        }

        /// <summary>
        /// Reads child number index of the element tagged "co2.pictures" and returns its image
        /// source and legend. index must fall within Childs; the ?. only covers a null child, which
        /// gives a null path and a null legend. The banner icons use the legend as a link address.
        /// </summary>
        private (ImageSource, string) GetImageSourceLegendFromPicturePageIndex(int index)
        {
            var pictureContent = DataContentSearchHelper.GetDataContentPageElementFromTagName(LogicState.CurrentDataContent, "co2.pictures", false);
            var pictureElmt = pictureContent.Element;
            var image = pictureElmt.Childs[index]?.Image;
            var legend = pictureElmt.Childs[index]?.Legend;
            ImageSource imageSource = GetImageSource(image);
            return (imageSource, legend);
        }

        /// <summary>
        /// All "co2.pictures" image paths are resolved through UiHelper.GetImageSource.
        /// </summary>
        private ImageSource GetImageSource(string picturePath)
        {
            return UiHelper.GetImageSource(picturePath);
        }

        /// <summary>
        /// Grid used both for tiles and for border wrappers. Its three properties let SetSelected
        /// reach a tile's coloured container, label and icon whether or not a border wrapper sits
        /// around the tile.
        /// </summary>
        private class GridItemLayout : Grid
        {
            public GridItemLayout ItemContainer { get; set; }
            public View Image { get; set; }
            public Label Label { get; set; }
        }
    }
}
