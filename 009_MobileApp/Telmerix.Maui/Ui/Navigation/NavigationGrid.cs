/*
 * Two menu pages. NavigationGrid lays the menu entries out as button tiles, row by row. On a tap
 * it records the entry as the menu's selection, has PageManager build the entry's page and pushes
 * that page. A static flag lets other code ask for the news entry to open once a child page is
 * popped and the grid is shown again. NavigationTabs builds one tab button per child element and
 * creates a tab's view through ElementManager the first time the tab is chosen. It keeps that view
 * in contentViews for later switches and reports hide and show to a DefaultTabViewManager around
 * each switch.
 */
using MobileApp.Common.ApiContainer;
using MobileApp.Ui.Pages;

namespace MobileApp.Ui.Navigation
{
    /// <summary>
    /// The menu of the content as a grid (navigation type NavigationGrid): one tile per menu entry
    /// (NavigationState.MenuSelection.MenuItems) in the menu grid's columns; a tile opens the entry's page,
    /// built by PageManager with the entry as the menu's selection.
    /// </summary>
    public class NavigationGrid : ContentPageExtended
    {
        private readonly INavigation navigation;

        public NavigationGrid(INavigation navigation) : base(navigation, LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
        {
            this.navigation = navigation;
            var designStyle = LogicState.CurrentDataContent.DesignStyleSafe();
            Title = LogicState.CurrentDataContent.Name;
            // A column count of zero or less still gives one column, which also keeps the modulo
            // and division below from dividing by zero.
            int columns = Math.Max(1, designStyle.MenuGrid.ColumnCount);
            var grid = new Grid { ColumnSpacing = 4, RowSpacing = 4, Padding = designStyle.PageDefault.PaddingPlatform };
            for (int c = 0; c < columns; c++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
            }

            int index = 0;
            foreach (var entry in NavigationState.MenuSelection.MenuItems)
            {
                var menuEntry = entry;
                var tile = new Defaults.ButtonDefault(designStyle.PageDefault) { Text = menuEntry.Text };
                // Each tile captures its own entry, so a tap opens the entry that tile was made
                // for.
                tile.Clicked += async (sender, e) => await OpenEntry(menuEntry);
                // Tiles fill rows from left to right. With 3 columns, the fifth entry (index 4)
                // goes to column 4 % 3 = 1 in row 4 / 3 = 1.
                grid.Add(tile, index % columns, index / columns);
                index++;
            }

            Content = new ScrollView { Content = grid };
        }

        /// <summary>
        /// Set when a news item was asked for while the grid was covered: the news page opens when the grid is
        /// shown again.
        /// </summary>
        public static bool OpenNewsAfterPageActivatedAfterChildPop { get; set; }

        public override void PageActivatedAfterChildPop(INavigation navigation)
        {
            base.PageActivatedAfterChildPop(navigation);
            if (OpenNewsAfterPageActivatedAfterChildPop)
            {
                // The flag is reset before the search, so a request is handled once even when no
                // news entry exists.
                OpenNewsAfterPageActivatedAfterChildPop = false;
                // An entry counts as the news page when it is a page entry whose Position indexes
                // a News page in PagesSorted. A Position out of range gives null, which is no
                // match.
                var news = NavigationState.MenuSelection.MenuItems.FirstOrDefault(e => e.MenuKind == MenuEntryKind.Page
                    && LogicState.CurrentDataContent.PagesSorted().ElementAtOrDefault(e.Position)?.PageType == PageType.News);
                if (news != null)
                {
                    // Opening is queued on the main thread instead of pushing from inside the
                    // activation callback.
                    UiHelper.BeginInvokeOnMainThreadSafe(async () => await OpenEntry(news));
                }
            }
        }

        private async Task OpenEntry(MenuEntry entry)
        {
            // Ignored taps stop here, before the selection changes.
            if (!DoubleTapChecker.CheckDoubleTap())
            {
                return;
            }

            // The entry becomes the menu's selection before PageManager builds its page. If
            // PageManager returns null, nothing is pushed, but the selection stays changed.
            NavigationState.MenuSelection.CurrentMenuEntrySelected = entry;
            var page = PageManager.CreatePageExtendedElement(navigation, entry);
            if (page != null)
            {
                page.Title = UiHelper.FormatBarTitle(entry.Title);
                await navigation.PushAsync(page);
            }
        }
    }

