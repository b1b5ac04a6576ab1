/*
 * Builds a page with a bar of tabs along the bottom. Each child of the page element becomes a tab,
 * and tapping it swaps that tab's view into the middle row of a three-row grid. A List child that
 * has its own children becomes a header tab, and tapping it fades a vertical sub-menu in or out
 * just above the bar. The constructor creates the outer absolute layout at once; a main-thread
 * callback then runs FillContent to build every tab and view, and ChangeActiveTab highlights the
 * first tab. Several dictionaries keyed by tab Grid share the state, and the appearance hooks
 * re-subscribe messages and rebuild toolbars.
 */
namespace MobileApp.Ui.ViewElement
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Common.ApiContainer;
    using Common.Enums;
    using FFImageLoading.Forms;
    using MobileApp.Ui.DefaultView;
    using Newtonsoft.Json.Linq;
    using Resources;
    using Ui.Container;
    using Ui.Extension;
    using Ui.Helper;
    using Ui.Navigation;
    using Xamarin.Essentials;
    using Xamarin.Forms;

    public class MenuTabsElement : ContentPageExtended, IViewElementParent, Logic.Service.IApiCallerDone
    {
        /// <summary>
        /// Helper that wraps the layout in the spinner panel and receives task-done and waiting
        /// calls. It is also published through the static PageBase property.
        /// </summary>
        private PageBase pageBase;
        private DataContentPageElement tabListElement;
        private DesignStylePage currentDesignStyle;

        ////
        private ContentView contentView;
        /// <summary>
        /// View of the selected tab, shown in contentView. Back presses, API results and toolbar
        /// rebuilding are all dispatched to it.
        /// </summary>
        private View activeView;
        private View previousView;
        /// <summary>
        /// Tab grid whose element carries a tag starting with "menu.tabsmain". ChangeActiveTab
        /// never recolours it, so it keeps its transparent background. If several tabs carry the
        /// tag, the last one prepared is kept.
        /// </summary>
        private Grid mainTabItem;
        /// <summary>
        /// Highlighted top-level tab. FillContent sets it to the first tab, and ChangeActiveTab
        /// replaces it only when the new tab is not a sub-menu entry.
        /// </summary>
        private Grid lastActiveTab;
        /// <summary>
        /// Highlighted sub-menu entry, or null. It is cleared as soon as a tab other than its own
        /// header is chosen.
        /// </summary>
        private Grid lastActiveSubTab;
        private AbsoluteLayout absoluteLayout;
        private double deviceWidth;
        /// <summary>
        /// Number of top-level tabs, used to split the device width into equal columns.
        /// </summary>
        private int childCount;
        private Thickness menuTabPadding;
        private double menuTabWidth;
        private double menuImageHeight;
        private double menuImageWidth;
        /// <summary>
        /// Ratio from ItemThumbnailWidthRatio that shrinks the width, padding and image size of
        /// sub-menu entries compared with top-level tabs.
        /// </summary>
        private double subMenuScaleFactor;
        private Thickness subMenuTabPadding;
        private double subMenuTabWidth;
        private double bannerHeight;
        /// <summary>
        /// Height of one top-level tab. Each non-sub-menu PrepareTabGrid call overwrites it, so the
        /// last top-level tab decides it; TabHeight exposes it and the bar height is derived from
        /// it.
        /// </summary>
        private double tabGridHeight;
        private Grid fullViewLayout;
        /// <summary>
        /// Top-level tab grids in child order. The index carried by the "MenuTabsGoToTab" message
        /// is looked up here.
        /// </summary>
        private IList<Grid> tabGrids = new List<Grid>();
        /// <summary>
        /// Content view of every tab that went through PrepareTab, top-level or sub-menu. Header
        /// tabs have no entry, and the value can be null, in which case a tap pushes a page
        /// instead.
        /// </summary>
        private Dictionary<Grid, View> contentViews = new Dictionary<Grid, View>();
        /// <summary>
        /// Source element of each prepared tab. It is kept unresolved, so a tab that links to a
        /// page pushes the link element itself when it has no view.
        /// </summary>
        private Dictionary<Grid, DataContentPageElement> contentViewElements = new Dictionary<Grid, DataContentPageElement>();
        /// <summary>
        /// For each header tab, its floating sub-menu grid and whether that sub-menu is currently
        /// shown. The flag is flipped only after the fade animation ends.
        /// </summary>
        private Dictionary<Grid, (Grid SubMenu, bool IsSubMenuDisplay)> subMenus = new Dictionary<Grid, (Grid, bool)>();
        /// <summary>
        /// Maps each sub-menu entry to its header tab. ChangeActiveTab uses membership in this map
        /// to tell sub-menu entries from top-level tabs.
        /// </summary>
        private Dictionary<Grid, Grid> subTabs = new Dictionary<Grid, Grid>();
        /// <summary>
        /// Selected and unselected picture names for each tab and sub-menu entry. Pictures are
        /// swapped only when the two names differ.
        /// </summary>
        private Dictionary<View, PictosSelected> pictosSelected = new Dictionary<View, PictosSelected>();
        /// <summary>
        /// Prevents a second MessagingCenter subscription, since OnAppearing, AppearedHook and
        /// PageActivatedAfterChildPop can all run for one appearance.
        /// </summary>
        private bool isSubscribedToEvents;

        ////
        private string callWarningOrErrorDisplayed;

        /// <summary>
        /// The base constructor receives the animation, the element and its style. The fields are
        /// filled only when the iOS special-page flag is off.
        /// </summary>
        public MenuTabsElement(DataContentPageElement contentElement, PageAnimationType pageAnimation = PageAnimationType.Default)
            : base(pageAnimation, contentElement, contentElement.DesignStylePageSafe())
        {
            // With App.SpecialPageToFixBarIconsOnIos set, construction stops here. No layout is
            // built, Instance and PageBase keep their previous values, and every field stays at
            // its default.
            if (App.SpecialPageToFixBarIconsOnIos)
            {
                return;
            }

            // Set before any tab exists, so the newest MenuTabsElement takes over. ChangeActiveTab
            // returns at once on any older instance.
            MenuTabsElement.Instance = this;
            this.tabListElement = contentElement ?? throw new ArgumentNullException(nameof(contentElement));

            ////
            // First set the style for the menu and its sub-pageelement
            this.currentDesignStyle = contentElement.DesignStylePageSafe();
            // The page background and the pageBase use the same style that the base constructor
            // received.
            this.BackgroundColor = DesignStyleHelper.ConvertFromHex(this.currentDesignStyle.Background.BackgroundColor);
            this.pageBase = new PageBase(this, true, this.currentDesignStyle);
            MenuTabsElement.PageBase = this.pageBase;

            ////
            // Then we create (thanks to the method PreparePanel) the general view reserved for
            // the spinner and long tap events.
            this.Content = this.pageBase.PreparePanel(this.BuildLayout(), false);

            ////
            // When the full view has finished to build, we add the tabs and set the active one
            Device.BeginInvokeOnMainThread(async () =>
            {
                await this.FillContent();
                this.ChangeActiveTab(this.lastActiveTab, true);
            });

            // Runs the helper's appearing logic once, before the tabs are built;
            // ActivatedAgainPrepare calls it again later.
            this.pageBase.OnAppearing();
        }

        public static PageBase PageBase { get; private set; }

        public static MenuTabsElement Instance { get; private set; }

        public double TabHeight => this.tabGridHeight;

        /// <summary>
        /// Build the layout where the tabs but also the elements belonging to the tabs are added.
        /// </summary>
        /// <returns>A view.</returns>
        private View BuildLayout()
        {
            // Root of the page. It holds the full grid at proportional bounds and the sub-menus at
            // absolute positions on top of it, so a sub-menu can cover the content row.
            this.absoluteLayout = new AbsoluteLayout { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
            return this.absoluteLayout;
        }

        /// <summary>
        /// Fil the content with tabs, set their images etc.
        /// Also creates the children of each tab.
        /// </summary>
        /// <returns>A task to wait for the end of the build.</returns>
        private async Task FillContent()
        {
            var backgroundColor = DesignStyleHelper.ConvertFromHex(this.currentDesignStyle.Background.BackgroundColor);

            ////
            this.deviceWidth = UiHelper.DeviceWidth;
            this.childCount = this.tabListElement.Childs.Length;
            this.menuTabPadding = new Thickness(this.currentDesignStyle.List.ItemPadding.Left, this.currentDesignStyle.List.ItemPadding.Top, this.currentDesignStyle.List.ItemPadding.Right, this.currentDesignStyle.List.ItemPadding.Bottom);
            // The width left after the gaps between tabs (ItemThumbnailPadding.Top each, one fewer
            // than the tab count) is split equally. Example: width 400, 4 tabs, gap 2 gives (400 -
            // 6) / 4 = 98.5.
            this.menuTabWidth = (this.deviceWidth - this.currentDesignStyle.List.ItemThumbnailPadding.Top * (this.childCount - 1)) / this.childCount;
            // The image spans the tab minus its side padding. With left and right padding of 5,
            // the 98.5 tab above gives 88.5.
            this.menuImageWidth = this.menuTabWidth - this.menuTabPadding.Left - this.menuTabPadding.Right;
            this.menuImageHeight = this.currentDesignStyle.List.RowHeight;
            this.subMenuScaleFactor = this.currentDesignStyle.List.ItemThumbnailWidthRatio;
            // Every side of the padding is scaled. Padding 5 with a factor of 0.8 becomes 4.
            this.subMenuTabPadding = new Thickness(this.menuTabPadding.Left * this.subMenuScaleFactor, this.menuTabPadding.Top * this.subMenuScaleFactor, this.menuTabPadding.Right * this.subMenuScaleFactor, this.menuTabPadding.Bottom * this.subMenuScaleFactor);
            // Continuing the example, 98.5 × 0.8 gives sub-menu entries 78.8 wide.
            this.subMenuTabWidth = this.menuTabWidth * this.subMenuScaleFactor;

            ////
            var fullViewLayout = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0.0,
                Margin = 0.0,
                ColumnSpacing = 0.0,
                RowSpacing = 0.0,
                IsClippedToBounds = true,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                },
            };

            // Rows are 0 for a banner (auto), 1 for the tab content (star) and 2 for the tab bar
            // (auto).
            this.fullViewLayout = fullViewLayout;
            // The proportional rectangle (0, 0, 1, 1) with AbsoluteLayoutFlags.All makes the grid
            // fill the whole absolute layout.
            this.absoluteLayout.Children.Add(this.fullViewLayout, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);

            ////
            // Here we no longer hace places for the main image, or the title, or the tabs items because they are all available
            // in the children and will be placed inside the contentview arranged for them.
            View topBannerView = null;
            if (topBannerView != null)
            {
                this.bannerHeight = topBannerView.HeightRequest;
                if (Device.RuntimePlatform == Device.iOS)
                {
                    (topBannerView as Layout).Padding = new Thickness(0, UiHelper.SafeArea.Top, 0, 0);
                    this.bannerHeight += (topBannerView as Layout).Padding.Top;
                }

                fullViewLayout.Children.Add(topBannerView, 0, 0);
            }

            ////
            // For the top image
            CachedImage menuTopImage = null;
            // A tag "menu.tabstopimg=<name>" adds an image over the tab bar. The text after the
            // prefix is the picture name, taken from the first matching tag.
            if (this.tabListElement != null && this.tabListElement.Tags != null)
            {
                if (this.tabListElement.Tags.Any(t => t.StartsWith("menu.tabstopimg=")))
                {
                    menuTopImage = new CachedImage { CacheDuration = Logic.LogicConstants.ImageCacheForPictureTimeSpan, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.Start };
                    menuTopImage.BackgroundColor = Color.Transparent;
                    menuTopImage.Aspect = Aspect.AspectFit;
                    menuTopImage.Margin = 0.0;
                    var topImage = this.tabListElement.Tags.Where(t => t.StartsWith("menu.tabstopimg=")).First().Substring("menu.tabstopimg=".Length);
                    UiHelper.DefineImageSource(topImage, Logic.Service.ExternalApi.PictureAbsolutePath(topImage), menuTopImage);
                    // The height defaults to 20. A "menu.tabstopimgheight=<n>" tag replaces it,
                    // and Convert.ToInt32 throws FormatException if the text after the prefix is
                    // not an integer.
                    menuTopImage.HeightRequest = Convert.ToInt32(20);
                    if (this.tabListElement.Tags.Any(t => t.StartsWith("menu.tabstopimgheight=")))
                    {
                        menuTopImage.HeightRequest = Convert.ToInt32(this.tabListElement.Tags.Where(t => t.StartsWith("menu.tabstopimgheight=")).First().Substring("menu.tabstopimgheight=".Length));
                    }
                }
            }

            // Container in row 1 whose Content is replaced whenever another tab's view is
            // activated.
            this.contentView = new ContentView()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0.0,
            };

            fullViewLayout.Children.Add(this.contentView, 0, 1);

            ////
            // For the bottom tabs
            var menuGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                },
                ColumnDefinitions = new ColumnDefinitionCollection(),
                ColumnSpacing = this.currentDesignStyle.List.ItemThumbnailPadding.Top,
                Padding = 0.0,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(this.currentDesignStyle.List.SeparatorColor),
            };

            ////
            // Check if there is a pictosselected for the tabs of this page, if so use these images instead of the usual one
            var pictosSelectedElement = Helpers.DataContentSearchHelper.GetDataContentPageElementFromTagName(Logic.LogicState.CurrentDataContent, "menu.tabs.selectedpictures." + this.PageElement.Id, true)?.Element;

            // Each top-level child is handled in order. Its column index, its position in tabGrids
            // and its selected-picture index all equal childIndex.
            var childIndex = 0;
            while (childIndex < this.tabListElement.Childs.Length)
            {
                menuGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                var currentTabElement = this.tabListElement.Childs[childIndex];

                ////
                var tabGrid = await this.PrepareTabGrid(currentTabElement, false, menuTopImage != null ? menuTopImage.HeightRequest : 0);
                this.tabGrids.Add(tabGrid);

                ////
                // Check if there is a pictosselected for this tab on the Tabs-page, if so use these images instead of the usual one,
                // add the selected as the element image in the dictionary; additionally add the tab unselected as well
                if (pictosSelectedElement != null && pictosSelectedElement.Childs.Length > childIndex)
                {
                    this.pictosSelected.Add(tabGrid, new PictosSelected { SelectedPicto = pictosSelectedElement.Childs[childIndex].Image, UnselectedPicto = this.tabListElement.Childs[childIndex].ThumbImage });
                }
                else
                {
                    this.pictosSelected.Add(tabGrid, new PictosSelected { SelectedPicto = this.tabListElement.Childs[childIndex].ThumbImage, UnselectedPicto = this.tabListElement.Childs[childIndex].ThumbImage });
                }

                // The first tab starts highlighted, and its view is the one FillContent shows.
                if (childIndex == 0)
                {
                    this.lastActiveTab = tabGrid;
                }

                // A List element with at least one child becomes a header tab. It gets no content
                // view of its own, only a sub-menu, and a List without children is treated as a
                // plain tab.
                if (currentTabElement.ElementType == ElementType.List && currentTabElement.Childs?.Length > 0)
                {
                    ////
                    // This tab is actually a menu header containing submenu(s) that is (are) displayed by touch and
                    // hidden by touch again. Upon touch to submenu, an action takes place in MenuView or main App page
                    // Check if there is a pictosselected for this tab on the Tabs-page, if so use these images instead of the usual one
                    var pictosSelectedElementList = Helpers.DataContentSearchHelper.GetDataContentPageElementFromTagName(Logic.LogicState.CurrentDataContent, "menu.tabs.selectedpictures." + currentTabElement.Id, true)?.Element;

                    ////
                    // Sub-menu for the items in this header
                    var subMenuGrid = new Grid
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        RowDefinitions = new RowDefinitionCollection(),
                        ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = new GridLength(this.subMenuTabWidth, GridUnitType.Absolute) },
                        },
                        RowSpacing = this.currentDesignStyle.List.ItemThumbnailPadding.Top,
                        Padding = 0.0,
                        BackgroundColor = DesignStyleHelper.ConvertFromHex(this.currentDesignStyle.List.SeparatorColor),
                        Opacity = 0.0,
                        IsVisible = false,
                    };

                    // Each sub-menu entry is built like a tab but scaled down, registered with its
                    // header and given its own view and tap handler, then placed in its own auto
                    // row.
                    var subChildIndex = 0;
                    while (subChildIndex < currentTabElement.Childs.Length)
                    {
                        subMenuGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                        var subTabGrid = await this.PrepareTabGrid(currentTabElement.Childs[subChildIndex], true, menuTopImage != null ? menuTopImage.HeightRequest : 0);

                        ////
                        // Check if there is a pictosselected for this tab on the Tabs-page, if so use these images instead of the usual one,
                        // add the selected as the element image in the dictionary; additionally add the tab unselected as well
                        if (pictosSelectedElementList != null && pictosSelectedElementList.Childs.Length > subChildIndex)
                        {
                            this.pictosSelected.Add(subTabGrid, new PictosSelected { SelectedPicto = pictosSelectedElementList.Childs[subChildIndex].Image, UnselectedPicto = currentTabElement.Childs[subChildIndex].ThumbImage });
                        }
                        else
                        {
                            this.pictosSelected.Add(subTabGrid, new PictosSelected { SelectedPicto = currentTabElement.Childs[subChildIndex].ThumbImage, UnselectedPicto = currentTabElement.Childs[subChildIndex].ThumbImage });
                        }

                        // Links the entry to its header so ChangeActiveTab can keep the header
                        // highlighted while the entry is selected.
                        this.subTabs.Add(subTabGrid, tabGrid);

                        await this.PrepareTab(subTabGrid, currentTabElement.Childs[subChildIndex], true);
                        subMenuGrid.Children.Add(subTabGrid, 0, subChildIndex);
                        subChildIndex++;
                    }

                    // Left edge of the header's column plus half the width difference, which
                    // centres the sub-menu on the header. Example: tab 98.5, gap 2, index 2, entry
                    // width 78.8 gives 197 + 4 + 9.85 = 210.85.
                    var absoluteX = (this.menuTabWidth * childIndex) + (this.currentDesignStyle.List.ItemThumbnailPadding.Top * childIndex) + ((this.menuTabWidth - this.subMenuTabWidth) / 2);
                    AbsoluteLayout.SetLayoutFlags(subMenuGrid, AbsoluteLayoutFlags.None);
                    // Y starts at 0 with automatic size. The tap handler recomputes Y every time
                    // the sub-menu opens.
                    AbsoluteLayout.SetLayoutBounds(subMenuGrid, new Rectangle(absoluteX, 0, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
                    this.absoluteLayout.Children.Add(subMenuGrid);
                    // Every sub-menu starts hidden, and the tap handler keeps this flag equal to
                    // what is on screen.
                    this.subMenus.Add(tabGrid, (subMenuGrid, false));

                    ////
                    // Present or hide the submenu with a tap on the tab
                    var tapGestureRecognizer = new TapGestureRecognizer();
                    // Tapping a header toggles its sub-menu. Opening one first closes every other
                    // open sub-menu, so at most one is visible.
                    tapGestureRecognizer.Tapped += async (sender, e) =>
                    {
                        var tapGrid = (Grid)sender;
                        if (this.subMenus.ContainsKey(tapGrid))
                        {
                            // Same entry the indexer would return, unpacked into the sub-menu grid
                            // and its shown flag.
                            var (subMenu, isSubMenuDisplayed) = this.subMenus.FirstOrDefault(v => v.Key == tapGrid).Value;

                            if (isSubMenuDisplayed)
                            {
                                // Task.WhenAny over the single fade waits for the fade to finish
                                // before the grid is hidden.
                                await Task.WhenAny(subMenu.FadeTo(0, 250));
                                subMenu.IsVisible = false;
                            }
                            else
                            {
                                ////
                                // Close all the potential other opened subtabs
                                await this.CloseSubMenus();

                                // Places the sub-menu so its bottom edge sits on the top of the
                                // tapped tab. Example: layout 640, tab 90, sub-menu 200 gives Y =
                                // 350. The sub-menu is measured here, as one never shown has no
                                // height yet.
                                subMenu.IsVisible = true;
                                var subMenuHeight = subMenu.Measure(this.subMenuTabWidth, double.PositiveInfinity).Request.Height;
                                var absoluteY = absoluteLayout.Height - tapGrid.Height - subMenuHeight;
                                var subMenuGridBounds = AbsoluteLayout.GetLayoutBounds(subMenu);
                                AbsoluteLayout.SetLayoutBounds(subMenu, new Rectangle(subMenuGridBounds.Left, absoluteY, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
                                await subMenu.FadeTo(1, 250);
                            }

                            // The flag is flipped only after the animation has run. A second tap
                            // during a fade still sees the old state.
                            this.subMenus[tapGrid] = (subMenu, !isSubMenuDisplayed);
                        }

                        // A header is always in subMenus, so false is passed: the header is
                        // highlighted, but no view is notified and the content row is left as it
                        // is.
                        this.ChangeActiveTab(tapGrid, !this.subMenus.ContainsKey(tapGrid));
                    };

                    tabGrid.GestureRecognizers.Add(tapGestureRecognizer);
                }
                else
                {
                    // A plain tab gets its view and tap handler from PrepareTab. The child index
                    // stands in for the unused hidden flag, which is false only for the first tab.
                    await this.PrepareTab(tabGrid, currentTabElement, childIndex > 0 ? true : false);
                }

                menuGrid.Children.Add(tabGrid, childIndex, 0);

                childIndex++;
            }

            ////
            // Add a line over the tabs
            if (this.currentDesignStyle.List.ItemThumbnailPadding.Bottom > 0.0)
            {
                // When ItemThumbnailPadding.Bottom is above zero, a bar of that height in
                // ItemOptionalTextColor spans every tab column at the top of the bar.
                menuGrid.Children.Add(new BoxView { HeightRequest = this.currentDesignStyle.List.ItemThumbnailPadding.Bottom, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Start, Color = DesignStyleHelper.ConvertFromHex(this.currentDesignStyle.List.ItemOptionalTextColor) }, 0, this.tabListElement.Childs.Length, 0, 1);
            }

            fullViewLayout.Children.Add(menuGrid, 0, 2);

            if (menuTopImage != null)
            {
                // The top image shares row 2 with menuGrid. It is added later, so it is drawn over
                // the tabs at the top of that cell.
                fullViewLayout.Children.Add(menuTopImage, 0, 2);
            }

            // The bar is one tab tall plus the top image's height, which matches the top margin
            // given to non-main tabs.
            menuGrid.HeightRequest = this.tabGridHeight + (menuTopImage != null ? menuTopImage.HeightRequest : 0);

            // The first entry of contentViews becomes the visible view. First() throws
            // InvalidOperationException when no tab has been prepared.
            this.activeView = this.contentViews.First().Value;

            this.contentView.Content = this.activeView;

            // Subscriptions, toolbars and the appeared call are refreshed now that activeView is
            // set.
            this.ActivatedAgainPrepare();
        }

        public float MaximalWidth()
        {
            // Child views are given the full device width, whatever the tab count.
            return UiHelper.DeviceWidth;
        }

        public void ChildLoaded(int elementId)
        {
        }

        public int ParentElementId()
        {
            // Id and Type come from the tab list element, so each child view sees the tabs page as
            // its parent.
            return this.tabListElement.Id;
        }

        public int ParentElementType()
        {
            return this.tabListElement.Type;
        }

        public bool ScrollEnabled()
        {
            return true;
        }

        /// <summary>
        /// newActiveTab must not be null, because Dictionary.ContainsKey throws
        /// ArgumentNullException on a null key. It returns at once unless this page is the current
        /// Instance.
        /// </summary>
        private void ChangeActiveTab(Grid newActiveTab, bool activeTabHasChanged)
        {
            if (MenuTabsElement.Instance != this)
            {
                return;
            }

            ////
            // For the old active tab: change the background colour
            if (!this.subTabs.ContainsKey(newActiveTab))
            {
                // The main tab is skipped, so it keeps its transparent background and its title
                // colour.
                if (this.lastActiveTab != null && this.lastActiveTab != this.mainTabItem)
                {
                    // The exact Label type is matched, so a derived label type would not be
                    // recoloured.
                    var labelLastActiveTab = this.lastActiveTab.Children.Where(c => c.GetType() == typeof(Label)).FirstOrDefault() as Label;
                    if (labelLastActiveTab != null)
                    {
                        labelLastActiveTab.TextColor = DesignStyleHelper.ConvertFromHex(this.currentDesignStyle.List.ItemTitleTextColor);
                    }

                    if (this.pictosSelected.ContainsKey(this.lastActiveTab))
                    {
                        var pictosSelected = this.pictosSelected[this.lastActiveTab];
                        if (pictosSelected.IsSelectedModified)
                        {
                            // The picture is swapped only when the image inside the tab's
                            // StackLayoutDefault is a CachedImage. A plain Image built for an
                            // empty ThumbImage is left alone.
                            var stackLayoutLastActiveTab = this.lastActiveTab.Children.Where(c => c.GetType() == typeof(StackLayoutDefault)).FirstOrDefault() as StackLayoutDefault;
                            var imageLastActiveTab = stackLayoutLastActiveTab?.Children.Where(c => c.GetType() == typeof(CachedImage)).FirstOrDefault();
                            if (imageLastActiveTab is CachedImage imageLastActiveTabAsCachedImage)
                            {
                                UiHelper.DefineImageSource(pictosSelected.UnselectedPicto, Logic.Service.ExternalApi.PictureAbsolutePath(pictosSelected.UnselectedPicto), imageLastActiveTabAsCachedImage);
                            }
                        }
                    }

                    this.lastActiveTab.BackgroundColor = DesignStyleHelper.ConvertFromHex(this.currentDesignStyle.List.BackgroundColor);
                }
            }

            ////
            //In case of a tab with subtabs, the last selected is a main tab and not a tab, we change the color only of the new tab
            if (this.lastActiveSubTab != null)
            {
                ////
                // For the old active tab: change the background colour
                if (!this.subTabs.ContainsKey(this.lastActiveSubTab) || this.subTabs[this.lastActiveSubTab] != newActiveTab)
                {
                    var labelLastActiveTab = this.lastActiveSubTab.Children.Where(c => c.GetType() == typeof(Label)).FirstOrDefault() as Label;
                    if (labelLastActiveTab != null)
                    {
                        labelLastActiveTab.TextColor = DesignStyleHelper.ConvertFromHex(this.currentDesignStyle.List.ItemTitleTextColor);
                    }

                    if (this.pictosSelected.ContainsKey(this.lastActiveSubTab))
                    {
                        var pictosSelected = this.pictosSelected[this.lastActiveSubTab];
                        if (pictosSelected.IsSelectedModified)
                        {
                            var stackLayoutLastActiveTab = this.lastActiveSubTab.Children.Where(c => c.GetType() == typeof(StackLayoutDefault)).FirstOrDefault() as StackLayoutDefault;
                            var imageLastActiveTab = stackLayoutLastActiveTab?.Children.Where(c => c.GetType() == typeof(CachedImage)).FirstOrDefault();
                            if (imageLastActiveTab is CachedImage imageLastActiveTabAsCachedImage)
                            {
                                UiHelper.DefineImageSource(pictosSelected.UnselectedPicto, Logic.Service.ExternalApi.PictureAbsolutePath(pictosSelected.UnselectedPicto), imageLastActiveTabAsCachedImage);
                            }
                        }
                    }

                    this.lastActiveSubTab.BackgroundColor = DesignStyleHelper.ConvertFromHex(this.currentDesignStyle.List.BackgroundColor);
                    this.lastActiveSubTab = null;
                }
            }

            ////
            // For the new tab: to be the main function, we change its background color
            if (newActiveTab != null && newActiveTab != this.mainTabItem)
            {
                var labelNewActiveTab = newActiveTab.Children.Where(c => c.GetType() == typeof(Label)).FirstOrDefault() as Label;
                if (labelNewActiveTab != null)
                {
                    labelNewActiveTab.TextColor = DesignStyleHelper.ConvertFromHex(this.currentDesignStyle.List.ItemSubtitleTextColor);
                }

                if (this.pictosSelected.ContainsKey(newActiveTab))
                {
                    var pictosSelected = this.pictosSelected[newActiveTab];
                    if (pictosSelected.IsSelectedModified)
                    {
                        var stackLayoutLastActiveTab = newActiveTab.Children.Where(c => c.GetType() == typeof(StackLayoutDefault)).FirstOrDefault() as StackLayoutDefault;
                        var imageLastActiveTab = stackLayoutLastActiveTab?.Children.Where(c => c.GetType() == typeof(CachedImage)).FirstOrDefault();
                        if (imageLastActiveTab is CachedImage imageLastActiveTabAsCachedImage)
                        {
                            UiHelper.DefineImageSource(pictosSelected.SelectedPicto, Logic.Service.ExternalApi.PictureAbsolutePath(pictosSelected.SelectedPicto), imageLastActiveTabAsCachedImage);
                        }
                    }
                }

                newActiveTab.BackgroundColor = DesignStyleHelper.ConvertFromHex(this.currentDesignStyle.List.ItemBorderColor);
            }

            ////
            // Selection up/down to change
            if (!this.subTabs.ContainsKey(newActiveTab))
            {
                this.lastActiveTab = newActiveTab;
            }
            else
            {
                this.lastActiveSubTab = newActiveTab;
            }

            ////
            //When the active tab has changed and the new view is ITabContentView, we inform it that it becomes visible
            if (activeTabHasChanged && this.activeView is ITabContentView iTabContentViewOfNewActiveView)
            {
                iTabContentViewOfNewActiveView.TabElementVisible();
                iTabContentViewOfNewActiveView.TabElementAddNecessaryToolBarItem();

                String title = iTabContentViewOfNewActiveView.TabElementPageTitle();

                var navigStack = NavigationState.NavigationPage?.Navigation?.NavigationStack;
                // The title is changed only when the navigation stack holds at most one page, so a
                // page pushed above the tabs keeps its own title.
                if (navigStack != null && navigStack.Count <= 1)
                {
                    var detailPage = NavigationState.DetailPage;
                    if (detailPage != null)
                    {
                        //Set the title of the  detailPage here
                        if (!String.IsNullOrWhiteSpace(title))
                        {
                            // A non-blank title from the view wins. Otherwise the detail page
                            // shows the BarTitle of the current menu selection.
                            detailPage.Title = title;
                        }
                        else if (NavigationState.MenuSelection != null)
                        {
                            //Default title because tabs are displayed.
                            detailPage.Title = NavigationState.MenuSelection.BarTitle;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the visual grid of one tab or sub-menu entry: an image row, an optional title row
        /// and, on iOS for top-level tabs, a spacer row. It attaches no gesture and registers no
        /// view.
        /// </summary>
        private async Task<Grid> PrepareTabGrid(DataContentPageElement currentTabElement, bool isSubMenu, double notMainTopMargin)
        {
            var scaleFactor = isSubMenu ? this.subMenuScaleFactor : 1.0;
            // A tab counts as main when any of its tags starts with "menu.tabsmain".
            bool isMainTab = currentTabElement.Tags != null && currentTabElement.Tags.Any(t => t.StartsWith("menu.tabsmain"));

            ////
            var tabGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(this.menuImageHeight * scaleFactor, GridUnitType.Absolute) },
                },
                ColumnDefinitions =
                {
                   new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                },
                RowSpacing = 2,
                Padding = isSubMenu ? this.subMenuTabPadding : this.menuTabPadding,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(this.currentDesignStyle.List.BackgroundColor),
            };

            var imageStack = new StackLayoutDefault
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Padding = new Thickness(0),
                BackgroundColor = Color.Transparent,
            };

            ////
            var image = string.IsNullOrEmpty(currentTabElement.ThumbImage) ? new Image() : await UiHelper.BuildImage(currentTabElement.ThumbImage, Logic.Service.ExternalApi.PictureAbsolutePath(currentTabElement.ThumbImage), Aspect.AspectFit);
            image.HorizontalOptions = LayoutOptions.Center;
            image.VerticalOptions = LayoutOptions.Center;
            image.HeightRequest = this.menuImageHeight * scaleFactor;
            image.WidthRequest = this.menuImageWidth * scaleFactor;
            image.BackgroundColor = Color.Transparent;
            if (isMainTab)
            {
                // The main tab's image is 20% larger, for example 40 becoming 48. It gets a 5 top
                // margin, a transparent background, and is recorded as mainTabItem.
                image.HeightRequest = image.HeightRequest * 1.2;
                image.WidthRequest = image.WidthRequest * 1.2;
                image.Margin = new Thickness(0, 5, 0, 0);
                tabGrid.BackgroundColor = Color.Transparent;
                this.mainTabItem = tabGrid;
            }
            else
            {
                // Non-main top-level tabs get notMainTopMargin added to their top margin, while
                // sub-menu entries get none, which lets a main tab's larger image reach higher
                // than its neighbours.
                tabGrid.Margin = new Thickness(tabGrid.Margin.Left, tabGrid.Margin.Top + (isSubMenu ? 0.0 : notMainTopMargin), tabGrid.Margin.Right, tabGrid.Margin.Bottom);
            }

            imageStack.Children.Add(image);

            tabGrid.Children.Add(imageStack, 0, 0);

            ////
            // Title if needed
            if (!string.IsNullOrWhiteSpace(currentTabElement.Title))
            {
                if (isSubMenu)
                {
                    tabGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                }
                else
                {
                    // Sub-menu titles get an auto row. Top-level titles get a fixed 15 per title
                    // line, so every top-level tab contributes the same height.
                    tabGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(15 * this.currentDesignStyle.List.ItemTitleLineCount, GridUnitType.Absolute) });
                }

                tabGrid.Children.Add(
                    new Label
                    {
                        Text = currentTabElement.Title,
                        TextColor = DesignStyleHelper.ConvertFromHex(this.currentDesignStyle.List.ItemTitleTextColor),
                        BackgroundColor = Color.Transparent,
                        FontSize = isSubMenu ? this.currentDesignStyle.List.ItemThumbnailPadding.Right : this.currentDesignStyle.List.ItemThumbnailPadding.Left,
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalTextAlignment = TextAlignment.Start,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        MaxLines = isSubMenu ? this.currentDesignStyle.List.ItemSubtitleLineCount : this.currentDesignStyle.List.ItemTitleLineCount,
                        LineBreakMode = isSubMenu ? LineBreakMode.WordWrap : (this.currentDesignStyle.List.ItemTitleLineCount <= 1 ? LineBreakMode.NoWrap : LineBreakMode.WordWrap),
                        Margin = 0.0,
                    },
                    0,
                    1);
            }

            ////
            // Add space at the bottom of each tab for its background color
            if (Device.RuntimePlatform == Device.iOS && !isSubMenu)
            {
                // On iOS a spacer of half the bottom safe area extends the tab's background down
                // to the screen edge. It sits in row 1 when there is no title and row 2 otherwise.
                tabGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(UiHelper.SafeArea.Bottom / 2, GridUnitType.Absolute) });
                tabGrid.Children.Add(
                    new StackLayoutDefault
                    {
                        VerticalOptions = LayoutOptions.Fill,
                        HorizontalOptions = LayoutOptions.Fill,
                        Orientation = StackOrientation.Vertical,
                        Spacing = 0,
                        Padding = new Thickness(0),
                        BackgroundColor = Color.Transparent,
                    },
                    0,
                    string.IsNullOrWhiteSpace(currentTabElement.Title) ? 1 : 2);
            }

            ////
            // One height for all the tabs
            if (!isSubMenu)
            {
                // The height counts only absolute rows plus vertical padding. RowSpacing and
                // margins are not included. Example: image 40, title 15, iOS spacer 17, padding 5
                // and 5 gives 82.
                this.tabGridHeight = tabGrid.RowDefinitions.Where(rd => rd.Height.IsAbsolute).Sum(rd => rd.Height.Value) + tabGrid.Padding.Top + tabGrid.Padding.Bottom;
            }

            return tabGrid;
        }

        /// <summary>
        /// Creates the view shown for one tab or entry, registers it under the grid, and attaches
        /// the tap that activates it. currentlyHidden is not read.
        /// </summary>
        private async Task PrepareTab(Grid tabGrid, DataContentPageElement currentTabElement, bool currentlyHidden = false)
        {
            ////
            // For a tab linked to a page, the view is built from the linked element
            var linkedElement = currentTabElement;
            // An internal link with a page id is resolved to the found element, or else to the
            // found page's element. Otherwise the tab's own element is used.
            if (linkedElement.Type == (int)ElementType.InternalLink && linkedElement.LinkedPageId != 0)
            {
                var linkedPageOrElement = Helpers.DataContentSearchHelper.GetDataContentPageElementFromId(Logic.LogicState.CurrentDataContent, linkedElement.LinkedPageId);
                if (linkedPageOrElement != null && linkedPageOrElement.PageOrElementFound)
                {
                    linkedElement = linkedPageOrElement.Element;
                    if (linkedElement == null && linkedPageOrElement.Page != null)
                    {
                        linkedElement = linkedPageOrElement.Page.Element;
                    }
                }
            }

            // The page is passed as IViewElementParent, so the child view can read its width limit
            // and parent id from it.
            var contentView = await ElementManager.CreateViewElement(this, linkedElement.ElementType, linkedElement.ElementSubType, linkedElement, null);

            ////
            this.contentViews.Add(tabGrid, contentView);
            // The unresolved tab element is stored, and a tab whose view is null pushes a page
            // built from it.
            this.contentViewElements.Add(tabGrid, currentTabElement);

            ////
            // When the Tab is pressed, show its children on the full width
            var tapGestureRecognizer = new TapGestureRecognizer();
            // The handler closes over this tab's contentView, so the comparison below detects
            // whether the tapped tab was already active.
            tapGestureRecognizer.Tapped += async (sender, e) =>
            {
                if (this.contentViews.ContainsKey((Grid)sender))
                {
                    var viewForTab = this.contentViews.First(v => v.Key == (Grid)sender).Value;
                    if (viewForTab != null)
                    {
                        // Tapping the active tab again gives false: no hidden or visible
                        // notifications run, but the highlight is still reapplied.
                        var activeTabHasChanged = this.activeView != contentView;
                        if (this.activeView is ITabContentView iTabContentViewOfOldActiveView && activeTabHasChanged)
                        {
                            // The outgoing view is told it is hidden before activeView moves on.
                            iTabContentViewOfOldActiveView.TabElementHidden();
                        }

                        this.activeView = contentView;

                        ////
                        //When a tab is changed, the new  is selected and the previous one ITabContentView, or vice versa
                        this.ChangeActiveTab(sender as Grid, activeTabHasChanged);
                    }
                    else
                    {
                        // A tab without a view pushes a normal page for its element instead, and
                        // the active tab and content stay as they were.
                        var contentViewElement = this.contentViewElements[(Grid)sender];
                        var pageToDisplay = PageManager.CreatePageElement(null, PageType.Normal, contentViewElement, null, true, false, PageAnimationType.Default);
                        await NavigationState.NavigationPage.Navigation.PushAsync(pageToDisplay);
                    }

                    if (viewForTab != null)
                    {
                        this.contentView.Content = this.activeView;
                    }

                    ////
                    // Close all the potential other opened subtabs, that may occur from the activated tab
                    await this.CloseSubMenus();
                }
            };

            tabGrid.GestureRecognizers.Add(tapGestureRecognizer);
        }

        /// <summary>
        /// Hides every sub-menu flagged as shown, waiting for each 250 ms fade in turn, and clears
        /// its flag.
        /// </summary>
        private async Task CloseSubMenus()
        {
            // The keys are copied first because the loop writes new flags into the same
            // dictionary.
            var tabGridsWithSubMenusKeys = this.subMenus.Keys.ToList();
            foreach (var tabGridWithSubMenu in tabGridsWithSubMenusKeys)
            {
                var (subMenu, isSubMenuDisplayed) = this.subMenus[tabGridWithSubMenu];

                if (isSubMenuDisplayed)
                {
                    await Task.WhenAny(subMenu.FadeTo(0, 250));
                    subMenu.IsVisible = false;
                    this.subMenus[tabGridWithSubMenu] = (subMenu, !isSubMenuDisplayed);
                }
            }
        }

        protected override void OnAppearing()
        {
            // OnAppearing and AppearedHook both call ActivatedAgainPrepare. The subscription guard
            // keeps the message handlers from being registered twice.
            base.OnAppearing();
            this.ActivatedAgainPrepare();
        }

        protected override void AppearedHook()
        {
            base.AppearedHook();
            this.ActivatedAgainPrepare();
        }

        public override void PageActivatedAfterChildPop()
        {
            // Returning from a pushed page also tells the active view, when it implements
            // ITabContentView, that it is visible again after the pop.
            base.PageActivatedAfterChildPop();
            this.ActivatedAgainPrepare();
            if (this.activeView != null)
            {
                if (this.activeView is ITabContentView iTabContentViewOfOldActiveView)
                {
                    iTabContentViewOfOldActiveView.TabElementVisibleAfterChildPop();
                }
            }
        }

        /// <summary>
        /// Re-subscribes the messages and runs the helper's appearing logic. It then clears the
        /// toolbar of the detail page on iOS, or of the navigation page elsewhere, and lets the
        /// active view rebuild its toolbar items.
        /// </summary>
        private void ActivatedAgainPrepare()
        {
            this.SubscribeToInternalEvents();
            this.pageBase?.OnAppearing();

            ////
            Page subPageActive = null;
            if (Device.RuntimePlatform == Device.iOS)
            {
                subPageActive = NavigationState.DetailPage;
            }
            else
            {
                subPageActive = NavigationState.NavigationPage;
            }

            if (subPageActive != null)
            {
                MenuSelection.ClearToolBars(subPageActive);
            }

            // An active view that implements IMenuTabView is told it has appeared.
            if ((this.activeView as IMenuTabView) != null)
            {
                (this.activeView as IMenuTabView).AppearedView();
            }

            if (this.activeView is ITabContentView iTabContentViewOfOldActiveView)
            {
                iTabContentViewOfOldActiveView.TabElementAddNecessaryToolBarItem();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Unsubscribing while hidden makes "MenuTabsGoToTab" messages reach only a visible
            // tabs page.
            this.UnsubscribeFromInternalEvents();
            this.pageBase?.OnDisappearing();

            // Views are disposed only when the device hook reports that the application is
            // finishing, not on ordinary navigation away.
            if (DependencyService.Get<Logic.Platform.Hook.IDeviceHook>().IsApplicationFinished())
            {
                this.PageDestroyedHook();
            }
        }

        protected override void PageDestroyedHook()
        {
            // Every tab view that implements IMenuTabView is told the app is closing. Null views
            // and header tabs are skipped.
            foreach (var view in this.contentViews)
            {
                var menuTabView = view.Value as IMenuTabView;
                if (menuTabView != null)
                {
                    menuTabView.DisposeViewAppClosed();
                }
            }
        }

        protected override bool BackButtonPressedHook(bool defaultResult)
        {
            var result = defaultResult;

            ////
            // Call the possible method in the active view
            if (this.activeView is ITabContentView iTabContentViewOfOldActiveView)
            {
                // When the active view implements ITabContentView, its answer replaces the default
                // result. Otherwise the default is returned unchanged.
                result = iTabContentViewOfOldActiveView.BackButtonPressed();
            }

            return result;
        }

        protected override void AddNecessaryToolBarItemCustomHook(Page page, DataContentPageElement dataContentPageElement)
        {
            // Do nothing for this high class, the tabs will manage it.
        }

        private void SubscribeToInternalEvents()
        {
            if (this.isSubscribedToEvents)
            {
                return;
            }

            this.isSubscribedToEvents = true;

            // "MenuTabsGoToTab" selects a top-level tab by index. Example: with 3 tabs, index 2 is
            // shown, while 3, a negative index or a header tab is ignored. Unlike a tap, the old
            // view gets no hidden call, and a null view would empty the content row.
            MessagingCenter.Subscribe<InternalEvent>(this, "MenuTabsGoToTab", async (eventMessage) =>
            {
                var parameters = eventMessage.Parameter as GoToTabEventViewModel;
                if (parameters != null && parameters.GoToTab >= 0 && this.tabGrids != null && this.tabGrids.Count > parameters.GoToTab && this.contentViews.ContainsKey(this.tabGrids[parameters.GoToTab]))
                {
                    // A target tab without a content view, such as a header tab, is ignored above.
                    this.activeView = this.contentViews.First(v => v.Key == this.tabGrids[parameters.GoToTab]).Value;
                    // activeView is set before this call so the visible notification goes to the
                    // new view.
                    this.ChangeActiveTab(this.tabGrids[parameters.GoToTab], true);
                    this.contentView.Content = this.activeView;
                    await this.CloseSubMenus();
                }
            });

            MessagingCenter.Subscribe<InternalEvent>(this, "MenuTabsBannerIconPressed", (eventMessage) =>
            {
                return;
            });

            MessagingCenter.Subscribe<InternalEvent>(this, "MenuTabsOpenOutFromMenuView", (eventMessage) =>
            {
                var parameters = eventMessage.Parameter as OpenOutFromMenuViewEventViewModel;
                _ = parameters.Element;
                return;
            });

            MessagingCenter.Subscribe<InternalEvent>(this, "MenuTabsCloseOutFromMenuView", (eventMessage) =>
            {
                return;
            });
        }

        private void UnsubscribeFromInternalEvents()
        {
            // All four handlers are removed and the flag is reset, so the next appearance
            // subscribes again.
            MessagingCenter.Unsubscribe<InternalEvent>(this, "MenuTabsGoToTab");
            MessagingCenter.Unsubscribe<InternalEvent>(this, "MenuTabsBannerIconPressed");
            MessagingCenter.Unsubscribe<InternalEvent>(this, "MenuTabsOpenOutFromMenuView");
            MessagingCenter.Unsubscribe<InternalEvent>(this, "MenuTabsCloseOutFromMenuView");

            this.isSubscribedToEvents = false;
        }

        /// <summary>
        /// Method called by the framework to inform that the call to the web-service is finished, with
        /// success at the network level or not.
        /// In case a very little i.e. empty result is returned by the service caller, the method CallInvalidResult is used instead.
        /// </summary>
        /// <param name="callerWaiting">The task that was waiting.</param>
        /// <param name="result">Some results (null in case of network layer problem.</param>
        /// <param name="raisedException">An exception.</param>
        public void TaskDone(Logic.Service.CallerWaiting callerWaiting, object result, Exception raisedException)
        {
            // Completion of a call is passed on to the page helper, which owns the waiting state.
            this.pageBase.TaskDone(callerWaiting, result, raisedException);
        }

        /// <summary>
        /// The method called by the framework when the task finished successfully but without enough datas
        /// to be a proper return.
        /// </summary>
        /// <param name="callerWaiting">The task that was waiting.</param>
        /// <param name="result">Some results (null in case of network layer problem.</param>
        public void CallInvalidResult(Logic.Service.CallerWaiting callerWaiting, object result)
        {
            // callerWaiting is checked before any work is queued. The spinner is hidden and the
            // network alert shown unless the caller already displayed one.
            if (callerWaiting == null)
            {
                throw new ArgumentNullException(nameof(callerWaiting));
            }

            Device.BeginInvokeOnMainThread(async () =>
            {
                // Do the necessary on the host page prior whatever action on the inner element of the page.
                this.pageBase.HideWaiting();

                if (!callerWaiting.NetworkErrorDisplayed)
                {
                    await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, GlobalResources.NetworkError, GlobalResources.Ok);
                }
            });

            // The view call runs on the caller's thread, outside the queued block, so it can run
            // before the spinner is hidden.
            if (this.activeView as IApiCallResult != null)
            {
                (this.activeView as IApiCallResult).ApiCallResult(callerWaiting, result, false);
            }
        }

        /// <summary>
        /// The method called by the framework when the task finished successfully with a valid result inside.
        /// </summary>
        /// <param name="callerWaiting">The task that was waiting.</param>
        /// <param name="result">Some results (null in case of network layer problem.</param>
        public void CallResultOk(Logic.Service.CallerWaiting callerWaiting, object result)
        {
            if (callerWaiting == null)
            {
                throw new ArgumentNullException(nameof(callerWaiting));
            }

            // Warnings and errors are checked only when the active view implements IApiCallResult.
            // The view still receives true whatever the check returns.
            if (this.activeView as IApiCallResult != null)
            {
                if (result is WelvaVan.DataObjects.ResponseBase responseBase)
                {
                    this.CheckIfNoWarningAndError(responseBase);
                }

                (this.activeView as IApiCallResult).ApiCallResult(callerWaiting, result, true);
            }

            // The spinner is hidden after the view has handled the result.
            this.pageBase.HideWaiting();
        }

        /// <summary>
        /// Joins every error message and then every warning message, each followed by a newline.
        /// Example: errors "A" and "B" give "A\nB\n". It returns false when it queues an alert, and
        /// true when there are no messages or the same text is already on screen.
        /// </summary>
        public bool CheckIfNoWarningAndError(WelvaVan.DataObjects.ResponseBase responseBase)
        {
            ////
            // Verify if there is no error in the WelvaVan.DataObjects.ResponseBase
            string errorsOrWarnings = string.Empty;
            foreach (var error in responseBase.Errors)
            {
                errorsOrWarnings += error.Message + "\n";
            }

            foreach (var warning in responseBase.Warnings)
            {
                errorsOrWarnings += warning.Message + "\n";
            }

            // Identical text that arrives while its alert is still open returns true without
            // showing a second alert.
            if (errorsOrWarnings != string.Empty && this.callWarningOrErrorDisplayed != errorsOrWarnings)
            {
                this.callWarningOrErrorDisplayed = errorsOrWarnings;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralInformation, errorsOrWarnings, GlobalResources.Ok);
                    // Cleared after dismissal so the same messages can be shown again by a later
                    // call.
                    this.callWarningOrErrorDisplayed = null;
                });

                return false;
            }

            return true;
        }

        /// <summary>
        /// Method to retrieve an alternative web-page to the downloaded chosen content.
        /// The web-page is accessed only if the call to the many available re-designs of
        /// the web-site fail. It's the last resort!
        /// </summary>
        /// <param name="callerWaiting">The task in which this method is called.</param>
        /// <returns>An alternative URI towards a web-page ready to be reffered in a WebView.</returns>
        public System.Uri AlternativeWebpage(Logic.Service.CallerWaiting callerWaiting)
        {
            // Returns the same fixed address for every caller, whatever the callerWaiting.
            return new Uri("http://www.vendor.example/");
        }

        /// <summary>
        /// Picture names for one tab's two states. ChangeActiveTab reloads the image only when
        /// these differ.
        /// </summary>
        private class PictosSelected
        {
            /// <summary>
            /// Ordinal string comparison, so the same name, or two nulls, means no swap.
            /// </summary>
            public bool IsSelectedModified => this.UnselectedPicto != this.SelectedPicto;

            public string UnselectedPicto { get; set; }

            public string SelectedPicto { get; set; }
        }
    }
}
