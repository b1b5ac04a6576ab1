/*
 * Turns content-page descriptions and menu entries into MAUI pages. CreatePageElement picks a page
 * class through an ordered chain of checks. The specific-page hook comes first, then the page
 * type, then the element type, then the menu.tabs tag. When none of these match, it falls back to
 * a scrolling or non-scrolling stack page, chosen by UseSimpleStackContentForElement.
 * CreatePageExtendedElement maps a menu entry either to a fixed parameters or demo page or, for
 * other kinds, to the filtered content page at the current menu selection, which it hands to
 * CreatePageElement. Both methods record an analytics view when a title is known, and link
 * elements are opened on the main thread as a side effect instead of being returned as a page.
 */
using Mopups.Pages;
using Newtonsoft.Json;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Logic;
using MobileApp.Logic.Helpers;
using MobileApp.Logic.Services;
using MobileApp.Specific;
using MobileApp.Specific.Common;
using MobileApp.Specific.Ui;
using MobileApp.Translations;
using MobileApp.Ui.Helpers;
using MobileApp.Ui.Navigation;
using MobileApp.Ui.PageElements;
using MobileApp.Ui.Popups;

namespace MobileApp.Ui.Pages
{
    /// <summary>
    /// Holds no state of its own; the Favorites branch and the menu default branch read
    /// LogicState.CurrentDataContent and NavigationState, so these must be loaded before those
    /// paths run.
    /// </summary>
    public static class PageManager
    {
        /// <summary>
        /// When forcePage is true, a null result is replaced by EmptyPage, so branches that build
        /// nothing still return a page; these are payment, share link, an opened external URL and
        /// an empty tabs list. With forcePage false those branches return null. news is used only
        /// by the News page, and contentPage only by the News page and the Favorites title
        /// fallback.
        /// </summary>
        public static Page CreatePageElement(INavigation navigation, DataContentPage contentPage, PageType pageType, DataContentPageElement element, DataContentPageElement[] news = null,
                                                    bool forcePage = true)
        {
            // title never reaches the page; it only decides whether an analytics view is tracked
            // and what it is called when element.Title is empty.
            string? title = null;

            Page? first = null;
            InitialPage.LoadingDebugLog("PageManager.CreatePageElement.BuildSpecificPage");
            (bool isSpecificPage, Page pagePrepared) = BuildSpecificPage(navigation, contentPage, element);
            InitialPage.LoadingDebugLog("PageManager.CreatePageElement.BuildSpecificPage isSpecificPage=" + isSpecificPage.ToString() + " pagePrepared=" + (pagePrepared != null).ToString());
            if (isSpecificPage)
            {
                first = pagePrepared;
            }
            else if (pageType == PageType.Payment)
            {
            }
            else if (pageType == PageType.News)
            {
                title = GlobalResources.News;
                first = new NewsContentPage(navigation, contentPage, element, news);
            }
            else if (pageType == PageType.Favorites)
            {
                title = GlobalResources.Favorites;

                // Favorites are shown as a synthetic element with Type and Subtype 8, whose
                // children come from FavoritesHandler styled with the app's default page style; it
                // is placed in a non-scrolling stack page.
                DesignStylePage designStylePage = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;
                DataContentPageElement elementFavorite = new DataContentPageElement() { Type = 8,
                                                                                        Subtype = 8,
                                                                                        Childs = FavoritesHandler.BuildPageElementFavoriteArray(designStylePage) };
                first = new SimpleStackPage(navigation, elementFavorite);

                // title may be null or contain the default Favorites
                if ((contentPage != null) && (string.IsNullOrEmpty(first.Title)))
                    first.Title = contentPage.Title;
            }
            else if (pageType == PageType.CreateNotification)
            {
                title = GlobalResources.CreateNotification;
                first = new CreateNotificationPage(navigation);
            }
            else if (pageType == PageType.NotificationCategories)
            {
                title = GlobalResources.ConfigureNotifications;
                first = new NotificationParametersPage(navigation);
            }
            else if ((pageType == PageType.Pdf))
            {
                first = new PDFPage(navigation, element);
            }
            else if ((element?.ElementType == ElementType.Container) || (element?.ElementType == ElementType.Complex))
            {
                // do we convert by removing complex ?
                if (ConvertComplexToSimple(element))
                    first = BuildDefaultPage(navigation, element.Childs![0], isConvertComplexToSimple: true, complexElement: element);
                else
                {
                    // Change the element type if shareLink at the top level
                    DataContentPageElement? localChild = element.Childs?.FirstOrDefault(c => (c.ElementType == ElementType.ShareLink) && ((c.Tags == null) || (!c.Tags.Any(t => t == "position.content"))));
                    // The first top-level share link not tagged position.content lends its Url and
                    // DisplayText to the container element itself, so ComplexStackPage sees them
                    // on the container; share links tagged position.content are left untouched.
                    if (localChild != null)
                    {
                        element.Url = localChild.Url;
                        element.DisplayText = localChild.DisplayText;
                    }
                    // Containers with several children, or whose single child does not need full
                    // height, are shown as a ComplexStackPage.
                    first = new ComplexStackPage(navigation, element);
                }
            }
            else if (element?.ElementType == ElementType.Carousel)
            {
                first = new SimpleStackPage(navigation, element);
            }
            else if (element?.ElementType == ElementType.Quiz)
                first = new QuizPage(navigation, element);
            else if (element?.ElementType == ElementType.Contact)
                first = new ContactPage(navigation, element);
            else if (element?.ElementType == ElementType.Form)
                first = new FormPage(navigation, element);
            else if (element?.ElementType == ElementType.Link)
            {
                title = "External Link";
                // After FormatLink, a URL ending in .pdf in any case (for example DOC.PDF) opens
                // an in-app PDF page. Any other URL is opened outside the app and this branch
                // yields no page.
                string url = TelmerixHelper.FormatLink(element.Url);
                if (url.ToLower().EndsWith(".pdf"))
                {
                    first = TelmerixHelper.BuildPDFPage(navigation, element.Id, element.DisplayText, url);
                }
                else
                {
                    {
                        // Fire-and-forget on the main thread: a malformed URL (the Uri constructor
                        // throws) or a failed open shows the invalid-link alert instead of
                        // propagating to the caller.
                        UiHelper.BeginInvokeOnMainThreadSafe(async () =>
                            {
                                try
                                {
                                    await TelmerixHelper.OpenUri(new Uri(url));
                                }
                                catch (Exception)
                                {
                                    await NavigationState.NavigationPage!.DisplayAlert(GlobalResources.GeneralError, GlobalResources.InvalidUrlLink, GlobalResources.Ok);
                                }
                            });
                    }
                }
            }
            else if (element?.ElementType == ElementType.ShareLink)
            {
            }
            else if ((element != null) && (element.Tags != null) && (element.Tags.Where(t => t == "menu.tabs").Any()))
            {
                // Childs must be non-null here. With zero children no page is built; otherwise the
                // tabs are built from the first child only. Because this test comes after the Link
                // and ShareLink checks, a link tagged menu.tabs is still handled as a link.
                if (element.Childs.Length == 0)
                {
                    // No pages to display
                }
                else
                    first = new NavigationTabs(element.Childs[0]);
            }
            else if (element?.ElementType == ElementType.InternalLink)
            {
                title = "Internal Link";
                // A LinkedPageId of 0 pushes nothing. Any other id is looked up and pushed on the
                // main thread, independently of the page this method returns.
                if (element.LinkedPageId != 0)
                {
                    UiHelper.BeginInvokeOnMainThreadSafe(async () =>
                        {
                            try
                            {
                                await NavigationHelper.FindAndPushMatchingPage(navigation, element.LinkedPageId);
                            }
                            catch (Exception)
                            {
                                await NavigationState.NavigationPage!.DisplayAlert(GlobalResources.GeneralError, GlobalResources.InvalidUrlLink, GlobalResources.Ok);
                            }
                        });
                }

                // With forcePage, an EmptyPage is returned as a placeholder while the linked page
                // is pushed asynchronously.
                if (forcePage == true)
                    first = new EmptyPage();
            }
            else
            {
                InitialPage.LoadingDebugLog("PageManager.CreatePageElement.BuildDefaultPage");
                // Everything not matched above ends here, including a null element under a
                // non-special page type; UseSimpleStackContentForElement reports false for null,
                // so the scrolling page is chosen.
                first = BuildDefaultPage(navigation, element!, false, null);
                InitialPage.LoadingDebugLog("PageManager.CreatePageElement.BuildDefaultPage page = " + (first != null).ToString());
            }

            if (forcePage && (first == null))
                first = new EmptyPage();

            // Do not call for analytics for navigation tabs since it will be done when the page associated with the tab will be created
            if (!string.IsNullOrEmpty(element?.Title) || !string.IsNullOrEmpty(title))
            {
                // element.Title wins over the branch title in the tracked name. For example, an
                // external link whose element is titled Docs is tracked as Docs, not External
                // Link.
                bool tooltipsFixed = false;

                if ((element != null) && (element.Tags != null))
                    if (element.Tags.Any(t => t == "menu.tabs"))
                        tooltipsFixed = true;
                if (!tooltipsFixed)
                    UiHelper.TrackAnalyticsView(element?.Title ?? (title ?? ""));
            }

            return first;
        }

