using CommunityToolkit.Mvvm.Messaging;
using Ical.Net;
using Ical.Net.DataTypes;
using Ical.Net.Proxies;
using Ical.Net.Serialization;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Common.Models;
using MobileApp.Logic;
using MobileApp.Logic.Helpers;
using MobileApp.PlatformsHooks;
using MobileApp.Specific.Translations;
using MobileApp.Specific.Ui;
using MobileApp.Translations;
using MobileApp.Ui.Elements;
using MobileApp.Ui.Helpers;
using MobileApp.Ui.Navigation.Events;
using MobileApp.Ui.Pages;
#if false // an alias nothing uses, of a type MAUI does not have
using Permission = Microsoft.Maui.ApplicationModel.Permission;
#endif
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace MobileApp.Ui.Navigation;

public class MenuSelection : INotifyPropertyChanged
{
    /// <summary>
    /// These names are also the Text of their toolbar items, and RemoveToolBarItem finds items by
    /// Text. So they must stay distinct from each other and from every other item's Text.
    /// </summary>
    public const string FavoriteToolBarItemName = "FavoriteToolBarItem";
    public const string AddEventToolBarItemName = "AddEventToolBarItem";
    public const string ShareToolBarItemName = "ShareToolBarItem";

    public event PropertyChangedEventHandler PropertyChanged;

    public ObservableCollection<MenuEntry> MenuItems { get; set; }

    private MenuEntry currentMenuEntrySelected;

