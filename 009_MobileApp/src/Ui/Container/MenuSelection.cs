/*
 * Holds the menu and detail selection that the navigation pages bind to, and builds the
 * navigation-bar toolbar items for a content element. Setting CurrentMenuEntrySelected either
 * opens a non-PDF link page outside the app or stores the entry and rebuilds DetailItems. During
 * that rebuild the detail page's bindings are removed and then restored, so it rebinds to the
 * finished list and selection. The static helpers clear a page's bar, resolve the page actually on
 * screen and add items chosen from an element's tags, type, flags and design style. Before adding
 * an item, they remove any existing item with the same Text, so calling them again replaces items
 * instead of adding duplicates.
 */
using Xamarin.Essentials;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using MobileApp;
using MobileApp.Common;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Resources;
using MobileApp.Specific;
using MobileApp.Specific.Resources;
using MobileApp.Specific.Ui;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Navigation;
using MobileApp.Ui.Platform;
using MobileApp.Ui.ViewElement;

namespace MobileApp.Ui.Container
{
    /// <summary>
    /// Raises change notifications with explicit property names. The bindings that
    /// RefreshDetailEntries sets on the detail page ("DetailItems", "CurrentDetailEntrySelected",
    /// "BarTitle") depend on those names matching the properties here.
    /// </summary>
    public class MenuSelection : INotifyPropertyChanged
    {
        private const int TrueConstant = 1;

        private const int FalseConstant = 0;

        /// <summary>
        /// Set to TrueConstant by RefreshDetailEntries while a rebuild runs and reset in its
        /// finally block. Monitor locks are reentrant, so a nested call on the same thread can get
        /// past the lock, for example from a PropertyChanged handler raised during the rebuild.
        /// This flag is what makes that nested call skip the rebuild instead of editing DetailItems
        /// halfway through.
        /// </summary>
        private int detailsInModification = MenuSelection.FalseConstant;

        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableCollection<MenuEntry> MenuItems { get; set; }

        /// <summary>
        /// Toolbar items are identified by their Text. RemoveToolBarItem matches on it, and the
        /// favourite item's tap handler finds its own item by FavoriteToolBarItemName to swap the
        /// icon. Changing these strings changes which items replace each other.
        /// </summary>
        public const string FavoriteToolBarItemName = "FavoriteToolBarItem";
        public const string AddEventToolBarItemName = "AddEventToolBarItem";
        public const string ShareToolBarItemName = "ShareToolBarItem";
        public const string ARToolBarItemName = "ARToolBarItem";

        /// <summary>
        /// Only DetailItems is created here. MenuItems stays null until something assigns it.
        /// </summary>
        public MenuSelection()
        {
            this.DetailItems = new ObservableCollection<DetailEntry>();
        }

        /// <summary>
        /// Guards DetailItems and the current detail selection, so that Reset and
        /// RefreshDetailEntries never edit them at the same time.
        /// </summary>
        private object detailsLocker = new object();

        /// <summary>
        /// Empties the detail list and clears the detail selection under the lock. The selected
        /// menu entry is kept, and the in-modification flag is not consulted.
        /// </summary>
        public void Reset()
        {
            lock (this.detailsLocker)
            {
                this.DetailItems.Clear();
                this.CurrentDetailEntrySelected = null;
            }
        }

        public void LanguageChanged()
        {
        }

        /// <summary>
        /// The handler is copied to a local first, so a subscriber removed between the null check
        /// and the call cannot turn the invocation into a null call. CallerMemberName fills in the
        /// calling member's name when no argument is given. The callers in this class all pass
        /// names explicitly.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        MenuEntry currentMenuEntrySelected = null;
        /// <summary>
        /// The selected menu entry. Setting it drives the rebuild of DetailItems, and it is also
        /// read back by RefreshDetailEntries while that rebuild runs.
        /// </summary>
        public MenuEntry CurrentMenuEntrySelected
        {
            get
            {
                return this.currentMenuEntrySelected;
            }

            set
            {
                // Only Page entries look up a content page, using value.Position as an index into
                // FilteredPages. Other kinds, and null, pass a null page on to the rebuild.
                DataContentPage currentContentPage = value != null && value.MenuKind == MenuEntryKind.Page ? LogicState.CurrentDataContent.FilteredPages.ElementAt(value.Position) : null;

                // Pages whose element is a link are not shown inside the app unless they point to
                // a PDF. The comparison lowercases the URL first, so "Doc.PDF" also counts as a
                // PDF and falls through to normal selection.
                if (currentContentPage?.Element?.ElementType == ElementType.Link)
                {
                    string linkUrl = TelmerixHelper.FormatLink(currentContentPage.Element.Url);
                    if (!linkUrl.ToLower().EndsWith(".pdf"))
                    {
                        try
                        {
                            // After opening the link externally the setter returns below, leaving
                            // the previous selection in place and raising no notification.
                            TelmerixHelper.OpenUri(new Uri(linkUrl));
                        }
                        catch (Exception)
                        {
                            // The alert is not awaited. The setter returns while it is still
                            // showing.
                            NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, GlobalResources.InvalidUrlLink, GlobalResources.Ok);
                        }

                        return;
                    }
                }

                // Stored before the rebuild because RefreshDetailEntries reads
                // CurrentMenuEntrySelected to decide which detail entries to create.
                this.currentMenuEntrySelected = value;
                // An ArgumentException escaping the rebuild is dropped, so the change notification
                // below is still raised for the new selection.
                try
                {
                    this.RefreshDetailEntries(currentContentPage);
                }
                catch (ArgumentException)
                {
                }
                // Raised after the rebuild, so listeners reacting to the new menu entry already
                // see the rebuilt DetailItems.
                OnPropertyChanged("CurrentMenuEntrySelected");
            }
        }

        public ObservableCollection<DetailEntry> DetailItems { get; set; }