        //--------------------------------------------------------------------------
        public static bool ConvertComplexToSimple(DataContentPageElement element)
        {
            // must be only one element
            if ((element?.ElementType == ElementType.Container) || (element?.ElementType == ElementType.Complex))
            {
                // Childs must be non-null for container and complex elements. Exactly one child
                // that needs full height qualifies. For example, a container whose sole child is a
                // Map returns true, so CreatePageElement shows the map directly in a
                // SimpleStackPage.
                if (element.Childs!.Count() == 1)
                {
                    if (UseSimpleStackContentForElement(element?.Childs![0]))
                        return true;
                }
            }
            return false;
        }

        //--------------------------------------------------------------------------
        public static Page CreatePageExtendedElement(INavigation navigation, MenuEntry? menuEntry)
        {
            // title drives only analytics here; the page builds its own title.
            string? title = null;
            Page? first = null;
            if (menuEntry != null)
            {
                switch (menuEntry.MenuKind)
                {
                    // Empty entries set neither a page nor a title, so the method returns null for
                    // them despite the non-nullable return type, and no view is tracked.
                    case MenuEntryKind.Empty:
                        // Just open navigation menu
                        break;
                    case MenuEntryKind.Parameters:
                        title = SpecificUiConstants.ParametersLabelUppercase ? GlobalResources.ParametersUppercase : GlobalResources.Parameters;
                        first = new ParametersPage(navigation);
                        break;                  

                    case MenuEntryKind.Demo:
                        title = GlobalResources.Demo;
                        first = new DemoPage(navigation);
                        break;
                    default:
                        // Other kinds ignore the menuEntry argument's own position and use the
                        // currently selected entry's Position in FilteredPages. For example, with
                        // 5 filtered pages, a Position of -1 or 5 gives EmptyPage.
                        MenuEntry? selectedMenuEntry = NavigationState.MenuSelection.CurrentMenuEntrySelected;
                        if ((selectedMenuEntry == null) || (selectedMenuEntry.Position < 0) || (selectedMenuEntry.Position >= LogicState.CurrentDataContent!.FilteredPages!.Length))
                        {
                            first = new EmptyPage();
                        }
                        else
                        {
                            DataContentPage currentContentPage = LogicState.CurrentDataContent.FilteredPages.ElementAt(selectedMenuEntry.Position);
                            // Normal pages need an element. News pages pass the content page and
                            // its News list. Favorites and notification pages get no contentPage,
                            // so the Favorites title fallback does not apply on this path. Any
                            // other or null PageType becomes EmptyPage.
                            if ((currentContentPage.PageType != null) && (currentContentPage.PageType.Value == PageType.Normal) &&  (currentContentPage.Element != null))
                            {
                                first = CreatePageElement(navigation, null, currentContentPage.PageType.Value, currentContentPage.Element, null, forcePage: true);
                            }
                            else if ((currentContentPage.PageType != null) && (currentContentPage.PageType.Value == PageType.News))
                            {
                                first = CreatePageElement(navigation, currentContentPage, currentContentPage.PageType.Value, currentContentPage.Element, currentContentPage.News, forcePage: true);
                            }
                            else if ((currentContentPage.PageType != null) && (currentContentPage.PageType.Value == PageType.Favorites))
                            {
                                first = CreatePageElement(navigation, null, currentContentPage.PageType.Value, currentContentPage.Element, null, forcePage: true);
                            }
                            else if ((currentContentPage.PageType != null) && ((currentContentPage.PageType.Value == PageType.CreateNotification) || (currentContentPage.PageType.Value == PageType.NotificationCategories)))
                            {
                                first = CreatePageElement(navigation, null, currentContentPage.PageType.Value, currentContentPage.Element, null, forcePage: true);
                            }
                            else
                                first = new EmptyPage();
                        }
                        // The tracked title for default kinds always comes from the menu entry,
                        // even when the selection was out of range.
                        title = menuEntry.Title;
                        break;
                }
            }
            else
            {
                title = "Empty";
                first = new EmptyPage();
            }

            // The name is prefixed with "Menu > " and prefers the entry's title. For example, a
            // Parameters entry titled Settings is tracked as "Menu > Settings", and a null entry
            // as "Menu > Empty".
            if (!string.IsNullOrEmpty(title))
                UiHelper.TrackAnalyticsView("Menu > " + (menuEntry?.Title ?? title));

            return first!;
        }