    /// <summary>
    /// The tabs of an element tagged "menu.tabs" (INavigationTabsAccessor, with the default tab manager): one
    /// tab per child of the element given, its view below the tab bar, built by ElementManager when the tab is
    /// first shown.
    /// </summary>
    public class NavigationTabs : ContentPageExtended, INavigationTabsAccessor, IViewElementParent
    {
        private readonly DataContentPageElement element;
        /// <summary>
        /// Every tab grid is a key from the moment it is built, mapped to null until its view is
        /// first created. ChangeActiveTab relies on this: a tab that is not in the map would make
        /// its lookup throw.
        /// </summary>
        private readonly Dictionary<Grid, View> contentViews = new Dictionary<Grid, View>();
        private readonly ContentView contentArea = new ContentView();
        private readonly ITabViewManager tabViewManager;
        private Grid lastActiveTab;
        private View activeView;

        public NavigationTabs(DataContentPageElement element) : base(UiHelper.SafeNavigation(), element)
        {
            this.element = element;
            tabViewManager = new DefaultTabViewManager(this);
            var designStyle = element.DesignStylePageSafe();
            var tabBar = new Grid { ColumnSpacing = 2 };
            foreach (var child in element.Childs ?? Array.Empty<DataContentPageElement>())
            {
                if (tabViewManager.IgnoreTab(child))
                {
                    continue;
                }

                var tab = new Grid();
                var tabButton = new Defaults.ButtonDefault(designStyle) { Text = child.Title };
                tab.Add(tabButton);
                // Tapping the tab already shown passes false, so nothing changes.
                tabButton.Clicked += (sender, e) => ChangeActiveTab(tab, tab != lastActiveTab);
                tabBar.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
                tabBar.Add(tab, tabBar.ColumnDefinitions.Count - 1, 0);
                // The null value marks the tab's view as not yet built.
                contentViews[tab] = null;
                // The child element is stored in the tab's BindingContext, where ChangeActiveTab
                // reads it to build the view and to set the title.
                tab.BindingContext = child;
            }

            Content = new Grid
            {
                RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star) },
                Children = { tabBar },
            };
            ((Grid)Content).Add(contentArea, 0, 1);
            // The first tab is shown at once. When every child is ignored, there are no tabs and
            // the content area stays empty.
            if (contentViews.Keys.FirstOrDefault() is Grid first)
            {
                ChangeActiveTab(first, true);
            }
        }

        public View ActiveView() => activeView;

        public Dictionary<Grid, View> ContentViews() => contentViews;

        public void SetActiveView(View view)
        {
            activeView = view;
            contentArea.Content = view;
        }

        public void SetLastActiveTab(Grid tab) => lastActiveTab = tab;

        public void ShowHideContentView(bool visible) => contentArea.IsVisible = visible;

        public async void ChangeActiveTab(Grid newActiveTab, bool activeTabHasChanged)
        {
            if (!activeTabHasChanged)
            {
                return;
            }

            // The view that is leaving is reported hidden before the new view replaces it.
            if (activeView != null)
            {
                await tabViewManager.TabHidden(activeView);
            }

            if (contentViews[newActiveTab] == null && newActiveTab.BindingContext is DataContentPageElement child)
            {
                // A view is built only once per tab, and later switches reuse the stored instance.
                contentViews[newActiveTab] = await ElementManager.CreateViewElement(NavigationLocal, this, child.ElementType, child.ElementSubType, child, null, this);
            }

            SetLastActiveTab(newActiveTab);
            SetActiveView(contentViews[newActiveTab]);
            // When the tab carries no element, or that element has no title, the page falls back
            // to the element's own title.
            Title = (newActiveTab.BindingContext as DataContentPageElement)?.Title ?? element.Title;
            // TabShown is called only after the new view has been placed in the content area.
            await tabViewManager.TabShown(activeView, null);
        }

        public int ParentElementId() => element.Id;

        public int ParentElementType() => element.Type;

        /// <summary>
        /// Child elements may use the whole device width.
        /// </summary>
        public float MaximalWidth() => UiHelper.DeviceWidth;

        public void ChildLoaded(int elementId)
        {
        }

        public bool ScrollEnabled() => true;

        public void ProgressDialogShow(string title, string message, bool indeterminate, bool allowCancel)
        {
        }

        public void ProgressDialogResume()
        {
        }

        public void ProgressDialogHide()
        {
        }

        public void ProgressDialogDisplayLabels(string title, string message)
        {
        }

        public void ProgressDialogCurrentProgress(int current, int max)
        {
        }

        public View ContentPrepared() => Content;
    }
}