        DetailEntry currentDetailEntrySelected = null;
        /// <summary>
        /// The setter raises both notifications on every assignment, even when the value is
        /// unchanged. BarTitle is raised too because its result depends on whether a detail entry
        /// is selected.
        /// </summary>
        public DetailEntry CurrentDetailEntrySelected
        {
            get
            {
                return this.currentDetailEntrySelected;
            }
            set
            {
                this.currentDetailEntrySelected = value;
                OnPropertyChanged("CurrentDetailEntrySelected");
                OnPropertyChanged("BarTitle");
            }
        }
        /// <summary>
        /// Returns null when nothing is selected or no carousel page is found. Otherwise it uses
        /// the carousel page's Title, or the text for the selected entry's kind and position when
        /// that title is empty. The result goes through FormatBarTitle, or is an empty string when
        /// both sources are empty.
        /// </summary>
        public string BarTitle
        {
            get
            {
                if (this.currentDetailEntrySelected != null)
                {
                    string pageTitle = String.Empty;

                    // Follows the visible page chain: the navigation page's current page must be a
                    // MenuMainDetail, and its current page a MainDetailCommon. If any step is
                    // missing or of another type, the result is null and the getter returns null.
                    Page carouselCurrentPage = ((NavigationState.NavigationPage?.CurrentPage as MenuMainDetail)?.CurrentPage as MainDetailCommon)?.CarouselPage;
                    if (carouselCurrentPage != null)
                    {
                        pageTitle = carouselCurrentPage.Title;
                        if (string.IsNullOrEmpty(pageTitle))
                        {
                            // Fallback title built from the selected entry's kind and position.
                            pageTitle = DetailEntry.DetailEntryKindText(this.currentDetailEntrySelected.Kind, this.currentDetailEntrySelected.Position);
                        }
                    }
                    else
                    {
                        return null;
                    }
                    if (!string.IsNullOrEmpty(pageTitle))
                    {
                        return UiHelper.FormatBarTitle(pageTitle);
                    }

                    return string.Empty;
                }
                return null;
            }
        }

        /// <summary>
        /// Swaps the detail list for the selected menu entry. It adds all new entries after the old
        /// ones, then removes the old ones from the front, so the list is never empty mid-swap.
        /// Example: two old entries and a carousel with three children gives five entries, then two
        /// removals at index 0 leave the three new ones.
        /// </summary>
        private void RefreshDetailEntries(DataContentPage contentPage)
        {
            if (currentMenuEntrySelected == null)
            {
                // Nothing is rebuilt without a selected menu entry, so the existing list and
                // selection stay as they are.
                return;
            }

            lock (detailsLocker)
            {
                // Exchange sets the flag and returns its previous value. Only a caller that finds
                // FalseConstant performs the rebuild; any other call returns without changes.
                if (Interlocked.Exchange(ref detailsInModification, TrueConstant) == FalseConstant)
                {
                    // Records that the bindings were removed, so the finally block knows it must
                    // restore them even when the rebuild throws.
                    bool refreshRequired = false;
                    try
                    {
                        if (NavigationState.DetailPage != null)
                        {
                            // Bindings are removed and the items source and selection are nulled
                            // first, so the detail page does not follow the collection through
                            // each intermediate Add and RemoveAt.
                            NavigationState.DetailPage.RemoveBinding(MultiPage<ContentPage>.ItemsSourceProperty);
                            NavigationState.DetailPage.RemoveBinding(MultiPage<ContentPage>.SelectedItemProperty);
                            NavigationState.DetailPage.RemoveBinding(Page.TitleProperty);
                            NavigationState.DetailPage.ItemsSource = null;
                            NavigationState.DetailPage.SelectedItem = null;
                            refreshRequired = true;
                        }

                        // Captured before anything is added. This is the number of old entries to
                        // remove from the front afterwards.
                        int oldCount = this.DetailItems.Count;

                        if(Device.RuntimePlatform == Device.UWP)
                        {
                            // Add first entry for UWP because it display duplicated entries
                            this.DetailItems.Add(new DetailEntry(DetailEntryKind.Menu));
                        }

                        // Parameters and Demo menu entries each get a single entry of their own
                        // kind, without looking at a content page.
                        if (this.CurrentMenuEntrySelected.MenuKind == MenuEntryKind.Parameters)
                        {
                            this.DetailItems.Add(new DetailEntry(DetailEntryKind.Parameters));
                        }
                        else if (this.CurrentMenuEntrySelected.MenuKind == MenuEntryKind.Demo)
                        {
                            this.DetailItems.Add(new DetailEntry(DetailEntryKind.Demo));
                        }
                        else if (contentPage.PageType.HasValue &&
                            (contentPage.PageType.Value == PageType.Normal || contentPage.PageType.Value == PageType.News || contentPage.PageType.Value == PageType.Favorites ||
                             contentPage.PageType.Value == PageType.CreateNotification || contentPage.PageType.Value == PageType.NotificationCategories))
                        {
                            // In left-menu navigation a carousel page gets one Normal entry per
                            // child, with positions 0, 1, 2 and so on, because index starts at -1
                            // and is pre-incremented. With no children nothing is added here, and
                            // on non-UWP platforms ElementAt(0) below then throws and the error is
                            // logged.
                            if (LogicState.CurrentDataContent.NavigationType == CommonConst.NavigationTypeLeftMenu &&
                                contentPage.Element != null && 
                                contentPage.Element.ElementType.HasValue && contentPage.Element.ElementType.Value == ElementType.Carousel)
                            {
                                int index = -1;
                                foreach (DataContentPageElement childElement in contentPage.Element.Childs)
                                {
                                    this.DetailItems.Add(new DetailEntry(DetailEntryKind.Normal, ++index));
                                }
                            }
                            else
                            {
                                // Notification category pages pass an explicit position 0. The
                                // other listed page types use the constructor's default position.
                                if (contentPage.PageType.Value == PageType.NotificationCategories)
                                {
                                    this.DetailItems.Add(new DetailEntry(DetailEntryKind.Normal, 0));
                                }
                                else
                                {
                                    this.DetailItems.Add(new DetailEntry(DetailEntryKind.Normal));
                                }
                            }
                        }
                        else
                        {
                            // Empty content !

                            this.DetailItems.Add(new DetailEntry(DetailEntryKind.Empty));
                        }

                        // Removing at index 0 oldCount times deletes exactly the entries that
                        // existed before the rebuild and keeps the newly appended ones.
                        for (int i = 0; i < oldCount; i++)
                        {
                            this.DetailItems.RemoveAt(0);
                        }

                        if(Device.RuntimePlatform == Device.UWP)
                        {
                            // Skip first entry for UWP because it display duplicated entries

                            if (this.DetailItems != null && this.DetailItems.Count > 1)
                            {
                                // On UWP, index 1 is the first real entry after the Menu
                                // placeholder added at the start. With one entry or fewer, the
                                // selection is cleared.
                                this.CurrentDetailEntrySelected = this.DetailItems.ElementAt(1);
                            }
                            else
                            {
                                this.CurrentDetailEntrySelected = null;
                            }
                        }
                        else
                        {
                            // On other platforms the first new entry becomes the selection. This
                            // raises both notifications while the page bindings are still
                            // detached.
                            this.CurrentDetailEntrySelected = this.DetailItems.ElementAt(0);
                        }
                        

                        if (NavigationState.DetailPage != null)
                        {
                            // The title is refreshed explicitly because the Title binding is only
                            // reattached in the finally block.
                            NavigationState.DetailPage.RefreshPageTitle();
                        }
                    }
                    catch (Exception exc)
                    {
                        // Any failure in the rebuild is logged and not rethrown, so callers
                        // continue with whatever state the list was left in.
                        Logger.LogError(exc);
                    }
                    finally
                    {
                        if (refreshRequired)
                        {
                            // The binding paths are resolved against the detail page's binding
                            // context and must match the property names of this class. The
                            // selected item binds two-way, so a swipe on the page writes back to
                            // CurrentDetailEntrySelected.
                            NavigationState.DetailPage.SetBinding(MultiPage<ContentPage>.ItemsSourceProperty, new Binding("DetailItems"));
                            NavigationState.DetailPage.SetBinding(MultiPage<ContentPage>.SelectedItemProperty, new Binding("CurrentDetailEntrySelected", BindingMode.TwoWay));
                            NavigationState.DetailPage.SetBinding(Page.TitleProperty, new Binding("BarTitle"));
                        }

                        // Reset in finally so that a rebuild that threw does not block every later
                        // rebuild.
                        detailsInModification = FalseConstant;
                    }
                }
            }
        }

