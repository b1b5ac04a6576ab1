/*
 * Finds a page element in the currently loaded data content by tag or linked id, then either
 * pushes a new page for it onto the navigation stack or only builds and returns that page.
 * FindAndPushMatchingPage lays the top-level elements of the filtered pages and the linkable pages
 * out in one array. It handles negative ids and news items in a first pass, then schedules the
 * recursive FindMatch tree search on the main thread. The static pageFound flag is shared by
 * FindMatch and its recursive calls, so it is reset before each search and stops every branch once
 * a push has happened. The PrepareAndPushPage overloads refresh the page already on screen when it
 * shows the target element; otherwise they create the page, set its bar title, push it, send a
 * "ShowMenu" message and optionally log analytics.
 */
#region using directives

using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Ui.Container;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Navigation;
using MobileApp.Ui.ViewElement;

#endregion

namespace MobileApp.Helpers
{
    public static class NavigationHelper
    {
        #region Properties

        /// <summary>
        /// Static, so every search shares it; FindAndPushMatchingPage clears it just before
        /// scheduling FindMatch, and FindMatch sets it after its push so all pending recursion
        /// levels return.
        /// </summary>
        private static bool pageFound;

        #endregion

        #region Methods

        /// <summary>
        /// Builds a TrackedPage holding only the tag; the matching page is returned unpushed, or
        /// null when nothing matches.
        /// </summary>
        public static Page FindOnlyMatchingPage(string tag)
        {
            return FindOnlyMatchingPage(new TrackedPage { Tag = tag });
        }

        public static async Task FindAndPushMatchingPage(string tag
            , PageAnimationType pageAnimation
            , bool? checkMenuTopEntry = null)
        {
            await FindAndPushMatchingPage(new TrackedPage { Tag = tag, PageAnimation = pageAnimation }
                , checkMenuTopEntry);
        }

        /// <summary>
        /// A negative id targets a DataContentPage whose Id is its absolute value. A positive id is
        /// matched against news ids first and then against element ids in the tree search.
        /// </summary>
        public static async Task FindAndPushMatchingPage(int linkedPageId
            , PageAnimationType pageAnimation = PageAnimationType.Default
            , bool? checkMenuTopEntry = null)
        {
            await FindAndPushMatchingPage(new TrackedPage { LinkedPageId = linkedPageId, PageAnimation = pageAnimation }
                , checkMenuTopEntry);
        }

        public static async Task FindAndPushMatchingPage(TrackedPage trackedPage
            , bool? checkMenuTopEntry = null)
        {
            // With neither a tag nor an id there is nothing to match, so no navigation happens.
            if (string.IsNullOrEmpty(trackedPage.Tag) && !trackedPage.LinkedPageId.HasValue)
            {
                return;
            }

            // Before any data content is loaded the call does nothing.
            if (Logic.LogicState.CurrentDataContent == null)
            {
                return;
            }

            var matchNewsPage = false;
            // Slots hold the filtered pages first, then the linkable pages, with a null linkable
            // list counted as zero; e.g. 3 pages and 2 linkable give 5 slots, and slots 3 and 4
            // read linkable[0] and linkable[1].
            var pagesCount = Logic.LogicState.CurrentDataContent.FilteredPages.Length;
            var pagesLinkableCount = Logic.LogicState.CurrentDataContent.FilteredLinkablePages?.Length ?? 0;
            var pages = new DataContentPageElement[pagesCount + pagesLinkableCount];

            for (var i = 0; i < pages.Length; i++)
            {
                var pageContent = i >= pagesCount
                    ? Logic.LogicState.CurrentDataContent.FilteredLinkablePages[i - pagesCount]
                    : Logic.LogicState.CurrentDataContent.FilteredPages[i];

                // Negative-id branch: an id of -7 matches the page whose Id is 7, which opens
                // through the DataContentPage overload; the break leaves later slots empty, which
                // is harmless because the method returns below.
                if (trackedPage.LinkedPageId.HasValue && trackedPage.LinkedPageId < 0)
                {
                    if (pageContent.Id == (-1 * trackedPage.LinkedPageId))
                    {
                        await PrepareAndPushPage(pageContent, trackedPage, checkMenuTopEntry);
                        break;
                    }
                }
                // news
                else if (!matchNewsPage)
                {
                    // Only the first page whose News holds the id is used, because matchNewsPage
                    // skips this branch for later pages. The "ShowNewsPage" message carries the id
                    // and is sent before the push.
                    if (trackedPage.LinkedPageId.HasValue && pageContent.News != null
                        && pageContent.News.Any(n => n.Id == trackedPage.LinkedPageId))
                    {
                        MessagingCenter.Send(new InternalEvent { Parameter = trackedPage.LinkedPageId }, "ShowNewsPage");
                        matchNewsPage = true;

                        UiHelper.TrackAnalyticsEvent(trackedPage.AnalyticsCategory
                            , AnalyticsEvent.EventName.Notification.NewsPagePushed
                            , $"Id: {trackedPage.LinkedPageId}");

                        // FirstOrDefault returns the same news item that Any just found, so the
                        // element is not null here. This overload may refresh the current page
                        // instead of pushing when it already shows that id.
                        await PrepareAndPushPage(
                            pageContent.News.FirstOrDefault(n => n.Id == trackedPage.LinkedPageId)
                            , trackedPage);
                    }
                }

                // default
                pages[i] = pageContent.Element;
            }

            // Negative ids never reach the tree search, even when no page had the matching Id.
            if (trackedPage.LinkedPageId.HasValue && trackedPage.LinkedPageId < 0)
            {
                return;
            }

            if (!matchNewsPage)
            {
                // FindMatch runs later on the main thread and this method does not await it, so
                // its task can finish before any page is pushed.
                pageFound = false;
                UiHelper.BeginInvokeOnMainThreadSafe(() => { FindMatch(trackedPage, pages); });
            }
        }

