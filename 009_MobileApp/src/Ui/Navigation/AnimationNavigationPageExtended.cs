/*
 * Hooks the navigation page's Popped event so that, after a pop, the page now on top of the shared
 * NavigationState.NavigationPage is told it was re-activated through PageActivatedAfterChildPop.
 * When that page is a master-detail host, the call is passed on to the ContentPageExtended held in
 * its CarouselPage. Favorite-list pages get a second step, RefreshFavoritePage, which rebuilds
 * their content from the current favorites instead of relying on a refresh of their own.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Ui.Container;
using MobileApp.Ui.Controls;
using MobileApp.Ui.Extension;
using MobileApp.Ui.ViewElement;
using Xamarin.Forms;

namespace MobileApp.Ui.Navigation
{
    /// <summary>
    /// This class notifies the revealed page after a page is popped,
    /// e.g. when back button is pressed
    /// </summary>
    public class AnimationNavigationPageExtended : CustomNavigationPage
    {
        /// <summary>
        /// Init runs once per instance, so each navigation page subscribes its Popped handler
        /// exactly once.
        /// </summary>
        public AnimationNavigationPageExtended(Page content)
            : base(content)
        {
            this.Init();
        }

        public string ToolbarTypefaceFileName { get; set; }

        public string ToolbarTypefaceFontName { get; set; }

        private void Init()
        {
            // The handler inspects the global NavigationState.NavigationPage rather than the
            // sender, so it reacts to whatever that shared page shows after this page popped
            // something; when it is null nothing happens.
            this.Popped += (sender, e) =>
            {
                if (NavigationState.NavigationPage != null)
                {
                    ContentPageExtended contentPageExtended;

                    // Only in left-menu navigation is a MainDetailCommon on top unwrapped
                    // directly; the MenuMainDetail path below runs whatever the navigation type
                    // is.
                    if (MobileApp.Logic.LogicState.CurrentDataContent.NavigationType == Common.CommonConst.NavigationTypeLeftMenu)
                    {
                        if (NavigationState.NavigationPage.CurrentPage is MainDetailCommon)
                        {
                            var mdCommon = NavigationState.NavigationPage.CurrentPage as MainDetailCommon;
                            if (mdCommon?.CarouselPage != null)
                            {
                                contentPageExtended = mdCommon.CarouselPage as ContentPageExtended;
                                if (contentPageExtended != null)
                                {
                                    contentPageExtended.PageActivatedAfterChildPop();
                                    // Favorite pages are both notified and rebuilt here; other
                                    // subtypes only receive the notification.
                                    if (contentPageExtended.PageElement != null && contentPageExtended.PageElement.Subtype == (int)Common.Enums.ElementSubType.Favorite)
                                    {
                                        // Favorites have no refresh system, re-creating.
                                        this.RefreshFavoritePage(contentPageExtended);
                                    }
                                }
                            }
                        }
                    }

                    // A revealed ContentPageExtended is notified directly; otherwise a
                    // MenuMainDetail is unwrapped to its detail MainDetailCommon and then to that
                    // page's CarouselPage.
                    contentPageExtended = NavigationState.NavigationPage.CurrentPage as ContentPageExtended;
                    if (contentPageExtended != null)
                    {
                        contentPageExtended.PageActivatedAfterChildPop();
                    }
                    else if (NavigationState.NavigationPage.CurrentPage is MenuMainDetail)
                    {
                        var mdCommon = (NavigationState.NavigationPage.CurrentPage as MenuMainDetail).CurrentPage as MainDetailCommon;
                        if (mdCommon?.CarouselPage != null)
                        {
                            contentPageExtended = mdCommon.CarouselPage as ContentPageExtended;
                            if (contentPageExtended != null)
                            {
                                contentPageExtended.PageActivatedAfterChildPop();
                            }
                        }
                    }

                    // Menu case
                    if (NavigationState.NavigationPage.CurrentPage is MenuMainDetail)
                    {
                        // The result of the MainDetailCommon cast may be null when the detail
                        // page is of another type, so it is accessed conditionally.
                        var md = (((MenuMainDetail)NavigationState.NavigationPage.CurrentPage).CurrentPage as MainDetailCommon)?.CarouselPage as ContentPageExtended;
                        // Each link in the chain is checked for null, so a detail page of another
                        // type, or a page without a PageElement, skips the rebuild.
                        if (md != null && md.PageElement != null && md.PageElement.Subtype == (int)Common.Enums.ElementSubType.Favorite)
                        {
                            // Favorites have no refresh system, re-creating.
                            this.RefreshFavoritePage(md);
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Builds a List element of Favorite subtype whose children come from
        /// FavoritesHandler.BuildPageElementFavoriteArray, then reloads the existing page with it
        /// through SimpleStackContent.ReloadContent, so the page object stays on the stack and only
        /// its content is replaced.
        /// </summary>
        private void RefreshFavoritePage(ContentPageExtended contentPageExtended)
        {
            var pages = new DataContentPageElement
            {
                Type = (int)Common.Enums.ElementType.List,
                Subtype = (int)Common.Enums.ElementSubType.Favorite,
                Childs = Common.FavoritesHandler.BuildPageElementFavoriteArray(),
            };

            (contentPageExtended as SimpleStackContent).ReloadContent(pages);
        }
    }
}