        public void RefreshToolBarItems()
        {
            // Uses the app's navigation page as the target.
            RefreshToolBarItems(NavigationState.NavigationPage);
        }

        public static void RefreshToolBarItems(Page page)
        {
            // Clearing runs before the null check because ClearToolBars ignores a null page
            // itself. It also resets the back button title to empty, which the custom text below
            // may override.
            MenuSelection.ClearToolBars(page);

            if (page == null)
            {
                return;
            }

            if (SpecificUiConstants.CustomBackButtonText != null)
            {
                NavigationPage.SetBackButtonTitle(page, SpecificUiConstants.CustomBackButtonText);
            }

            ContentPageExtended currentPage = null;

            // Resolves the page whose toolbar items are shown. A MenuMainDetail contributes its
            // current page; any other page is used directly when it is a ContentPageExtended.
            MenuMainDetail menuMainDetail = page as MenuMainDetail;
            if (menuMainDetail != null)
            {
                currentPage = menuMainDetail.CurrentPage as ContentPageExtended;
            }
            else
            {
                currentPage = page as ContentPageExtended;
            }

            // When the resolved page is a MainDetailCommon, its carousel page provides the items
            // instead. If that carousel page is not a ContentPageExtended, nothing is displayed.
            if (currentPage as MainDetailCommon != null)
            {
                currentPage = (currentPage as MainDetailCommon).CarouselPage as ContentPageExtended; 
            }

            if (currentPage != null)
            {
                currentPage.DisplayPageToolBarItems();
            }
        }

