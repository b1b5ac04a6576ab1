/*
 * The base content page: it builds its navigation-bar toolbar, applies a page design style, and
 * can cancel back presses and toggle the flyout menu gesture. The constructors store the style and
 * page element, then call DisplayToolbars. That clears the shared navigation page's toolbar and
 * adds the demo and page-specific items. Only the style-only constructor opts out, and it
 * suppresses toolbars for the page's whole life. Setting Content picks the background from the
 * explicit style, then from the page element's style, then from the app default. Lifecycle events
 * reach subclasses through public wrappers that call protected virtual hooks. DisableMenuGesture
 * stores the flyout gesture state in a field, and EnableMenuGesture reads it back, so the two
 * calls are meant to be used as a pair.
 */
using System;
using FFImageLoading.Forms;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Logic;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Specific.Common;
using MobileApp.Specific.Ui;
using MobileApp.Ui.Container;
using MobileApp.Ui.Controls;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Navigation;
using MobileApp.Ui.Platform;
using MobileApp.Ui.ViewElement;
using Xamarin.Forms;

namespace MobileApp.Ui.Extension
{
    public class ContentPageExtended : CustomContentPage, IPageCommon, IAnimationPage
    {
        public DataContentPageElement PageElement { get; private set; }
        public bool IsModal { get; set; }
        public bool SupportLandscape { get; set; }
        public bool ForceLandscape { get; set; }
        public bool IsInitialPage { get; set; }
        public bool HideNavigationBar { get; set; }
        public PageAnimationType PageAnimationToUse { get; set; }

        /// <summary>
        /// Defaults to false. Subclasses override it to report that the page is busy.
        /// </summary>
        public virtual bool IsPageBusy()
        {
            return false;
        }

        /// <summary>
        /// Resolved once per page and may be null, so OnAppearing and OnDisappearing check it
        /// before each call.
        /// </summary>
        private readonly IPageHook pageHook = DependencyService.Get<IPageHook>();
        private DesignStylePage designStylePage = null;
        /// <summary>
        /// Set only by the style-only constructor. It makes every later DisplayToolbars call return
        /// at once, so that page never changes the shared toolbar.
        /// </summary>
        private bool ignoreToolbarForPage = false;
        /// <summary>
        /// Stores the flyout's IsGestureEnabledIntern value as it was when DisableMenuGesture last
        /// ran. EnableMenuGesture reads it, and while it is false EnableMenuGesture does nothing.
        /// </summary>
        private bool gestureEnabledInternBefore = false;

        public ContentPageExtended(PageAnimationType pageAnimationToUse, DataContentPageElement pageElement)
        {
            SetDefaultBackButtonTitle();
            PageElement = pageElement;
            PageAnimationToUse = pageAnimationToUse;
            IsModal = false;
            DisplayToolbars();
        }
        public ContentPageExtended(PageAnimationType pageAnimationToUse, DataContentPageElement pageElement, DesignStylePage designStylePage)
        {
            SetDefaultBackButtonTitle();
            PageElement = pageElement;
            PageAnimationToUse = pageAnimationToUse;
            this.designStylePage = designStylePage;
            IsModal = false;
            DisplayToolbars();
        }

        /// <summary>
        /// IsModal is not assigned here, so it keeps the bool default of false.
        /// </summary>
        public ContentPageExtended(PageAnimationType pageAnimationToUse, DesignStylePage designStylePage)
        {
            SetDefaultBackButtonTitle();
            PageAnimationToUse = pageAnimationToUse;
            this.designStylePage = designStylePage;
            DisplayToolbars();
        }

        public ContentPageExtended(DesignStylePage designStylePage)
        {
            SetDefaultBackButtonTitle();
            this.designStylePage = designStylePage;
            ignoreToolbarForPage = true;
        }

        /// <summary>
        /// The toolbar belongs to the shared navigation page, not to this page, so the old items
        /// are cleared before new ones are added. The clear call runs before the null check, so it
        /// also receives a null page. The demo item goes in before the page-specific items.
        /// afterChildPop is passed on unchanged to AddNecessaryToolBarItem.
        /// </summary>
        protected void DisplayToolbars(bool afterChildPop = false)
        {
            if (ignoreToolbarForPage)
            {
                return;
            }

            Page page = NavigationState.NavigationPage;

            MenuSelection.ClearToolBars(page);

            if(page == null)
            {
                return;
            }

            MenuSelection.AddDemoToolBarItem(page);

            MenuSelection.AddNecessaryToolBarItem(this, page, PageElement, afterChildPop);
        }

        /// <summary>
        /// Runs when a pushed child page has been popped and this page is showing again. It
        /// rebuilds the toolbar with afterChildPop set to true.
        /// </summary>
        public virtual void PageActivatedAfterChildPop()
        {
            DisplayToolbars(true);
        }

        public virtual void DisplayPageToolBarItems()
        {
            DisplayToolbars();
        }