        //--------------------------------------------------------------------------
        private static bool UseSimpleStackContentForElement(DataContentPageElement element)
        {
            // Decides whether an element must fill the page height instead of sitting in a scroll
            // view. A null element or a null type both return false.
            if (element == null)
                return false;
            if (element.ElementType == null)
                return false;

            if (element.ElementType == ElementType.Tile)
            {
                // A tile qualifies only when its style asks to fill the height; otherwise it falls
                // through to the type list below, where Tile is never present.
                if (element.DesignStylePageSafe().Tile.FillHeight == true)
                    return true;
            }

            List<ElementType> listElement = new List<ElementType>
            {
                ElementType.Url,
                ElementType.BarcodeReader,
                ElementType.Map
            };
            // On Android the three list types are added as well, so the same list element is
            // unwrapped and non-scrolling on Android but scroll-wrapped elsewhere.
            if (LogicHelper.IsCurrentPlatformAndroid)
            {
                listElement.Add(ElementType.List);
                listElement.Add(ElementType.EventsList);
                listElement.Add(ElementType.GeolocationList);
            }
            if (listElement.Contains(element.ElementType.Value))
                return true;
            return false;
        }

        //--------------------------------------------------------------------------
        /// <summary>
            /// Returns true if it's a specific page
            /// </summary>
        private static (bool isSpecificPage, Page page) BuildSpecificPage(INavigation navigation, DataContentPage contentPage, DataContentPageElement element)
        {
            // Always reports no specific page; the null-forgiving operator lets a null page sit in
            // the non-nullable tuple slot.
            return (isSpecificPage: false, page: null!);
        }

