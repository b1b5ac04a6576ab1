/*
 * Finds pages in LogicState.CurrentDataContent by tag or linked page id, turns them into pages
 * through PageManager.CreatePageElement and pushes them onto a MAUI INavigation stack, with an
 * optional analytics event. The public FindAndPushMatchingPage overloads wrap their argument in a
 * TrackedPage. The core overload first scans the top-level and linkable pages, handling negative
 * ids and news items directly. Otherwise it collects their root elements and runs the recursive
 * FindMatch on the main thread, guarded by the static pageFound flag. FindOnlyMatchingPage builds
 * the same roots but only returns the created page, and the remaining helpers do depth-first
 * lookups or read the navigation stack without throwing.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Ui.Extensions;
using MobileApp.Ui.Helpers;
using MobileApp.Ui.Navigation.Events;
using MobileApp.Ui.Pages;
using Microsoft.Maui.Controls;

namespace MobileApp.Ui.Navigation;

public static class NavigationHelper
{
    /// <summary>
    /// Set by FindMatch once a page has been pushed, so every level of the recursion stops; it is
    /// reset before each scheduled search. Because it is a single static flag, two searches running
    /// at the same time would share it.
    /// </summary>
    private static bool pageFound;

    /// <summary>
    /// Returns the page for a tag without pushing it; a null or empty tag yields null, because the
    /// TrackedPage then has neither a tag nor an id.
    /// </summary>
    public static Page FindOnlyMatchingPage(INavigation navigation, string tag)
    {
        return  FindOnlyMatchingPage(navigation, new TrackedPage
        {
            Tag = tag, 
        });
    }
    
    /// <summary>
    /// Finds and push a matching page by the provided tag via navigation.
    /// </summary>
    public static async Task FindAndPushMatchingPage(INavigation navigation, string tag, bool? checkMenuTopEntry = null)
    {
        // The TrackedPage built here carries no analytics category or event name, so the push
        // itself sends no analytics event.
        await FindAndPushMatchingPage(navigation, new TrackedPage
        {
            Tag = tag, 
        }, checkMenuTopEntry);
    }

    /// <summary>
    /// Finds and push a matching page by the provided linkedPageId via navigation.
    /// </summary>
    public static async Task FindAndPushMatchingPage(INavigation navigation, int linkedPageId, bool? checkMenuTopEntry = null)
    {
        // The sign of linkedPageId selects the matching rule: a negative value is negated and
        // compared with page ids, while a positive value is compared with news item ids and
        // element ids.
        await FindAndPushMatchingPage(navigation, new TrackedPage
        {
            LinkedPageId = linkedPageId, 
        }, checkMenuTopEntry);
    }
    
    /// <summary>
    /// Finds and push a matching page by the provided tag via navigation.
    /// checkMenuTopEntry checks of an entry is in the menu that redirects to the page discovered
    /// </summary>
    public static async Task FindAndPushMatchingPage(INavigation navigation, TrackedPage trackedPage, bool? checkMenuTopEntry = null)
    {
        // With neither a tag nor an id there is nothing to match.
        if (string.IsNullOrEmpty(trackedPage.Tag) && trackedPage.LinkedPageId == null)
        {
            return;
        }
        
        // Nothing can be searched until content has been loaded.
        if (LogicState.CurrentDataContent == null)
        {
            return;
        }

        var matchNewsPage = false;
        // Pages come first in the pages array, then the linkable pages; with 3 pages and 2
        // linkable pages, indices 0 to 2 read Pages and indices 3 to 4 read LinkablePages at i -
        // 3.
        var pagesCount = LogicState.CurrentDataContent.Pages.Length;
        var pagesCountLinkable = LogicState.CurrentDataContent.FilteredLinkablePages == null ? 0 : LogicState.CurrentDataContent.LinkablePages.Length;
        var pages = new DataContentPageElement[pagesCount + pagesCountLinkable];

        for (var i = 0; i < pages.Length; i++)
        {
            var pageContent = i < pagesCount ? LogicState.CurrentDataContent.Pages[i] : LogicState.CurrentDataContent.LinkablePages[i - pagesCount];

            // try to match direct linked page
            if (trackedPage.LinkedPageId != null && trackedPage.LinkedPageId < 0)
            {
                // matches by negated linked page id
                if (pageContent.Id == -1 * trackedPage.LinkedPageId)
                {
                    // For example, LinkedPageId -12 matches the page whose Id is 12, which is
                    // pushed with its own PageType. The break leaves later array entries null,
                    // which is harmless because the negative-id return below skips the element
                    // search.
                    await PrepareAndPushPage(navigation, pageContent, trackedPage, checkMenuTopEntry);
                    break;
                }
            }
            else if (!matchNewsPage && trackedPage.LinkedPageId != null && pageContent.News != null)
            {
                // Only the first page whose news list contains the id is handled, since
                // matchNewsPage turns this branch off for the pages after it.
                if (pageContent.News.Any(n => n.Id == trackedPage.LinkedPageId))
                {
                    // special handling for the start page not being a dynamic page
                    // here we are already on the main page, so we have to set a value, to have
                    // it handled, once the main page is activated
                    if (LogicState.CurrentDataContent.NavigationType == Common.Enums.NavigationType.DirectFeature)
                    {                            
                        // Recipients registered with the default messenger for InternalEvent
                        // receive the ShowNewsPage message.
                        WeakReferenceMessenger.Default.Send(new InternalEvent
                        {
                            Message = "ShowNewsPage"
                        });
                        
                    } else if (LogicState.CurrentDataContent.NavigationType == Common.Enums.NavigationType.NavigationGrid)
                    {
                        // special handling for the navigation grid
                        // the call FindAndPushMatchingPage is a global call which
                        // skips the call openPage within the grid
                        NavigationGrid.OpenNewsAfterPageActivatedAfterChildPop = true;
                    }
                    
                    // Setting the flag also skips the recursive element search after the loop, so
                    // a news match wins over any tag or element match.
                    matchNewsPage = true;
                    
                    // The event name is always NewsPagePushed, whatever AnalyticsEventName the
                    // TrackedPage holds.
                    UiHelper.TrackAnalyticsEvent(trackedPage.AnalyticsCategory,
                        AnalyticsEvent.EventName.Notification.NewsPagePushed,
                        $"Id: {trackedPage.LinkedPageId}");
                        
                    // FirstOrDefault returns the same news item that Any found, and it is pushed
                    // through the element overload.
                    await PrepareAndPushPage(navigation,
                        pageContent.News.FirstOrDefault(n => n.Id == trackedPage.LinkedPageId), trackedPage);
                }
            }
            
            // Each visited page contributes its root element as a starting point for FindMatch;
            // null entries are skipped there.
            pages[i] = pageContent.Element;
        }

        // A negative id never falls back to the tag search, even when no page matched it.
        if (trackedPage.LinkedPageId != null && trackedPage.LinkedPageId < 0)
        {
            // if we discover a direct linked page to show (see: LinkedPageFeature.GenerateWelcomePageContent)
            // we wont search for the page by tag (this may exist then as well anyway)
            return;
        }
        
        if (!matchNewsPage)
        {
            // find the page in a recursive manner
            pageFound = false;

            // The search is handed to the main thread and not awaited, so the task returned by
            // this method can complete before any page is pushed.
            UiHelper.BeginInvokeOnMainThreadSafe(async () =>
            {
                await FindMatch(navigation, trackedPage, pages);
            });
        }
    }

    /// <summary>
    /// Uses FilteredLinkablePages for the extra roots and has no news or negative-id handling. It
    /// does not check LogicState.CurrentDataContent, so content must already be loaded.
    /// </summary>
    public static Page FindOnlyMatchingPage(INavigation navigation, TrackedPage trackedPage)
    {
        if (string.IsNullOrEmpty(trackedPage.Tag) && trackedPage.LinkedPageId == null)
        {
            return null;
        }

        var pagesCount = LogicState.CurrentDataContent.Pages.Length;
        var pagesCountLinkable = LogicState.CurrentDataContent.FilteredLinkablePages == null ? 0 : LogicState.CurrentDataContent.FilteredLinkablePages.Length;
        var pages = new DataContentPageElement[pagesCount + pagesCountLinkable];

        for (var i = 0; i < pages.Length; i++)
        {
            var pageContent = i < pagesCount ? LogicState.CurrentDataContent.Pages[i] : LogicState.CurrentDataContent.FilteredLinkablePages[i - pagesCount];
            pages[i] = pageContent.Element;
        }
      
        return FindOnlyMatch(navigation, trackedPage, pages);
    }

    /// <summary>
    /// Searches the filtered linkable pages before Pages, treating a null filtered list as empty.
    /// For each page the root's tags are checked before its descendants, and the first match found
    /// is returned.
    /// </summary>
    public static DataContentPageElement PageElementByTag(string tag)
    {
        DataContentPageElement foundElement = null;
        
        foreach (var page in LogicState.CurrentDataContent.FilteredLinkablePages ?? new DataContentPage[0])
        {
            if (page.Element != null)
            {
                if (page.Element.Tags != null)
                {
                    if (page.Element.Tags.Any(t => t == tag))
                    {
                        return page.Element;
                    }
                }
                if (page.Element.Childs != null)
                {
                    foundElement = PageElementByTag(tag, page.Element.Childs);
                }
            }
            // foundElement only holds the result of the current page's child search, because a
            // later page overwrites it only when that page has children.
            if (foundElement != null)
            {
                return foundElement;
            }
        }
        
        foreach (var page in LogicState.CurrentDataContent.Pages)
        {
            if (page.Element != null)
            {
                if (page.Element.Tags != null)
                {
                    if (page.Element.Tags.Any(t => t == tag))
                    {
                        return page.Element;
                    }
                }
                if (page.Element.Childs != null)
                {
                    foundElement = PageElementByTag(tag, page.Element.Childs);
                }
            }
            if (foundElement != null)
            {
                return foundElement;
            }
        }
        return null;
    }
    
    /// <summary>
    /// Pre-order depth-first search: an element's own tags are checked before its children, and a
    /// whole subtree before the next sibling. Null entries are skipped, but childs itself must not
    /// be null.
    /// </summary>
    public static DataContentPageElement PageElementByTag(string tag, DataContentPageElement[] childs)
    {
        foreach (var child in childs)
        {
            if (child != null)
            {
                if (child.Tags != null)
                {
                    if (child.Tags.Any(t => t == tag))
                    {
                        return child;
                    }
                }

                if (child.Childs != null)
                {
                    var element = PageElementByTag(tag, child.Childs);
                    if (element != null)
                    {
                        return element;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Same traversal as the tag search, matching on Id; the first element in pre-order wins.
    /// </summary>
    public static DataContentPageElement PageElementById(int id, DataContentPageElement[] childs)
    {
        foreach (var child in childs)
        {
            if (child != null)
            {
                if (child.Id == id)
                {
                    return child;
                }
                if (child.Childs != null)
                {
                    var element = PageElementById(id, child.Childs);
                    if (element != null)
                    {
                        return element;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Same traversal, returning the first element in pre-order whose ElementType equals the one
    /// requested.
    /// </summary>
    public static DataContentPageElement PageElementByType(ElementType elementType, DataContentPageElement[] childs)
    {
        foreach (var child in childs)
        {
            if (child != null)
            {
                if (child.ElementType == elementType)
                {
                    return child;
                }
                if (child.Childs != null)
                {
                    var element = PageElementByType(elementType, child.Childs);
                    if (element != null)
                    {
                        return element;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// An element matches when its Id equals LinkedPageId or its Tags contain the tag; either test
    /// is enough. Only the first match in depth-first order is pushed.
    /// </summary>
    private static async Task FindMatch(INavigation navigation, TrackedPage trackedPage, DataContentPageElement[] childs)
    {
        // Checking pageFound on entry stops further recursion once a deeper call has pushed; null
        // or empty arrays end this branch.
        if (pageFound || childs is not { Length: > 0 })
        {
            return;
        }

        foreach (var child in childs)
        {
            if (child == null)
            {
                continue;
            }
            
            if ((trackedPage.LinkedPageId != null && child.Id == trackedPage.LinkedPageId) || (!string.IsNullOrEmpty(trackedPage.Tag) && child.Tags != null && child.Tags.Any(t => t == trackedPage.Tag)))
            {
                await PrepareAndPushPage(navigation, child, trackedPage);
                pageFound = true;
                break;
            }
            
            // Depth-first search: an element is checked before its children, and its subtree is
            // searched before its next sibling. After a push inside the subtree, pageFound ends
            // this loop.
            await FindMatch(navigation, trackedPage, child.Childs);

            if (pageFound)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Same traversal as FindMatch but without the shared flag, since the result is returned up the
    /// call chain. When page creation returns null for a match, the search continues into that
    /// element's children.
    /// </summary>
    private static Page FindOnlyMatch(INavigation navigation, TrackedPage trackedPage, DataContentPageElement[] childs)
    {
        if (childs is not { Length: > 0 })
        {
            return null;
        }

        foreach (var child in childs)
        {
            if (child == null)
            {
                continue;
            }

            if ((trackedPage.LinkedPageId != null && child.Id == trackedPage.LinkedPageId) || (!string.IsNullOrEmpty(trackedPage.Tag) && child.Tags != null && child.Tags.Any(t => t == trackedPage.Tag)))
            {
                // The title here uses only child.Title, while the push path falls back to
                // DisplayText when Title is empty.
                var childPage = PageManager.CreatePageElement(navigation, null, PageType.Normal, child);
                if (childPage != null)
                {
                    childPage.Title = UiHelper.FormatBarTitle(child.Title, child.DesignStylePageSafe());
                    return childPage;
                }
            }

            var page = FindOnlyMatch(navigation, trackedPage, child.Childs);
            if (page != null)
            {
                return page;
            }
        }
        return null;
    }

    /// <summary>
    /// Used for elements and news items: it always creates a Normal page and, when Title is empty,
    /// uses DisplayText for the bar title. Analytics is sent only when both the category and the
    /// event name are non-empty, and it runs after the push finishes.
    /// </summary>
    private static async Task PrepareAndPushPage(INavigation navigation, DataContentPageElement element, TrackedPage? tag)
    {
        var page = PageManager.CreatePageElement(navigation, null, PageType.Normal, element);
        if (page != null)
        {
            page.Title = UiHelper.FormatBarTitle(string.IsNullOrEmpty(element.Title) ? element.DisplayText : element.Title, element.DesignStylePageSafe());

            await navigation.PushAsync(page);
            
            if (!string.IsNullOrEmpty(tag?.AnalyticsCategory) && !string.IsNullOrEmpty(tag?.AnalyticsEventName))
            {
                UiHelper.TrackAnalyticsEvent(tag?.AnalyticsCategory, tag?.AnalyticsEventName, "Tag: [" + tag?.Tag + "] | Page: " + (page.Title ?? "-"));
            }
        }
    }

    /// <summary>
    /// PageType defaults to Normal. The title comes from the page's element when there is one;
    /// otherwise pageToOpen.Title is used only if the created page has no title yet. isModal
    /// chooses between a modal push and a stack push.
    /// </summary>
    public static async Task PrepareAndPushPage(INavigation navigation, DataContentPage pageToOpen, TrackedPage? tag, bool? checkMenuTopEntry, bool isModal = false)
    {
        var page = PageManager.CreatePageElement(navigation, pageToOpen, pageToOpen.PageType ?? PageType.Normal, pageToOpen.Element, pageToOpen.News);

        if (page != null)
        {
            if (pageToOpen.Element != null)
            {
                page.Title = UiHelper.FormatBarTitle(string.IsNullOrEmpty(pageToOpen.Element.Title) ? pageToOpen.Element.DisplayText : pageToOpen.Element.Title, pageToOpen.Element.DesignStylePageSafe());
            } else if (string.IsNullOrEmpty(page.Title))
            {
                page.Title = pageToOpen.Title;
            }

            if (isModal)
                await navigation.PushModalAsync(page);
            else
                await navigation.PushAsync(page);
            
            if (!string.IsNullOrEmpty(tag?.AnalyticsCategory) && !string.IsNullOrEmpty(tag?.AnalyticsEventName))
            {
                UiHelper.TrackAnalyticsEvent(tag?.AnalyticsCategory, tag?.AnalyticsEventName, "Tag: [" + tag?.Tag + "] | Page: " + (page.Title ?? "-"));
            }
        }
    }

    /// <summary>
    /// Try to catch exception, which somtimes occure on navigation.
    /// </summary>
    public static Page NavigationStackSafeLast(INavigation navigation)
    {
        // An empty stack makes Last throw, and that exception, like any other raised while reading
        // the stack, yields null.
        Page page = null;

        try
        {
            page = navigation?.NavigationStack?.Last();
        }
        catch (Exception)
        {
        }
        return page;
    }
    
    /// <summary>
    /// Try to catch exception, which somtimes occure on navigation.
    /// </summary>
    public static int NavigationStackSafeCount(INavigation navigation)
    {
        // A null navigation or stack leaves count null, and an exception leaves it at 0; both
        // cases return 0.
        int? count = 0;

        try
        {
            count = navigation?.NavigationStack?.Count;
        }
        catch (Exception)
        {
        }
        return count ?? 0;
    }

    /// <summary>
    /// Get the page for a provided displayed element.
    /// </summary>
    public static Page ToolbarPageForElement(Element element)
    {
        // The walk starts at the parent, so a Page passed in is never returned itself; the result
        // is the nearest Page ancestor, or null if there is none.
        if (element == null)
        {
            return null;
        }
        
        Page page = null;
        Element current = element.Parent;

        while (current != null && page == null)
        {
            page = current as Page;
            current = current.Parent;
        }

        return page;
    }
    
    /// <summary>
    /// A value type, so each overload passes its own copy. In a default instance every member is
    /// null, and FindAndPushMatchingPage returns at once for it.
    /// </summary>
    public struct TrackedPage
    {
        public string Tag { get; set; }
        public int? LinkedPageId { get; set; }
        public string AnalyticsCategory { get; set; }
        public string AnalyticsEventName { get; set; }
    }
}