        private void SetDefaultBackButtonTitle()
        {
            if (SpecificUiConstants.CustomBackButtonText != null)
            {
                NavigationPage.SetBackButtonTitle(this, SpecificUiConstants.CustomBackButtonText);
            }
        }

        /// <summary>
        /// Resolves the style in a fixed order: the style given to the constructor, then the page
        /// element's own style, then the current data content's default page style. For example, a
        /// page built with only a DataContentPageElement uses that element's style.
        /// </summary>
        private DesignStylePage DesignStylePageSafe()
        {
            if (designStylePage != null)
            {
                return designStylePage;
            }
            else if (PageElement != null)
            {
                return PageElement.DesignStylePageSafe();
            }
            else
            {
                return LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (pageHook != null)
            {
                pageHook.OnAppearing(IsModal);
            }

            // The initial page does not refresh the navigation and status bar on appearing. Every
            // other page refreshes them from its PageElement, which can be null for pages built
            // without one.
            if (!IsInitialPage)
            {
                UiHelper.RefreshNavigationAndStatusBar(PageElement);
            }

            // The back-button title is applied again on every appearance, not just in the
            // constructor.
            SetDefaultBackButtonTitle();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (pageHook != null)
            {
                pageHook.OnDisappearing();
            }
        }

        public void Appeared()
        {
            AppearedHook();
        }

        /// <summary>
        /// By default, calling Appeared runs this page's OnAppearing logic again, including the
        /// hook call and the bar refresh. Overrides that don't call the base skip that logic.
        /// </summary>
        protected virtual void AppearedHook()
        {
            OnAppearing();
        }

        /// <summary>
        /// When on, a back press asks CustomBackButtonAction, and the page is popped only when it
        /// returns true (ported from the MAUI generation's ContentPageExtended).
        /// </summary>
        public bool EnableBackButtonOverride { get; set; }

        public Func<bool> CustomBackButtonAction { get; set; }

        /// <summary>
        /// While the override is on and an action is set, the press is always consumed by returning
        /// true. The page pops only if the action returns true. PopAsync is started but not
        /// awaited. In every other case the base handling decides.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (EnableBackButtonOverride && CustomBackButtonAction != null)
            {
                if (CustomBackButtonAction())
                {
                    Navigation.PopAsync();
                }

                return true;
            }

            return base.OnBackButtonPressed();
        }

        public virtual bool BackButtonPressed(bool defaultResult)
        {
            return BackButtonPressedHook(defaultResult);
        }

        /// <summary>
        /// Returns the caller's default unchanged unless a subclass overrides it.
        /// </summary>
        protected virtual bool BackButtonPressedHook(bool defaultResult)
        {
            return defaultResult;
        }

        public void Disappeared()
        {
            DisappearedHook();
        }

        /// <summary>
        /// If the audio hook reports that audio is playing, it is stopped before the disappearing
        /// logic runs, so sound does not go on once the page is gone.
        /// </summary>
        protected virtual void DisappearedHook()
        {
            PlatformsHooks.IAudioHook audioPlayer = DependencyService.Get<PlatformsHooks.IAudioHook>();

            if (audioPlayer != null && audioPlayer.IsPlaying)
            {
                audioPlayer.Stop();
            }

            OnDisappearing();
        }

        public void PageHidden()
        {
            PageHiddenHook();
        }

        protected virtual void PageHiddenHook()
        {
        }

        public void AddNecessaryToolBarItemCustom(Page page, DataContentPageElement dataContentPageElement)
        {
            AddNecessaryToolBarItemCustomHook(page, dataContentPageElement);
        }

        protected virtual void AddNecessaryToolBarItemCustomHook(Page page, DataContentPageElement dataContentPageElement)
        {
        }

        public void PageDestroyed()
        {
            PageDestroyedHook();
        }

        protected virtual void PageDestroyedHook()
        {
        }

        public bool PopAllowed()
        {
            return PopAllowedHook();
        }

        protected virtual bool PopAllowedHook()
        {
            return true;
        }

        public bool CancellableBack()
        {
            return CancellableBackHook();
        }

        protected virtual bool CancellableBackHook()
        {
            return false;
        }

        public void SetExtendedContent(View content)
        {
        }