        //--------------------------------------------------------------------------
        private static bool CheckApplicationTag(SpecificApplication application,DataContentPageElement element, string tagStartsWith)
        {
            // True only when the running application matches and at least one tag starts with the
            // prefix. For example, the prefix shop. matches the tag shop.cart, and elements
            // without tags never match.
            return ((element != null) &&
                        (LogicHelper.CurrentApplication == application) && 
                        (element.Tags != null) && 
                        (element.Tags.Where(t => t.StartsWith(tagStartsWith)).Any()));
        }

        //--------------------------------------------------------------------------
        private static Page BuildDefaultPage(INavigation navigation, DataContentPageElement element, bool isConvertComplexToSimple, DataContentPageElement? complexElement)
        {
            // Uses the same full-height test as ConvertComplexToSimple. isConvertComplexToSimple
            // and complexElement are forwarded so the page knows a single child was unwrapped from
            // that container.
            if (UseSimpleStackContentForElement(element) == true)
            {
                InitialPage.LoadingDebugLog("PageManager.BuildDefaultPage SimpleStackPage");
                return new SimpleStackPage(navigation, element, isConvertComplexToSimple, complexElement);
            }
            InitialPage.LoadingDebugLog("PageManager.BuildDefaultPage SimpleScrollStackPage");
            return new SimpleScrollStackPage(navigation, element, isConvertComplexToSimple, complexElement);
        }
    }
}