    public MenuEntry CurrentMenuEntrySelected
    {
        get => currentMenuEntrySelected;
        set
        {
            // Only page-kind entries map to a page. Position indexes FilteredPages, so it must lie
            // inside that list. A null or non-page selection leaves currentEntry null.
            DataContentPage currentEntry =
                value != null && value.MenuKind == MenuEntryKind.Page
                    ? LogicState.CurrentDataContent.FilteredPages.ElementAt(value.Position)
                    : null;

            if (currentEntry?.Element?.ElementType == ElementType.Link)
            {
                string textUrl = TelmerixHelper.FormatLink(currentEntry.Element.Url);
                // A link that does not end in ".pdf" (case ignored) is opened outside the app and
                // returns early. The backing field, the message and PropertyChanged are then all
                // skipped, so the previous entry stays selected. PDF links fall through and are
                // selected like any page.
                if (!textUrl.ToLower().EndsWith(".pdf"))
                {
                    TelmerixHelper.OpenUriInMainThread(new Uri(textUrl));
                    return;
                }
            }
                
          
            
            // The old value is captured before the overwrite so the message can carry both
            // entries.
            MenuEntry oldValue = currentMenuEntrySelected;
            currentMenuEntrySelected = value;

            // Receivers get Tuple<old, new>. Old is null on the first selection. This message goes
            // out before PropertyChanged is raised.
            WeakReferenceMessenger.Default.Send(new InternalEvent(){ Parameter = new Tuple<MenuEntry, MenuEntry>(oldValue, currentMenuEntrySelected), Message = "MenuEntrySelected"  });
            
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Returns null when the navigation menu is not a MenuMainDetail. Returns an empty string when
    /// it is one but its page has no title, so callers can tell the two cases apart.
    /// </summary>
    public static string BarTitle
    {
        get
        {
            if (NavigationState.NavigationMenu?.CurrentPage is MenuMainDetail menuMain)
            {
                string title = menuMain.CurrentPage?.Title;
                if (!string.IsNullOrEmpty(title))
                    return UiHelper.FormatBarTitle(title);
                return string.Empty;
            }

            return null;
        }
    }

    public MenuSelection()
    {
    }

    public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName]string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// The page is redirected only in menu-drawer mode, at the root of the stack (at most one
    /// page), with a navigation menu present. On iOS only menu detail pages are redirected, to the
    /// menu's current page. On other platforms the menu page itself is used. In every other case
    /// the given page is returned, even if it is null.
    /// </summary>
    public static Page PageForToolbarItems(INavigation navigation, Page page)
    {
        Page pageToUse = page;
        
        if (navigation != null)
        {
            if (LogicState.CurrentDataContent?.NavigationType == NavigationType.MenuDrawer
                         && navigation.NavigationStack.Count <= 1
                         && NavigationState.NavigationMenu != null)
            {
                if (LogicHelper.IsCurrentPlatformiOS)
                {
                    if (page is ContentPageExtended contentPageExtended)
                    {
                        pageToUse = contentPageExtended.IsMenuDetailPage ? NavigationState.NavigationMenu.CurrentPage : page;
                    }
                    else
                    {
                        pageToUse = page;
                    }
                }
                else
                {
                    pageToUse = NavigationState.NavigationMenu;
                }
            }
        }

        return pageToUse;
    }

    /// <summary>
    /// Uses the same conditions as PageForToolbarItems, but always returns the menu's current page,
    /// whatever the platform. That page can be null.
    /// </summary>
    public static Page ActualTopPage(INavigation navigation, Page page)
    {
        Page pageToUse = page;
        
        if (navigation != null)
        {
            if (LogicState.CurrentDataContent?.NavigationType == NavigationType.MenuDrawer
                && navigation.NavigationStack.Count <= 1
                && NavigationState.NavigationMenu != null)
            {
                pageToUse = NavigationState.NavigationMenu?.CurrentPage;
            }
        }

        return pageToUse;
    }
    
    /// <summary>
    /// Items may sit on the page, on the redirected page or on the menu itself, so all three are
    /// cleared in drawer mode. Removal runs backwards so the remaining indices stay valid.
    /// </summary>
    public static void ClearToolBars(INavigation navigation, Page page)
    {
        if (page != null)
        {
            for (int i = page.ToolbarItems.Count - 1; i >= 0; i--)
            {
                page.ToolbarItems.RemoveAt(i);
            }
            // The back button title is reset here. RefreshToolBarItems sets the custom text again
            // afterwards.
            NavigationPage.SetBackButtonTitle(page, string.Empty);
        }

        if (LogicState.CurrentDataContent?.NavigationType == NavigationType.MenuDrawer && NavigationState.NavigationMenu != null)
        {
            Page tempPage = PageForToolbarItems(navigation, page);
            if (tempPage != null)
            {
                for (int i = tempPage.ToolbarItems.Count - 1; i >= 0; i--)
                {
                    tempPage.ToolbarItems.RemoveAt(i);
                }
            }
            
            for (int i = NavigationState.NavigationMenu.ToolbarItems.Count - 1; i >= 0; i--)
            {
                NavigationState.NavigationMenu.ToolbarItems.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Items are matched by Text. Only the first match is removed, once from the page and once from
    /// the menu, so duplicates beyond one survive a single call.
    /// </summary>
    public static void RemoveToolBarItem(Page page, string toolBarItemName)
    {
        if (page != null)
        {
            for (int i = 0; i < page.ToolbarItems.Count; i++) 
            {
                if (page.ToolbarItems[i].Text == toolBarItemName)
                {
                    page.ToolbarItems.RemoveAt(i);
                    break;
                }
            }
        }

        if (LogicState.CurrentDataContent?.NavigationType == NavigationType.MenuDrawer && NavigationState.NavigationMenu != null)
        {
            for (int i = 0; i < NavigationState.NavigationMenu.ToolbarItems.Count; i++)
            {
                if (NavigationState.NavigationMenu.ToolbarItems[i].Text == toolBarItemName)
                {
                    NavigationState.NavigationMenu.ToolbarItems.RemoveAt(i);
                    return;
                }
            }
        }
    }

    public static void RefreshToolBarItems(INavigation navigation, Page page)
    {
        // Clearing runs before the null check, so the menu's items are still cleared when page is
        // null.
        ClearToolBars(navigation, page);

        if (page == null)
            return;
        
        if (SpecificUiConstants.CustomBackButtonText != null)
        {
            NavigationPage.SetBackButtonTitle(page, SpecificUiConstants.CustomBackButtonText);
        }
        
        // For a Shell its current page is used. Pages that are not ContentPageExtended get no
        // items.
        ContentPageExtended currentPage = (page as Shell)?.CurrentPage as ContentPageExtended ?? page as ContentPageExtended;
        if (currentPage != null)
            currentPage.DisplayPageToolBarItems(navigation);
    }

    public static void AddDemoToolBarItem(INavigation navigation, Page page)
    {
        // Shown only in a demo account app whose demo is not PDCData.
        if (!LogicHelper.IsDemoApplication ||
            Settings.CurrentDemoApplication ==
            DemoApplication.PDCData ||
            !Settings.IsAccountApp)

            return;

        ToolbarItem barRefreshContent = new ToolbarItem(
            SpecificResourcesAccessor.GetString("Refresh"),
            PlatformHelper.PictureName("refresh",
                LogicState.CurrentDataContentNeverNull.DesignStyleSafe().PageDefault.Bar.BackgroundColor
                    .ConvertFromHex()),
            () =>
            {
                // Clearing the account and the content version makes the reload start from
                // scratch.
                Settings.Account = null;
                Settings.DataContentVersion = null;

                UiHelper.BeginInvokeOnMainThreadSafe(async () =>
                {
                    await navigation.PopToRootAsync();

                    // Clear DataContent
                    WeakReferenceMessenger.Default.Send(new InternalEvent()
                        { Parameter = false, Message = "ClearContentForReload" });

                    // The main page is reloaded one second after the clear message is sent.
                    await Task.Delay(1000);

                    ((App)Application.Current).ReloadMainPage(false);
                });            
            });
        
        // Removing by Text first keeps a repeated call from adding a second refresh button. This
        // button goes on the page itself, not through PageForToolbarItems.
        RemoveToolBarItem(page, barRefreshContent.Text);

        page.ToolbarItems.Add(barRefreshContent);
    }

    public static void AddNecessaryToolBarItem(INavigation navigation, ContentPageExtended contentPageExtendedCaller,
        DataContentPageElement dataContentPageElement, bool afterChildPop)
    {
        if (dataContentPageElement == null)
            return;

        // Every item below is added to this page, which in drawer mode can be the menu rather than
        // the caller.
        Page pageForToolbars = PageForToolbarItems(navigation, contentPageExtendedCaller);
        
        Color toolbarIconsColor = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar
            .BackgroundColor.ConvertFromHex();
        
        // Tag format: toolbarcodereader.{linked_page_id}.{return_page_id_optional}.
        // "toolbarcodereader.42.7" splits into ["toolbarcodereader", "42", "7"], giving linked id
        // 42 and return id 7. Only the first matching tag is read, and only when the button is
        // tapped.
        if (dataContentPageElement.Tags != null && 
            dataContentPageElement.Tags.Where(t => t.StartsWith("toolbarcodereader.")).Any())
        {
            ToolbarItem barCodeButton = new ToolbarItem(
                SpecificResourcesAccessor.GetString("CoderReader"),
                PlatformHelper.PictureName("codereader",
                    LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar.BackgroundColor
                        .ConvertFromHex()),
                () =>
                {
                    UiHelper.BeginInvokeOnMainThreadSafe(async () =>
                    {
                        // toolbarcodereader.{linked_page_id}.{return_page_id_optional}
                        var barCodePageLinkParam =
                            dataContentPageElement.Tags.Where(t => t.StartsWith("toolbarcodereader."))
                                .FirstOrDefault().Split(new char[]{'.'}, StringSplitOptions.RemoveEmptyEntries);

                        int dataContentPageLinkedId = Convert.ToInt32(barCodePageLinkParam[1]);
                        // -1 stands for no return page. It stays -1 when the tag has only two
                        // segments.
                        int returnDataContentPageElementId = -1;

                        if (barCodePageLinkParam.Length >= 3)
                            returnDataContentPageElementId = Convert.ToInt32(barCodePageLinkParam[2]);

                        var linkedPageElement = DataContentSearchHelper.GetDataContentPageElementFromId(LogicState.CurrentDataContent, dataContentPageLinkedId);
                        if (linkedPageElement != null && linkedPageElement.PageOrElementFound)
                        {
                            Page pageToShow = null;

                            // An element found directly is preferred over the element of a found
                            // page.
                            if (linkedPageElement.Element != null)
                            {
                                pageToShow = PageManager.CreatePageElement(navigation, null, PageType.Normal,
                                    linkedPageElement.Element);
                            }
                            else if (linkedPageElement.Page?.Element != null)
                            {
                                pageToShow = PageManager.CreatePageElement(navigation, null, PageType.Normal,
                                    linkedPageElement.Page.Element);
                            }

                            if (pageToShow != null)
                            {
                                // The return id is set only when a page was actually built, right
                                // before it is pushed.
                                BarecodeReaderElement.ForcePageIdAfterScan = returnDataContentPageElementId;
                                
                                await navigation.PushAsync(pageToShow);                                
                            }
                        }
                    });
                });
            
            RemoveToolBarItem(pageForToolbars, barCodeButton.Text);
            
            pageForToolbars.ToolbarItems.Add(barCodeButton);
        }
        
        if (dataContentPageElement.ElementType == ElementType.Url && !string.IsNullOrEmpty(dataContentPageElement.Url))
        {
            if (dataContentPageElement.RefreshToolBar)
            {
                ToolbarItem barReload = new ToolbarItem(
                    SpecificResourcesAccessor.GetString("Refresh"),
                    PlatformHelper.PictureName("reload",
                        LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar.BackgroundColor
                            .ConvertFromHex()),
                    () =>
                    {
                        UiHelper.BeginInvokeOnMainThreadSafe(() =>
                        {
                            WeakReferenceMessenger.Default.Send(new InternalEvent()
                                { Parameter = null, Message = "ReloadWebUrl" });
                        });
                    });
                
                RemoveToolBarItem(pageForToolbars, barReload.Text);
                
                pageForToolbars.ToolbarItems.Add(barReload);
            }

            if (!dataContentPageElement.HideExternalBrowserToolBar)
            {
                ToolbarItem barOpenBrowser = new ToolbarItem(
                    GlobalResources.ExternalBrowser,
                    PlatformHelper.PictureName("browser", toolbarIconsColor),
                    async () =>
                    {
                        UiHelper.TrackAnalyticsEvent(AnalyticsEvent.Category.NavigationBarAction, AnalyticsEvent.EventName.NavigationBarAction.OpenBrowser, $"Url: {dataContentPageElement.UrlFormatted}");
                        
                        // Both a malformed URL, which makes the Uri constructor throw, and a
                        // failure to open end in the same invalid-link alert.
                        try
                        {
                            await TelmerixHelper.OpenUri(new Uri(dataContentPageElement.UrlFormatted));
                        }
                        catch
                        {
                            await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError,
                                GlobalResources.InvalidUrlLink, GlobalResources.Ok);
                        }
                    });

                RemoveToolBarItem(pageForToolbars, barOpenBrowser.Text);
                
                pageForToolbars.ToolbarItems.Add(barOpenBrowser);
            }
        }

        if (LogicState.CurrentDataContent.FavoriteEnabled)
        {
            // Favourite elements and the quiz types never get a star.
            if (dataContentPageElement.ElementSubType != ElementSubType.Favorite &&
                dataContentPageElement.ElementType != ElementType.Quiz &&
                dataContentPageElement.ElementType != ElementType.QuizQuestion &&
                dataContentPageElement.ElementType != ElementType.QuizAnswer)
            {
                var hierarchyDepth = (DataContentSearchHelper.GetHierarchyDepthFromId(LogicState.CurrentDataContent, dataContentPageElement.Id),
                    LogicState.CurrentDataContent.FilteredLinkablePages?.Any(p => p.Element?.Id == dataContentPageElement.Id) == true ? PageOriginKind.FilteredLinkablePages : PageOriginKind.Normal);
                // The star appears when the first tuple item is above zero, or when the element
                // was found among the filtered linkable pages.
                if (hierarchyDepth.Item1 > 0 || hierarchyDepth.Item2 == PageOriginKind.FilteredLinkablePages)
                {
                    bool currentElementAlreadyAdded =
                        FavoritesHandler.IsFavoriteAlreadyAdded(dataContentPageElement.Id);
                
                    string currentStarFullyFilled = PlatformHelper.PictureName("star_full",
                        LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar.BackgroundColor
                            .ConvertFromHex());
                    string currentStarNotFilled = PlatformHelper.PictureName("star_empty",
                        LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar.BackgroundColor
                            .ConvertFromHex());

                    AddFavoriteToolbarIcon(pageForToolbars, dataContentPageElement.Id, currentElementAlreadyAdded, currentStarFullyFilled, currentStarNotFilled);
                }
            }
        }

        if (dataContentPageElement.AddInCalendarEnabled)
        {
            ToolbarItem barAddEvent = new ToolbarItem(
                AddEventToolBarItemName,
                PlatformHelper.PictureName("calendar",
                    LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar.BackgroundColor
                        .ConvertFromHex()),
                async () =>
                {
                    // Children that have dates come first, then the element itself, so the
                    // element's own events come after its children's.
                    List<DataContentPageElement> dataContentList = new List<DataContentPageElement>();

                    if (dataContentPageElement.Childs != null && dataContentPageElement.Childs.Length > 0)
                    {
                        foreach (var child in dataContentPageElement.Childs)
                        {
                            if (child.Dates != null && child.Dates.Length > 0)
                            {
                                dataContentList.Add(child);
                            }
                        }
                    }

                    if (dataContentPageElement.Dates != null && dataContentPageElement.Dates.Length > 0)
                    {
                        dataContentList.Add(dataContentPageElement);
                    }

                    if (dataContentList.Count > 0)
                    {
                        if (await NavigationState.NavigationPage.DisplayAlert(null,
                                GlobalResources.AskForAddEventCalendar, GlobalResources.Yes, GlobalResources.No))
                        {
                            // Non-null dates are counted first to size the array. The fill loop
                            // below applies the same null filter, so counter ends exactly at the
                            // array length. Two children with 2 and 1 non-null dates give 3
                            // events.
                            int eventsCount = 0;

                            for (int i = 0; i < dataContentList.Count; i++)
                            {
                                foreach (var itdates in dataContentList.ElementAt(i).Dates)
                                {
                                    if (itdates != null)
                                    {
                                        eventsCount++;
                                    }
                                }
                            }

                            var calendarEvent = new CalendarEvent[eventsCount];

                            int counter = 0;
                            int counterGeneral = 0;
                            while (counter < calendarEvent.Length)
                            {
                                var dataContent = dataContentList.ElementAt(counterGeneral);
                                foreach (DataContentDate itDates in dataContent.Dates)
                                {
                                    if (itDates != null)
                                    {
                                        // The id joins element and date ids: element 12 with
                                        // DateId 5 gives "12_5". The description is the subtitle,
                                        // followed by " (Legend)" only when a legend is set.
                                        calendarEvent[counter] = new CalendarEvent(
                                            (dataContent.Id.ToString() + "_" + itDates.DateId.ToString()),
                                            dataContent.Title,
                                            (dataContent.Subtitle +
                                             (String.IsNullOrEmpty(dataContent.Legend)
                                                 ? string.Empty
                                                 : (" (" + dataContent.Legend + ")"))),
                                            itDates);
                                        counter++;
                                    }
                                }

                                counterGeneral++;
                            }

                            // Android writes an .ics file and hands it to an external app. Other
                            // platforms insert the events through the device hook.
                            if (LogicHelper.IsCurrentPlatformAndroid)
                            {
                                var calendar = new Calendar();

                                foreach (var ce in calendarEvent)
                                {
                                    var endDateTime = ce.DateEnd;
                                    // An end earlier than the start becomes start plus one hour: a
                                    // 10:00 start with a 09:00 end gives 11:00. An end equal to
                                    // the start is kept.
                                    if (endDateTime < ce.Date)
                                        endDateTime = ce.Date.AddHours(1);
                                    
                                    calendar.Events.Add(new Ical.Net.CalendarComponents.CalendarEvent
                                    {
                                        Summary = ce.Title,
                                        Description = ce.Description,
                                        Start = new CalDateTime(ce.Date, true),
                                        End = new CalDateTime(endDateTime, true),
                                        Uid = "telmerix_" + 23 + "_" + ce.Id,
                                    });
                                }
                             
                                var serializedCalendar = new CalendarSerializer().SerializeToString(calendar);
                                var fileName = "telmerixevent.ics";
                                var popoverTitle = GlobalResources.CalendarEventsShare;
                                var file = Path.Combine(FileSystem.CacheDirectory, fileName);

                                // The file name is fixed, so each export replaces the previous
                                // file in the cache directory.
                                if (File.Exists(file))
                                    File.Delete(file);
                                
                                File.WriteAllText(file, serializedCalendar);
                                
                                UiHelper.BeginInvokeOnMainThreadSafe(async () =>
                                {
                                    // The MIME type is taken from the .ics extension of the file
                                    // name.
                                    string mimeType = MimeKit.MimeTypes.GetMimeType(file);
                                    
                                    await Launcher.Default.OpenAsync(new OpenFileRequest(popoverTitle, new ReadOnlyFile(file, mimeType)));
                                });
                            }
                            else
                            {
                                // The hook is called only if both calendar permissions are
                                // granted. The confirmation appears only if the hook also reports
                                // success.
                                if (await TelmerixHelper.CheckPermissions(new List<Permissions.BasePlatformPermission>(){ new Permissions.CalendarRead(), new Permissions.CalendarWrite() }, null)
                                    && DependencyService.Get<IDeviceHook>().InsertEventInCalendar(calendarEvent))
                                {
                                    await NavigationState.NavigationPage.DisplayAlert(null, GlobalResources.AddedEventCalendar, GlobalResources.Ok);
                                }
                            }
                        }
                    }
                });
            
            RemoveToolBarItem(pageForToolbars, barAddEvent.Text);
            
            pageForToolbars.ToolbarItems.Add(barAddEvent);
        }

        if (dataContentPageElement.ElementType == ElementType.Container ||
            dataContentPageElement.ElementType == ElementType.Complex)
        {
            if (!String.IsNullOrEmpty(dataContentPageElement.Url))
            {
                // The link is formatted once, when the button is built, and that value is shared
                // on every tap.
                string formatedUrl = TelmerixHelper.FormatLink(dataContentPageElement.Url);

                ToolbarItem barShareUrl = new ToolbarItem(
                    ShareToolBarItemName,
                    PlatformHelper.PictureName("share", toolbarIconsColor),
                    async () =>
                    {
                        await Share.Default.RequestAsync(new ShareTextRequest
                        {
                            Uri = formatedUrl,
                            Title = dataContentPageElement.DisplayText
                        });
                        
                        UiHelper.TrackAnalyticsEvent(AnalyticsEvent.Category.NavigationBarAction, AnalyticsEvent.EventName.NavigationBarAction.SharePage, $"Id: {dataContentPageElement.Id} | Url: {formatedUrl}");
                    });
                
                RemoveToolBarItem(pageForToolbars, barShareUrl.Text);

                pageForToolbars.ToolbarItems.Add(barShareUrl);
            }
        }
        
        //
        // Bar TOP ICON
        //
        bool isBarTitleIconUsed = false;
        // Defaults come from the content's design style. If the element has its own bar style, all
        // three values are replaced by it, empty ones included.
        bool hideDefaultTitleIcon = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar.HideDefaultBarTitleIcon;
        string barTitleIconImage = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar.BarTitleIconImage;
        int barTitleIconLinkedPage =
            LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar.BarTitleIconLinkedPage;

        if (dataContentPageElement != null &&
            dataContentPageElement.DesignStylePage != null &&
            dataContentPageElement.DesignStylePage.Bar != null)
        {
            hideDefaultTitleIcon = dataContentPageElement.DesignStylePage.Bar.HideDefaultBarTitleIcon;
            barTitleIconImage = dataContentPageElement.DesignStylePage.Bar.BarTitleIconImage;
            barTitleIconLinkedPage = dataContentPageElement.DesignStylePage.Bar.BarTitleIconLinkedPage;
        }

        var currentParentElement = DataContentSearchHelper.GetParentDataContentPageElementFromId(
            LogicState.CurrentDataContent, dataContentPageElement.Id);

        // The icon is hidden when the linked page id, by absolute value, equals the parent page's
        // id. A link of -15 under parent page 15 hides it.
        if (barTitleIconLinkedPage != 0 && currentParentElement != null && currentParentElement.Page != null && 
            Math.Abs(barTitleIconLinkedPage) == currentParentElement.Page.Id)
        {
            isBarTitleIconUsed = false;
        }
        else if (!String.IsNullOrEmpty(barTitleIconImage))
        {
            isBarTitleIconUsed = true;
        }
        else if (String.IsNullOrEmpty(barTitleIconImage) && hideDefaultTitleIcon != false)
        {
            isBarTitleIconUsed = false;
        }
        else if (String.IsNullOrEmpty(barTitleIconImage) && hideDefaultTitleIcon == false)
        {
            barTitleIconImage = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar.BarTitleIconImage;
            barTitleIconLinkedPage = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar.BarTitleIconLinkedPage;
            
            isBarTitleIconUsed = !String.IsNullOrEmpty(barTitleIconImage);
        }

        if (isBarTitleIconUsed)
        {
            string currentIconToUse = PickToolbarIconForPlatform(barTitleIconImage);

            // The picker returns null for a remote spec without four parts, and no icon is added
            // then.
            isBarTitleIconUsed = !String.IsNullOrEmpty(currentIconToUse);

            if (isBarTitleIconUsed)
            {
                ToolbarItem barIconTopColumn = new ToolbarItem(
                    "btIcon",
                    currentIconToUse,
                    () =>
                    {
                        // A zero link makes the icon purely decorative, and tapping it does
                        // nothing.
                        if (barTitleIconLinkedPage != 0)
                        {
                            UiHelper.BeginInvokeOnMainThreadSafe(async () =>
                            {
                                var dataContentPageElement = DataContentSearchHelper.GetDataContentPageElementFromId(LogicState.CurrentDataContent, barTitleIconLinkedPage);
                                if (dataContentPageElement != null && dataContentPageElement.PageOrElementFound)
                                {
                                    await NavigationHelper.FindAndPushMatchingPage(navigation,
                                        barTitleIconLinkedPage);
                                }
                            });
                        }
                    });
                
                RemoveToolBarItem(pageForToolbars, barIconTopColumn.Text);
                
                pageForToolbars.ToolbarItems.Add(barIconTopColumn);
            }
        }
        
        //
        // Other Toolbar Button
        contentPageExtendedCaller.AddNecessaryToolBarItemCustom(pageForToolbars, dataContentPageElement);
        
        ForceToolbarRefresh();
    }

    /// <summary>
    /// The starting icon follows the state at build time. Each tap checks the stored state again
    /// instead of alreadyAdded, toggles it and swaps the icon on the first item named
    /// FavoriteToolBarItemName on the captured page.
    /// </summary>
    private static void AddFavoriteToolbarIcon(Page pageForToolbars, int dataContentPageElementId, bool alreadyAdded, string addedIconImage,
        string notAddedIconImage)
    {
        ToolbarItem barFavorite = new ToolbarItem(
            FavoriteToolBarItemName,
            alreadyAdded ? addedIconImage : notAddedIconImage,
            () =>
            {
                if (FavoritesHandler.IsFavoriteAlreadyAdded(dataContentPageElementId))
                {
                    FavoritesHandler.RemoveFromFavorites(dataContentPageElementId);
                    UiHelper.TrackAnalyticsEvent(AnalyticsEvent.Category.NavigationBarAction, AnalyticsEvent.EventName.NavigationBarAction.RemoveFromFavorite, $"Id: {dataContentPageElementId}");

                    pageForToolbars.ToolbarItems.Where(ti => ti.Text == FavoriteToolBarItemName).First().IconImageSource = notAddedIconImage;
                }
                else
                {
                    FavoritesHandler.AddToFavorites(dataContentPageElementId);
                    UiHelper.TrackAnalyticsEvent(AnalyticsEvent.Category.NavigationBarAction, AnalyticsEvent.EventName.NavigationBarAction.AddToFavorite, $"Id: {dataContentPageElementId}");

                    pageForToolbars.ToolbarItems.Where(ti => ti.Text == FavoriteToolBarItemName).First().IconImageSource = addedIconImage;
                }

                ForceToolbarRefresh();
            });
        
        RemoveToolBarItem(pageForToolbars, barFavorite.Text);
        
        pageForToolbars.ToolbarItems.Add(barFavorite);
        
        ForceToolbarRefresh();
    }

    public static void ForceToolbarRefresh()
    {
    }

    private static void ForceToolbarRefreshTrigger()
    {
    }
    
    public static string PickToolbarIconForPlatform(string iconImages)
    {
        string toolBarIcon = null;
        
        if (!String.IsNullOrEmpty(iconImages) && (iconImages.StartsWith("http://") ||
            iconImages.StartsWith("https://")))
        {
            if (iconImages.Contains(';'))
            {
                var images = iconImages.Split(';');
                if (images.Length >= 4)
                {
                    if (LogicHelper.IsCurrentPlatformAndroid)
                    {
                        toolBarIcon = images[0];
                    }
                    else
                    {
                        if (DeviceDisplay.MainDisplayInfo.Density >= 3)
                        {
                            toolBarIcon = images[3];
                        }
                        else if (DeviceDisplay.MainDisplayInfo.Density >= 2)
                        {
                            toolBarIcon = images[2];
                        }
                        else
                        {
                            toolBarIcon = images[1];
                        }        
                    }
                }
            }
        }
        else
        {
            // Using local ICONS
            toolBarIcon = PlatformHelper.PictureName(iconImages,
                LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar.BackgroundColor
                    .ConvertFromHex());
        }

        return toolBarIcon;
    }
    
    /// <summary>
    /// Entry [0] is used on Android and entry [1] elsewhere, with no density choice. Fewer than
    /// four entries give null. A relative entry is prefixed with the content server base, and full
    /// http/https URLs are kept as they are.
    /// </summary>
    public static string PickToolbarIconForPlatform(string[] imageUrls)
    {
        string url = null;

        if (imageUrls != null && imageUrls.Length >= 4)
        {
            if (LogicHelper.IsCurrentPlatformAndroid)
            {
                url = imageUrls[0];
            }
            else
            {
                url = imageUrls[1];
            }
        }

        if (!String.IsNullOrEmpty(url) && 
            !url.StartsWith("http:") &&
            !url.StartsWith("https:"))
            url = "https://content-server.example/" + url;

        return url;
    }
}