        /// <summary>
        /// Same layout of top-level elements, but without the negative-id and news handling.
        /// Returns the first match found depth-first over filtered pages, then linkable pages.
        /// </summary>
        public static Page FindOnlyMatchingPage(TrackedPage trackedPage)
        {
            if (string.IsNullOrEmpty(trackedPage.Tag) && !trackedPage.LinkedPageId.HasValue)
            {
                return null;
            }

            var pagesCount = Logic.LogicState.CurrentDataContent.FilteredPages.Length;
            var pagesLinkableCount = Logic.LogicState.CurrentDataContent.FilteredLinkablePages?.Length ?? 0;
            var pages = new DataContentPageElement[pagesCount + pagesLinkableCount];

            for (var i = 0; i < pages.Length; i++)
            {
                var pageContent = i >= pagesCount
                    ? Logic.LogicState.CurrentDataContent.FilteredLinkablePages[i - pagesCount]
                    : Logic.LogicState.CurrentDataContent.FilteredPages[i];

                pages[i] = pageContent.Element;
            }

            return FindOnlyMatch(trackedPage, pages);
        }

        /// <summary>
        /// Linkable pages are searched before filtered pages here, which is the reverse of
        /// FindAndPushMatchingPage. Each page's own element tags are checked before its children,
        /// and a null linkable list is treated as empty.
        /// </summary>
        public static DataContentPageElement PageElementByTag(string tag)
        {
            DataContentPageElement element = null;

            foreach (var page in Logic.LogicState.CurrentDataContent.FilteredLinkablePages ?? new DataContentPage[0])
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
                        element = PageElementByTag(tag, page.Element.Childs);
                    }
                }