        /// <summary>
        /// This hides ContentPage.Content with new, so the background handling runs only when the
        /// property is set through a ContentPageExtended-typed reference. A set through a
        /// ContentPage reference goes straight to the base property.
        /// </summary>
        public new View Content
        {
            set
            {
                View content = value;

                // With a background image, the content is wrapped in a one-cell grid. The logo
                // image goes in first and the given view second, so the view is drawn on top of
                // the logo.
                if (DesignStylePageSafe().Background.ImageEnabled)
                {
                    BackgroundColor = Color.White;

                    Grid gridView = new Grid
                    {
                        VerticalOptions = LayoutOptions.Fill,
                        HorizontalOptions = LayoutOptions.Fill,
                        Padding = new Thickness(0),
                        BackgroundColor = SpecificCommonConstants.CurrentApplicationBackgroundColor
                    };
                    gridView.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
                    gridView.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });

                    CachedImage background = null;

                    if (SpecificCommonConstants.HasSquareLaunchScreen)
                    {
                        background = new CachedImage()
                        {
                            Margin = 0,
                            Source = SpecificCommonConstants.GetCenterLogoName,
                            Aspect = Aspect.AspectFit,
                            WidthRequest = 200,
                            HeightRequest = 200,
                            VerticalOptions = LayoutOptions.Center,
                            HorizontalOptions = LayoutOptions.Center,
                            Opacity = IsInitialPage ? 1 : 0.2,
                            CacheDuration = LogicConstants.ImageCacheForPictureTimeSpan
                        };
                    }
                    else
                    {
                        background = new CachedImage()
                        {
                            Margin = 0,
                            Source = PlatformHelper.Picture("Default", SpecificCommonConstants.GetCenterLogoName, "logo"),
                            Aspect = Aspect.AspectFit,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Opacity = IsInitialPage ? 1 : 0.2,
                            CacheDuration = LogicConstants.ImageCacheForPictureTimeSpan
                        };
                    }

                    gridView.Children.Add(background, 0, 0);
                    gridView.Children.Add(value, 0, 0);
                    content = gridView;
                }
                else
                {
                    // Without a background image, the style's hex background colour is applied
                    // directly and the content is left unwrapped.
                    BackgroundColor = DesignStyleHelper.ConvertFromHex(DesignStylePageSafe().Background.BackgroundColor);
                }

                base.Content = content;
            }

            get
            {
                return base.Content;
            }
        }

        public PageAnimationType PageAnimationType
        {
            get { return PageAnimationToUse; }
        }

        public void PageStateChangedHidden()
        {
            PageHidden();
        }

        public void PageStateChangedDestroyed()
        {
            PageDestroyed();
        }

        public bool OnPopAllowed()
        {
            return PopAllowed();
        }

        public virtual void RefreshDisplay()
        {
        }

        /// <summary>
        /// Walks the view tree depth-first. Each view is told before its children that its parent
        /// was disposed. Only children exposed through Layout&lt;View&gt; are visited, and a null
        /// view ends that branch.
        /// </summary>
        protected static void CleanElementsAfterParentDispose(View view)
        {
            if (view == null)
            {
                return;
            }

            IElementCleanable elementCleanable = view as IElementCleanable;

            if (elementCleanable != null)
            {
                elementCleanable.ParentDisposed();
            }

            Layout<View> layout = view as Layout<View>;

            if (layout != null)
            {
                foreach (View subView in layout.Children)
                {
                    CleanElementsAfterParentDispose(subView);
                }
            }
        }

        /// <summary>
        /// True when the main page is not a MasterDetailPageFix, or when its internal gesture flag
        /// is off.
        /// </summary>
        protected bool IsMenuGestureDisabled
        {
            get
            {
                MasterDetailPageFix appMasterDetailPage = (Application.Current as App)?.MainPage as MasterDetailPageFix;
                return appMasterDetailPage == null || !appMasterDetailPage.IsGestureEnabledIntern;
            }
        }

        /// <summary>
        /// Opened from a page that has children (parentId set), the gesture is always turned off.
        /// Otherwise it is turned off only when the navigation stack holds more than one page. For
        /// example, with a stack of 2 it goes off, and on the root page alone it stays as it was.
        /// The earlier value is stored first in every case.
        /// </summary>
        protected void DisableMenuGesture(int? parentId)
        {
            MasterDetailPageFix appMasterDetailPage = (Application.Current as App)?.MainPage as MasterDetailPageFix;

            if (appMasterDetailPage != null)
            {
                gestureEnabledInternBefore = appMasterDetailPage.IsGestureEnabledIntern;

                if (parentId.HasValue)
                {
                    // directly from page with children - deactivate
                    appMasterDetailPage.IsGestureEnabledIntern = false;
                }
                else
                {
                    System.Collections.Generic.IReadOnlyList<Xamarin.Forms.Page> stack = MobileApp.Ui.Container.NavigationState.NavigationPage?.Navigation?.NavigationStack;

                    if (stack != null && stack.Count > 1)
                    {
                        // not on main page - deactivate
                        appMasterDetailPage.IsGestureEnabledIntern = false;
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing unless the gesture was on at the last DisableMenuGesture call. This keeps a
        /// gesture that was already off from being switched on.
        /// </summary>
        protected void EnableMenuGesture()
        {
            if (!gestureEnabledInternBefore)
            {
                return;
            }

            NavigationMenu appNavigationMenu = (Application.Current as App)?.MainPage as NavigationMenu;

            if (appNavigationMenu != null)
            {
                appNavigationMenu.IsGestureEnabledIntern = true;
            }
        }
    }
}