        public static void AddDemoToolBarItem(Page page)
        {
            // Added only for demo account apps whose demo application setting is other than 4.
            if(LogicHelper.IsDemoApplication &&
                Settings.CurrentDemoApplication != 4 &&
                Settings.IsAccountApp
                )
            {
                ToolbarItem resetDemoAccountToolBarItem = new ToolbarItem(
                                                               SpecificResourcesAccessor.GetString("Refresh"),
                                                               PlatformHelper.PictureName(
                                                                   "refresh",
                                                                   "refresh",
                                                                   "refresh_wp",
                                                                   DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar.BackgroundColor)
                                                               ),
                                                               () =>
                                                               {
                                                                   // Clearing the saved account and content version
                                                                   // before reloading makes the main page start again
                                                                   // without them. The pop to root is started without
                                                                   // being awaited before the reload.
                                                                   Settings.Account = null;
                                                                   Settings.DataContentVersion = null;
                                                                   Device.BeginInvokeOnMainThread(() =>
                                                                   {
                                                                       NavigationState.NavigationPage.PopToRootAsync();
                                                                       ((App)Application.Current).ReloadMainPage();
                                                                   });
                                                               }
                                                               , ToolbarItemOrder.Primary);
                // Any existing item with the same text is removed first, so repeated calls leave a
                // single refresh item.
                MenuSelection.RemoveToolBarItem(page, resetDemoAccountToolBarItem.Text);
                page.ToolbarItems.Add(resetDemoAccountToolBarItem);
            }
        }

        /// <summary>
        /// Adds items in a fixed order: code reader, web refresh, external browser, favourite,
        /// calendar event, share, AR or street view, the app-specific map or calendar, the title
        /// icon, and then the visible page's own custom items. Existing items are not cleared here;
        /// only items sharing a Text are replaced. A null element adds nothing.
        /// </summary>
        public static void AddNecessaryToolBarItem(ContentPageExtended contentPageExtendedCaller, Page page, DataContentPageElement dataContentPageElement, bool afterChildPop)
        {
            if (dataContentPageElement == null)
            {
                return;
            }

            ToolbarItem favoriteToolBarItem = null;

            // The bar background colour, passed to PictureName with each icon name.
            Xamarin.Forms.Color barColor = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar.BackgroundColor);

            if (dataContentPageElement != null && dataContentPageElement.Tags != null)
            {
                // Any tag starting with the code-reader prefix adds the item. Only the first such
                // tag is parsed when the item is tapped.
                if (dataContentPageElement.Tags.Where((t) => t.StartsWith("toolbarcodereader.")).Count() > 0)
                {
                    ToolbarItem codeReaderToolBarItem = new ToolbarItem(
                                                               SpecificResourcesAccessor.GetString("CoderReader"),
                                                               PlatformHelper.PictureName(
                                                                   "codereader",
                                                                   "codereader",
                                                                   "codereader",
                                                                   DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar.BackgroundColor)
                                                               ),
                                                               async () =>
                                                               {
                                                                   Device.BeginInvokeOnMainThread(async () =>
                                                                   {
                                                                       // The tag is split on dots with empty parts dropped,
                                                                       // so "toolbarcodereader.12.34" yields the segments
                                                                       // "toolbarcodereader", "12" and "34". The second
                                                                       // segment must be an integer page id.
                                                                       string[] tagCodeReaderEntries = dataContentPageElement.Tags.Where((t) => t.StartsWith("toolbarcodereader.")).FirstOrDefault().Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

                                                                       int pageIdFromTag = Convert.ToInt32(tagCodeReaderEntries[1]);
                                                                       // Defaults to -1 when the tag has no third segment,
                                                                       // for example "toolbarcodereader.12".
                                                                       int pageIdAfterScanFromTag = -1;
                                                                       if(tagCodeReaderEntries.Length >= 3)
                                                                       {
                                                                           pageIdAfterScanFromTag = Convert.ToInt32(tagCodeReaderEntries[2]);
                                                                       }

                                                                     // exists ?
                                                                     DataContentBasePageOrElement result = DataContentSearchHelper.GetDataContentPageElementFromId(LogicState.CurrentDataContent, pageIdFromTag);
                                                                       // The target opens only if the id is found. A found
                                                                       // element is used directly; otherwise the element of
                                                                       // a found page is used.
                                                                       if (result != null && result.PageOrElementFound)
                                                                       {
                                                                           Page targetPage = null;
                                                                           if (result.Element != null)
                                                                           {
                                                                               targetPage = PageManager.CreatePageElement(null, PageType.Normal, result.Element, null, true, false, PageAnimationType.Default);
                                                                           }
                                                                           else if (result.Page != null && result.Page.Element != null)
                                                                           {
                                                                               targetPage = PageManager.CreatePageElement(null, PageType.Normal, result.Page.Element, null, true, false, PageAnimationType.Default);
                                                                           }

                                                                           if (targetPage != null)
                                                                           {
                                                                               // Stored in a static before the push, so the page
                                                                               // being pushed can read the page id to open after a
                                                                               // scan.
                                                                               BarecodeReaderElement.ForcePageIdAfterScan = pageIdAfterScanFromTag;
                                                                               await NavigationState.NavigationPage.Navigation.PushAsync(targetPage);
                                                                           }
                                                                       }
                                                                   });
                                                               }
                                                               , ToolbarItemOrder.Primary);
                    MenuSelection.RemoveToolBarItem(page, codeReaderToolBarItem.Text);
                    page.ToolbarItems.Add(codeReaderToolBarItem);
                }
            }

            // Url
            if (dataContentPageElement.ElementType == ElementType.Url && !string.IsNullOrEmpty(dataContentPageElement.Url))
            {
                // refresh
                if (dataContentPageElement.RefreshToolBar)
                {
                    ToolbarItem refreshToolBarItem = new ToolbarItem(
                                                           SpecificResourcesAccessor.GetString("Refresh"),
                                                           PlatformHelper.PictureName(
                                                               "reload",
                                                               "reload",
                                                               "reload_wp",
                                                               DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar.BackgroundColor)
                                                           ),
                                                           () =>
                                                           {
                                                               Device.BeginInvokeOnMainThread(() =>
                                                               {
                                                                   // The reload is requested through MessagingCenter,
                                                                   // so it reaches whatever has subscribed to
                                                                   // "ReloadWebUrl", not a specific page.
                                                                   MessagingCenter.Send<InternalEvent>(new InternalEvent() { Parameter = null }, "ReloadWebUrl");
                                                               });
                                                           }
                                                           , ToolbarItemOrder.Primary);
                    MenuSelection.RemoveToolBarItem(page, refreshToolBarItem.Text);
                    page.ToolbarItems.Add(refreshToolBarItem);
                }

                // external browser
                if (!dataContentPageElement.HideExternalBrowserToolBar)
                {
                    ToolbarItem externalBrowserToolBarItem = new ToolbarItem(
                                                           GlobalResources.ExternalBrowser,
                                                           PlatformHelper.PictureName(
                                                               "browser",
                                                               "browser",
                                                               "browser_wp",
                                                               barColor
                                                           ),
                                                           () =>
                                                           {
                                                               // The analytics event is tracked before the open
                                                               // attempt, so it is recorded even when the URL turns
                                                               // out to be invalid.
                                                               UiHelper.TrackAnalyticsEvent(AnalyticsEvent.Category.NavigationBarAction, AnalyticsEvent.EventName.NavigationBarAction.OpenBrowser, "Url: " + dataContentPageElement.UrlFormatted);

                                                               try
                                                               {
                                                                   // A value that Uri cannot parse throws here and is
                                                                   // shown to the user as an invalid-link alert.
                                                                   TelmerixHelper.OpenUri(new Uri(dataContentPageElement.UrlFormatted));
                                                               }
                                                               catch (Exception)
                                                               {
                                                                   NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, GlobalResources.InvalidUrlLink, GlobalResources.Ok);
                                                               }
                                                           }
                                                           , ToolbarItemOrder.Primary);
                    MenuSelection.RemoveToolBarItem(page, externalBrowserToolBarItem.Text);
                    page.ToolbarItems.Add(externalBrowserToolBarItem);
                }
            }

            // Favorites
            if (LogicState.CurrentDataContent.FavoriteEnabled)
            {
                // Favorites can't be added to a favorite element, a quiz, a quiz question or a quiz answer
                if (
                    dataContentPageElement.ElementSubType != ElementSubType.Favorite &&
                    dataContentPageElement.ElementType != ElementType.Quiz && dataContentPageElement.ElementType != ElementType.QuizQuestion &&
                    dataContentPageElement.ElementType != ElementType.QuizAnswer
                    )
                {
                    // Fav in first level
                    if (DataContentSearchHelper.GetHierarchyDepthFromId(LogicState.CurrentDataContent, dataContentPageElement.Id) > 0)
                    {
                        // Read once when the item is built. The closure below flips this flag
                        // after each tap, so the icon and the add or remove action alternate
                        // without querying FavoritesHandler again. Example: not yet a favourite,
                        // first tap adds and shows the full star, second tap removes.
                        bool favoritesAlreadyAdded = FavoritesHandler.IsFavoriteAlreadyAdded(dataContentPageElement.Id);
                        string favoritesAddedIconImage = PlatformHelper.PictureName("star_full", "star_full", "star_full_wp", barColor);
                        string favoritesNotAddedIconImage = PlatformHelper.PictureName("star_empty", "star_empty", "star_empty_wp", barColor);

                        favoriteToolBarItem = new ToolbarItem(
                                                               MenuSelection.FavoriteToolBarItemName,
                                                               favoritesAlreadyAdded ? favoritesAddedIconImage : favoritesNotAddedIconImage,
                                                               () =>
                                                               {
                                                                   if (favoritesAlreadyAdded)
                                                                   {
                                                                       FavoritesHandler.RemoveFromFavorites(dataContentPageElement.Id);
                                                                       UiHelper.TrackAnalyticsEvent(AnalyticsEvent.Category.NavigationBarAction, AnalyticsEvent.EventName.NavigationBarAction.RemoveFromFavorite, string.Format("Id: {0}", dataContentPageElement.Id));
                                                                       // The item is found on the app's navigation page by
                                                                       // its Text, and First() requires it to be there when
                                                                       // tapped.
                                                                       NavigationState.NavigationPage.ToolbarItems.Where((ti) => ti.Text == MenuSelection.FavoriteToolBarItemName).First().Icon = favoritesNotAddedIconImage;
                                                                   }
                                                                   else
                                                                   {
                                                                       FavoritesHandler.AddToFavorites(dataContentPageElement.Id);
                                                                       UiHelper.TrackAnalyticsEvent(AnalyticsEvent.Category.NavigationBarAction, AnalyticsEvent.EventName.NavigationBarAction.AddToFavorite, string.Format("Id: {0}", dataContentPageElement.Id));
                                                                       NavigationState.NavigationPage.ToolbarItems.Where((ti) => ti.Text == MenuSelection.FavoriteToolBarItemName).First().Icon = favoritesAddedIconImage;
                                                                   }
                                                                   favoritesAlreadyAdded = !favoritesAlreadyAdded;
                                                               }
                                                               , ToolbarItemOrder.Primary);
                        MenuSelection.RemoveToolBarItem(page, favoriteToolBarItem.Text);
                        page.ToolbarItems.Add(favoriteToolBarItem);
                    }
                }
            }

            // Event
            if (dataContentPageElement.AddInCalendarEnabled)
            {
                // Tapping collects every child with dates, then the element itself if it has
                // dates. It asks the user for confirmation and checks calendar-write permission
                // before inserting anything.
                ToolbarItem eventToolBarItem = new ToolbarItem(
                                                               MenuSelection.AddEventToolBarItemName,
                                                               PlatformHelper.PictureName("calendar", "calendar", "calendar_wp", barColor),
                                                               async () =>
                                                               {
                                                                   // Check to find any date
                                                                   List<DataContentPageElement> dataContentList = new List<DataContentPageElement>();
                                                                   if ((dataContentPageElement.Childs != null) && (dataContentPageElement.Childs.Count() > 0))
                                                                   {
                                                                       for (int childRow = 0; childRow < dataContentPageElement.Childs.Count(); childRow++)
                                                                       {
                                                                           DataContentPageElement child = dataContentPageElement.Childs[childRow];
                                                                           if ((child.Dates != null) && (child.Dates.Count() > 0))
                                                                           {
                                                                               dataContentList.Add(child);
                                                                           }
                                                                       }
                                                                   }
                                                                   if ((dataContentPageElement.Dates != null) && (dataContentPageElement.Dates.Count() > 0))
                                                                   {
                                                                       dataContentList.Add(dataContentPageElement);
                                                                   }

                                                                   if (dataContentList.Count() > 0)
                                                                   {
                                                                       if (await NavigationState.NavigationPage.DisplayAlert(null, GlobalResources.AskForAddEventCalendar, GlobalResources.Yes, GlobalResources.No))
                                                                       {
                                                                           if (await TelmerixHelper.CheckPermissions(new List<Xamarin.Essentials.Permissions.BasePlatformPermission>() { new Xamarin.Essentials.Permissions.CalendarWrite() }))
                                                                           {
                                                                               // Null dates are skipped, both when sizing the array
                                                                               // here and when filling it below, so the counts
                                                                               // match. Example: a child with dates [d1, null] and
                                                                               // the element with [d2] gives two events, in that
                                                                               // order.
                                                                               int countDates = 0;
                                                                               for (int dataCounter = 0; dataCounter < dataContentList.Count(); dataCounter++)
                                                                               {
                                                                                   foreach (DataContentDate dataContentDate in dataContentList.ElementAt(dataCounter).Dates)
                                                                                   {
                                                                                       if (dataContentDate != null)
                                                                                       {
                                                                                           countDates++;
                                                                                       }
                                                                                   }
                                                                               }

                                                                               CalendarEvent[] calendarEvents = new CalendarEvent[countDates];
                                                                               int calendarIndex = 0;
                                                                               // The loop stops when every slot is filled, not when
                                                                               // the element list ends, because only non-null dates
                                                                               // take a slot.
                                                                               for (int dataCounter = 0; calendarIndex < calendarEvents.Length; dataCounter++)
                                                                               {
                                                                                   DataContentPageElement currentDataContent = dataContentList.ElementAt(dataCounter);

                                                                                   foreach (DataContentDate dataContentDate in currentDataContent.Dates)
                                                                                   {
                                                                                       if (dataContentDate != null)
                                                                                       {
                                                                                           // The description is the subtitle with the legend
                                                                                           // appended in parentheses when present, for example
                                                                                           // "Sub (Leg)".
                                                                                           calendarEvents[calendarIndex] = new CalendarEvent(currentDataContent.Title, currentDataContent.Subtitle + (string.IsNullOrEmpty(currentDataContent.Legend) ? string.Empty : " (" + currentDataContent.Legend + ")"), dataContentDate);
                                                                                           calendarIndex++;
                                                                                       }
                                                                                   }
                                                                               }

                                                                               if (DependencyService.Get<IDeviceHook>().InsertEventInCalendar(calendarEvents))
                                                                               {
                                                                                   // The logged count is the number of elements that
                                                                                   // had dates, not the number of events inserted.
                                                                                   UiHelper.TrackAnalyticsEvent(AnalyticsEvent.Category.NavigationBarAction, AnalyticsEvent.EventName.NavigationBarAction.AddToCalendar, string.Format("Id: {0} | Nb Events: {1}", dataContentPageElement.Id, dataContentList.Count));
                                                                                   await NavigationState.NavigationPage.DisplayAlert(null, GlobalResources.AddedEventCalendar, GlobalResources.Ok);
                                                                               }
                                                                           }
                                                                       }
                                                                   }
                                                               }
                                                               , ToolbarItemOrder.Primary);
                MenuSelection.RemoveToolBarItem(page, eventToolBarItem.Text);
                page.ToolbarItems.Add(eventToolBarItem);
            }

            // Share
            if (dataContentPageElement.ElementType == ElementType.Container || dataContentPageElement.ElementType == ElementType.Complex)
            {
                if (!string.IsNullOrEmpty(dataContentPageElement.Url))
                {
                    // The link is formatted once when the item is built. Every tap shares and logs
                    // that same value.
                    string formatedUrl = TelmerixHelper.FormatLink(dataContentPageElement.Url);
                    ToolbarItem shareToolBarItem = new ToolbarItem(
                                                               MenuSelection.ShareToolBarItemName,
                                                               PlatformHelper.PictureName("share", "share", "share_wp", barColor),
                                                               () =>
                                                               {
                                                                   ShareHandler.ShareThis(
                                                                       "ObvaDex",
                                                                       dataContentPageElement.DisplayText,
                                                                       formatedUrl
                                                                   );
                                                                   UiHelper.TrackAnalyticsEvent(AnalyticsEvent.Category.NavigationBarAction, AnalyticsEvent.EventName.NavigationBarAction.SharePage, string.Format("Id: {0} | Url: {1}", dataContentPageElement.Id, formatedUrl));
                                                               }
                                                               , ToolbarItemOrder.Primary);
                    MenuSelection.RemoveToolBarItem(page, shareToolBarItem.Text);
                    page.ToolbarItems.Add(shareToolBarItem);
                }
            }

            if (dataContentPageElement.AugmentedRealityEnabled || dataContentPageElement.StreetViewEnabled)
            {
                // Street view takes precedence: when both flags are set the web panorama page is
                // used, and its icon is shown.
                PageType augmentedRealityPageType = PageType.AR_camera;

                // street view ?
                if (dataContentPageElement.StreetViewEnabled)
                {
                    augmentedRealityPageType = PageType.AR_web;
                }

                ToolbarItem arToolBarItem = new ToolbarItem(
                                                               MenuSelection.ARToolBarItemName,
                                                               (augmentedRealityPageType == PageType.AR_web ?
                                                                    PlatformHelper.PictureName("panorama", "panorama", "panorama_wp", barColor) :
                                                                    PlatformHelper.PictureName("augmented_reality", "augmented_reality", "augmented_reality_wp", barColor)),
                                                               () =>
                                                               {
                                                                   List<DataContentPageElement> listRefElements = new List<DataContentPageElement>();
                                                                   DataContentSearchHelper.AddChildsElementToARList(augmentedRealityPageType, dataContentPageElement, listRefElements);
                                                                   // A synthetic container is built from the collected
                                                                   // child elements. It carries the source element's
                                                                   // street view reference and AR display limits to the
                                                                   // created page.
                                                                   DataContentPageElement customParentElement = new DataContentPageElement()
                                                                   {
                                                                       Type = (int)ElementType.Container,
                                                                       Subtype = (int)ElementSubType.None,
                                                                       Childs = listRefElements.ToArray(),
                                                                       StreetViewReference = dataContentPageElement.StreetViewReference,
                                                                       AugmentedRealityMaxDisplayedElements = dataContentPageElement.AugmentedRealityMaxDisplayedElements,
                                                                       AugmentedRealityDisplayRange = dataContentPageElement.AugmentedRealityDisplayRange
                                                                   };

                                                                   Page displayedPage = PageManager.CreatePageElement(null, augmentedRealityPageType, customParentElement, null, true, false, PageAnimationType.SlideFromRight);

                                                                   // Display page
                                                                   NavigationState.NavigationPage.Navigation.PushAsync(displayedPage);
                                                               }
                                                               , ToolbarItemOrder.Primary);
                MenuSelection.RemoveToolBarItem(page, arToolBarItem.Text);
                page.ToolbarItems.Add(arToolBarItem);
            }

            // Extra items apply only to one specific application. A tag with the places prefix
            // adds a map item; otherwise a tag with the today prefix adds a calendar item. Never
            // both.
            if (dataContentPageElement != null && LogicHelper.CurrentApplication == SpecificApplication.ObvaDex && dataContentPageElement.Tags != null)
            {
                // ObvaDex
                if (dataContentPageElement.Tags.Where((t) => t.StartsWith("obvadex.places")).Count() > 0)
                {
                    ToolbarItem mapToolBarItem = new ToolbarItem(
                                                               "Map",
                                                               PlatformHelper.PictureName(
                                                                   "mapicon",
                                                                   "mapicon",
                                                                   "mapicon_wp",
                                                                   DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar.BackgroundColor)
                                                               ),
                                                               () =>
                                                               {
                                                                   Device.BeginInvokeOnMainThread(() =>
                                                                   {
                                                                       // The map element is looked up by tag name on each
                                                                       // tap, not when the item is built.
                                                                       DataContentPageElement mapElement = DataContentSearchHelper.GetDataContentPageElementFromTagName(LogicState.CurrentDataContent, "obvadex.map").Element;
                                                                       Page mapPageElement = PageManager.CreatePageElement(null, PageType.Normal, mapElement, null, true, false, PageAnimationType.SlideFromRight);
                                                                       NavigationState.NavigationPage.Navigation.PushAsync(mapPageElement);
                                                                   });
                                                               }
                                                               , ToolbarItemOrder.Primary);
                    MenuSelection.RemoveToolBarItem(page, mapToolBarItem.Text);
                    page.ToolbarItems.Add(mapToolBarItem);
                }
                // ObvaDex
                else if (dataContentPageElement.Tags.Where((t) => t.StartsWith("obvadex.today")).Count() > 0)
                {
                    // Its Text "Calendar" differs from AddEventToolBarItemName, so this item and
                    // the add-event item can both appear without replacing each other.
                    ToolbarItem calendarToolbarItem = new ToolbarItem(
                                                               "Calendar",
                                                               PlatformHelper.PictureName(
                                                                   "calendar",
                                                                   "calendar",
                                                                   "calendar_wp",
                                                                   DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar.BackgroundColor)
                                                               ),
                                                               () =>
                                                               {
                                                                   Device.BeginInvokeOnMainThread(() =>
                                                                   {
                                                                       MessagingCenter.Send<InternalEvent>(new InternalEvent() { Parameter = null }, "CalendarToolbarSelected");
                                                                   });
                                                               }
                                                               , ToolbarItemOrder.Primary);
                    MenuSelection.RemoveToolBarItem(page, calendarToolbarItem.Text);
                    page.ToolbarItems.Add(calendarToolbarItem);
                }
            }

            // default navbar icon
            bool defaultNavbarIconEnabled = false;
            // Content-wide bar settings are the defaults. When the element has its own bar style,
            // all three values are replaced by it, including empty or zero ones.
            bool cancelDefaultNavbarIcon = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar.HideDefaultBarTitleIcon;
            string customNavbarIcon = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar.BarTitleIconImage;
            int customNavbarIconLinkedPage = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar.BarTitleIconLinkedPage;

            if (dataContentPageElement != null && dataContentPageElement.DesignStylePage != null && dataContentPageElement.DesignStylePage.Bar != null)
            {
                cancelDefaultNavbarIcon = dataContentPageElement.DesignStylePage.Bar.HideDefaultBarTitleIcon;
                customNavbarIcon = dataContentPageElement.DesignStylePage.Bar.BarTitleIconImage;
                customNavbarIconLinkedPage = dataContentPageElement.DesignStylePage.Bar.BarTitleIconLinkedPage;
            }

            // No icon is shown when the linked page id, compared by absolute value, equals the Id
            // of the page found as this element's parent. Example: linked -7 with parent page Id 7
            // shows no icon.
            DataContentBasePageOrElement dataContentIcon = DataContentSearchHelper.GetParentDataContentPageElementFromId(LogicState.CurrentDataContent, dataContentPageElement.Id);
            if (customNavbarIconLinkedPage != 0 &&
                    dataContentIcon != null && dataContentIcon.Page != null &&
                        Math.Abs(customNavbarIconLinkedPage) == dataContentIcon.Page.Id
                    )
            {
                defaultNavbarIconEnabled = false;
            }
            else
            {
                if (!string.IsNullOrEmpty(customNavbarIcon))
                {
                    defaultNavbarIconEnabled = true;
                }
                else
                {
                    // Display no default icon
                    if (String.IsNullOrEmpty(customNavbarIcon) && cancelDefaultNavbarIcon != false)
                    {
                        defaultNavbarIconEnabled = false;
                    }

                    // Display default icon
                    if (String.IsNullOrEmpty(customNavbarIcon) && cancelDefaultNavbarIcon == false)
                    {
                        // An empty icon that is not explicitly hidden falls back to the
                        // content-wide icon, and is shown only if that is non-empty.
                        customNavbarIcon = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar.BarTitleIconImage;
                        defaultNavbarIconEnabled = !String.IsNullOrEmpty(customNavbarIcon);
                    }
                }
            }

            if (defaultNavbarIconEnabled)
            {
                // A null path means the icon value was an invalid URL list, so no item is added.
                string toolbarIconPath = PickToolbarIconForPlatform(customNavbarIcon);
                if (!string.IsNullOrEmpty(toolbarIconPath))
                {
                    ToolbarItem toolbarIcon = new ToolbarItem(
                                                                   "btIcon",
                                                                   toolbarIconPath,
                                                                   () =>
                                                                   {
                                                                        // On click did we need to affect navigation to another page !
                                                                        if (customNavbarIconLinkedPage != 0)
                                                                       {
                                                                           // The tap only navigates when a linked page is
                                                                           // configured and that id exists in the current
                                                                           // content.
                                                                           Device.BeginInvokeOnMainThread(async () =>
                                                                           {
                                                                                // exists ?
                                                                                DataContentBasePageOrElement result = DataContentSearchHelper.GetDataContentPageElementFromId(LogicState.CurrentDataContent, customNavbarIconLinkedPage);
                                                                              if (result != null && result.PageOrElementFound)
                                                                              {
                                                                                  await NavigationHelper.FindAndPushMatchingPage(customNavbarIconLinkedPage);
                                                                              }
                                                                           });
                                                                       }
                                                                   }
                                                                       , ToolbarItemOrder.Primary
                                                               );
                    MenuSelection.RemoveToolBarItem(page, toolbarIcon.Text);
                    page.ToolbarItems.Add(toolbarIcon);
                }
            }

            // The visible page adds its own items last. It can be a plain ContentPageExtended, or
            // the carousel page inside a MenuMainDetail's MainDetailCommon. The caller's hook is
            // used only when the MenuMainDetail has no such carousel page.
            AnimationNavigationPageExtended extendedNavigationPage = page as AnimationNavigationPageExtended;
            if (extendedNavigationPage != null)
            {
                ContentPageExtended contentPageExtendedAdd = extendedNavigationPage.CurrentPage as ContentPageExtended;
                if (contentPageExtendedAdd != null)
                {
                    contentPageExtendedAdd.AddNecessaryToolBarItemCustom(page, dataContentPageElement);
                }
                else
                {
                    MenuMainDetail contentPageMainDetail = extendedNavigationPage.CurrentPage as MenuMainDetail;
                    if (contentPageMainDetail != null)
                    {
                        MainDetailCommon contentPageMainDetailCommonPageDetail = contentPageMainDetail.CurrentPage as MainDetailCommon;
                        if (contentPageMainDetailCommonPageDetail != null && contentPageMainDetailCommonPageDetail.CarouselPage != null)
                        {
                            contentPageExtendedAdd = contentPageMainDetailCommonPageDetail.CarouselPage as ContentPageExtended;
                            if (contentPageExtendedAdd != null)
                            {
                                contentPageExtendedAdd.AddNecessaryToolBarItemCustom(page, dataContentPageElement);
                            }
                        }
                        else
                        { 
                            if (contentPageExtendedCaller != null)
                            {
                                contentPageExtendedCaller.AddNecessaryToolBarItemCustom(page, dataContentPageElement);
                            }
                        }
                    }
                }
            }
        }

        public static string PickToolbarIconForPlatform(string iconImages)
        {
            string iconPath = iconImages;
            if (!string.IsNullOrEmpty(iconImages) && (iconImages.StartsWith("http://") || iconImages.StartsWith("https://")))
            {
                if (iconImages.Contains(";"))
                {
                    // A URL without a semicolon, or with fewer than four entries, yields null, and
                    // the caller then skips the icon.
                    string[] iconImageEntries = iconImages.Split(';');

                    // URL mode branding contains 4 files
                    if (iconImageEntries.Length >= 4)
                    {
                        // Android mode
                        if (Device.RuntimePlatform == Device.Android)
                        {
                            iconPath = iconImageEntries[0];
                        }
                        else
                        {
                            double mainDisplayDensity = DeviceDisplay.MainDisplayInfo.Density;
                            if (mainDisplayDensity >= 3d)
                            {
                                iconPath = iconImageEntries[3];
                            }
                            else if (mainDisplayDensity >= 2d)
                            {
                                iconPath = iconImageEntries[2];
                            }
                            else
                            {
                                iconPath = iconImageEntries[1];
                            }
                        }
                    }
                    else
                    {
                        // invalid
                        iconPath = null;
                    }
                }
                else
                {
                    // invalid
                    iconPath = null;
                }
            }
            else
            {
                // Empty and null values also reach here and are passed to PictureName for every
                // platform.
                iconPath = PlatformHelper.PictureName(iconImages, iconImages, iconImages, DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar.BackgroundColor));
            }

            return iconPath;
        }

        /// <summary>
        /// Uses the same index rule as the string overload and returns null for a null array or
        /// fewer than four entries. A chosen path without an http or https scheme is prefixed with
        /// a fixed base address; absolute URLs are returned unchanged.
        /// </summary>
        public static string PickToolbarIconForPlatform(string[] imageUrls)
        {
            string imagePath = null;
            if (imageUrls != null && imageUrls.Length >= 4)
            {
                // Android mode
                if (Device.RuntimePlatform == Device.Android)
                {
                    imagePath = imageUrls[0];
                }
                else
                {
                    double phoneDensity = DeviceDisplay.MainDisplayInfo.Density;
                    if (phoneDensity >= 3)
                    {
                        imagePath = imageUrls[3];
                    }
                    else if (phoneDensity >= 2)
                    {
                        imagePath = imageUrls[2];
                    }
                    else
                    {
                        imagePath = imageUrls[1];
                    }
                }
            }

            if(!string.IsNullOrEmpty(imagePath) && !imagePath.StartsWith("http:") && !imagePath.StartsWith("https:"))
            {
                imagePath = "https://content.example/" + imagePath;
            }

            return imagePath;
        }

        /// <summary>
        /// Removes only the first item whose Text matches. The loop stops right after RemoveAt,
        /// because removal shifts later items down. A null page is ignored.
        /// </summary>
        public static void RemoveToolBarItem(Page page, string toolBarItemName)
        {
            if (page != null)
            {
                for (int i = 0; i < page.ToolbarItems.Count(); i++)
                {
                    if (page.ToolbarItems[i].Text == toolBarItemName)
                    {
                        page.ToolbarItems.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        public static void ClearToolBars(Page page)
        {
            if (page != null)
            {
                // Removing from the last index down keeps the remaining indices valid during the
                // loop.
                for (int i = page.ToolbarItems.Count() - 1; i >= 0; i--)
                {
                    page.ToolbarItems.RemoveAt(i);
                }

                // The back button title is reset here, so callers that want custom text must set
                // it again afterwards, as RefreshToolBarItems does.
                NavigationPage.SetBackButtonTitle(page, String.Empty);
            }
        }
    }
}