                // element is non-null only when a child search matched; otherwise the loop moves
                // on to the next page.
                if (element != null)
                {
                    return element;
                }
            }

            foreach (var page in Logic.LogicState.CurrentDataContent.FilteredPages)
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
                        element = PageElementByTag(tag, page.Element.Childs);
                    }
                }

                if (element != null)
                {
                    return element;
                }
            }

            return null;
        }

        /// <summary>
        /// Preorder depth-first search in which a node's own tags are checked before its children
        /// and the first match wins. childs must be non-null; the recursive calls check Childs
        /// before descending.
        /// </summary>
        public static DataContentPageElement PageElementByTag(string tag, DataContentPageElement[] childs)
        {
            foreach (var element in childs)
            {
                if (element != null)
                {
                    if (element.Tags != null)
                    {
                        if (element.Tags.Any(t => t == tag))
                        {
                            return element;
                        }
                    }

                    if (element.Childs != null)
                    {
                        var matchElement = PageElementByTag(tag, element.Childs);

                        if (matchElement != null)
                        {
                            return matchElement;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same preorder search, matching on element Id.
        /// </summary>
        public static DataContentPageElement PageElementById(int id, DataContentPageElement[] childs)
        {
            foreach (var element in childs)
            {
                if (element != null)
                {
                    if (element.Id == id)
                    {
                        return element;
                    }

                    if (element.Childs != null)
                    {
                        var matchElement = PageElementById(id, element.Childs);

                        if (matchElement != null)
                        {
                            return matchElement;
                        }
                    }
                }
            }

            return null;
        }
        
        /// <summary>
        /// Same preorder search, returning the first element of the given ElementType.
        /// </summary>
        public static DataContentPageElement PageElementByType(ElementType elementType, DataContentPageElement[] childs)
        {
            foreach (var element in childs)
            {
                if (element != null)
                {
                    if (element.ElementType == elementType)
                    {
                        return element;
                    }

                    if (element.Childs != null)
                    {
                        var matchElement = PageElementByType(elementType, element.Childs);

                        if (matchElement != null)
                        {
                            return matchElement;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// An element matches when its Id equals LinkedPageId, or when Tag is non-empty and appears
        /// in its Tags. Recursive calls are awaited, so pageFound is already set before any sibling
        /// is checked. A null or empty array, or an earlier push, ends the call at once.
        /// </summary>
        private static async Task FindMatch(TrackedPage trackedPage, DataContentPageElement[] childs)
        {
            if (pageFound || childs == null || childs.Count() == 0)
            {
                return;
            }

            foreach (var element in childs)
            {
                if (element != null)
                {
                    if ((trackedPage.LinkedPageId.HasValue
                         && element.Id == trackedPage.LinkedPageId)
                        || (!string.IsNullOrEmpty(trackedPage.Tag)
                            && element.Tags != null
                            && element.Tags.Any(t => t == trackedPage.Tag)))
                    {
                        // pageFound is set only after the push completes.
                        await PrepareAndPushPage(element, trackedPage);

                        pageFound = true;
                        return;
                    }

                    // After a push inside a child, pageFound ends this loop and the other
                    // branches.
                    await FindMatch(trackedPage, element.Childs);

                    if (pageFound)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same match rule but returns the created page without pushing it. If
        /// CreatePageElement yields null for a match, the search goes on into that element's
        /// children and then later siblings. The title comes from element.Title only.
        /// </summary>
        private static Page FindOnlyMatch(TrackedPage trackedPage, DataContentPageElement[] childs)
        {
            if (childs == null || childs.Count() == 0)
            {
                return null;
            }

            foreach (var element in childs)
            {
                if (element != null)
                {
                    if ((trackedPage.LinkedPageId.HasValue
                         && element.Id == trackedPage.LinkedPageId)
                        || (!string.IsNullOrEmpty(trackedPage.Tag)
                            && element.Tags != null
                            && element.Tags.Any(t => t == trackedPage.Tag)))
                    {
                        var newPage = PageManager.CreatePageElement(null, PageType.Normal, element, null, true, false
                            , trackedPage.PageAnimation);

                        if (newPage != null)
                        {
                            newPage.Title = UiHelper.FormatBarTitle(element.Title, element.DesignStylePageSafe());

                            return newPage;
                        }
                    }

                    var page = FindOnlyMatch(trackedPage, element.Childs);

                    if (page != null)
                    {
                        return page;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// When the tag carries a LinkedPageId, this checks the current navigation page and the
        /// carousel page of a current MainDetailCommon. If either already shows the element with
        /// that id, its display is refreshed on the main thread and nothing is pushed.
        /// </summary>
        private static async Task PrepareAndPushPage(DataContentPageElement element, TrackedPage? tag)
        {
            if (tag != null && tag.Value.LinkedPageId != null)
            {
                var mainDetailCommon = NavigationState.NavigationPage.CurrentPage as MainDetailCommon;

                if (NavigationState.NavigationPage.CurrentPage != null
                    && NavigationState.NavigationPage.CurrentPage is ContentPageExtended
                    && (NavigationState.NavigationPage.CurrentPage as ContentPageExtended).PageElement != null
                    && (NavigationState.NavigationPage.CurrentPage as ContentPageExtended).PageElement.Id
                    == tag.Value.LinkedPageId.Value)
                {
                    Device.BeginInvokeOnMainThread(
                        () =>
                        {
                            (NavigationState.NavigationPage.CurrentPage as ContentPageExtended).RefreshDisplay();
                        });
                    return;
                }

                if (mainDetailCommon != null
                    && mainDetailCommon.CarouselPage != null
                    && mainDetailCommon.CarouselPage is ContentPageExtended
                    && (mainDetailCommon.CarouselPage as ContentPageExtended).PageElement != null
                    && (mainDetailCommon.CarouselPage as ContentPageExtended).PageElement.Id
                    == tag.Value.LinkedPageId.Value)
                {
                    Device.BeginInvokeOnMainThread(
                        () =>
                        {
                            (mainDetailCommon.CarouselPage as ContentPageExtended).RefreshDisplay();
                        });
                    return;
                }
            }

            // The animation comes from the tag, or Default when there is no tag.
            var newPage = PageManager.CreatePageElement(null, PageType.Normal, element, null, true, false
                , tag == null ? PageAnimationType.Default : tag.Value.PageAnimation);

            if (newPage != null)
            {
                // An empty Title falls back to DisplayText.
                newPage.Title = UiHelper.FormatBarTitle(string.IsNullOrEmpty(element.Title)
                    ? element.DisplayText
                    : element.Title, element.DesignStylePageSafe());

                await NavigationState.NavigationPage.PushAsync(newPage);

                // The "ShowMenu" message with false is sent only after the push has completed.
                MessagingCenter.Send(new InternalEvent { Parameter = false }, "ShowMenu");

                // Analytics are logged only when both the category and the event name are set; the
                // label holds the tag and the page title, or "-" when the title is null.
                if (!string.IsNullOrEmpty(tag?.AnalyticsCategory) && !string.IsNullOrEmpty(tag?.AnalyticsEventName))
                {
                    UiHelper.TrackAnalyticsEvent(tag?.AnalyticsCategory, tag?.AnalyticsEventName
                        , $"Tag: [{tag?.Tag}] | Page: {newPage.Title ?? "-"}");
                }
            }
        }

        /// <summary>
        /// The refresh check runs only when checkMenuTopEntry is true and the page has an element.
        /// The carousel element is compared with the absolute value of the element id, so an
        /// element id of -5 matches carousel element 5.
        /// </summary>
        public static async Task PrepareAndPushPage(DataContentPage pageToOpen, TrackedPage? tag
            , bool? checkMenuTopEntry)
        {
            if (checkMenuTopEntry != null && checkMenuTopEntry.Value && pageToOpen.Element != null)
            {
                var mainDetailCommon = NavigationState.NavigationPage.CurrentPage as MainDetailCommon;

                if (mainDetailCommon == null)
                {
                    // When the current page is not a MenuMainDetail, the as-cast gives null and ?.
                    // keeps mainDetailCommon null, so the refresh check is skipped.
                    mainDetailCommon = ((MultiPage<ContentPage>)(NavigationState.NavigationPage.CurrentPage
                        as MenuMainDetail))?.CurrentPage as MainDetailCommon;
                }

                if (mainDetailCommon != null)
                {
                    var currentElement = (mainDetailCommon.CarouselPage as ContentPageExtended)?.PageElement;

                    if (currentElement != null && currentElement.Id == System.Math.Abs(pageToOpen.Element.Id))
                    {
                        Device.BeginInvokeOnMainThread(
                            () =>
                            {
                                (mainDetailCommon.CarouselPage as ContentPageExtended).RefreshDisplay();
                            });
                        return;
                    }
                }
            }

            // A missing PageType becomes Normal, and the animation here is Default whatever the
            // tag holds.
            var newPage = PageManager.CreatePageElement(pageToOpen, pageToOpen.PageType ?? PageType.Normal
                , pageToOpen.Element
                , pageToOpen.News
                , true, false
                , PageAnimationType.Default);

            if (newPage != null)
            {
                // With an element the title is built from its Title or DisplayText. Without one,
                // the page's own Title is used only when the created page has no title yet.
                if (pageToOpen.Element != null)
                {
                    newPage.Title = UiHelper.FormatBarTitle(string.IsNullOrEmpty(pageToOpen.Element.Title)
                        ? pageToOpen.Element.DisplayText
                        : pageToOpen.Element.Title, pageToOpen.Element.DesignStylePageSafe());
                }
                else if (string.IsNullOrEmpty(newPage.Title))
                {
                    newPage.Title = pageToOpen.Title;
                }

                await NavigationState.NavigationPage.PushAsync(newPage);

                MessagingCenter.Send(new InternalEvent { Parameter = false }, "ShowMenu");

                if (!string.IsNullOrEmpty(tag?.AnalyticsCategory) && !string.IsNullOrEmpty(tag?.AnalyticsEventName))
                {
                    UiHelper.TrackAnalyticsEvent(tag?.AnalyticsCategory, tag?.AnalyticsEventName
                        , $"Tag: [{tag?.Tag}] | Page: {newPage.Title ?? "-"}");
                }
            }
        }

        #endregion

        /// <summary>
        /// Describes a navigation target by Tag and/or LinkedPageId; a negative LinkedPageId has
        /// its own meaning in FindAndPushMatchingPage. It is a value type, which is why
        /// PrepareAndPushPage takes it as a nullable TrackedPage?.
        /// </summary>
        public struct TrackedPage
        {
            #region Properties

            public string Tag { get; set; }

            public int? LinkedPageId { get; set; }

            public string AnalyticsCategory { get; set; }

            public string AnalyticsEventName { get; set; }

            public PageAnimationType PageAnimation { get; set; }

            #endregion
        }
    }
}
