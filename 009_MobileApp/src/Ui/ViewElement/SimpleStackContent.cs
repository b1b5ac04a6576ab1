/*
 * Hosts one content element in a stack layout set directly as page content, and can swap it later
 * through ReloadContent. The constructor may turn off the sliding-menu gesture and creates a GPS
 * localization manager for tags starting with "gpsmanager"; after the UI animation delay it loads
 * the element on the main thread and then initiates that manager. For Url elements the page
 * subscribes on appearing to the "WebShouldGoBack" and "ReloadWebUrl" messages, and its back,
 * refresh and reload handlers reach into the element's layout by position: a Grid at stack index 0
 * holding a WebView at 0, a loading Grid at 1 and an optional back Button at 2. PageDestroyedHook
 * removes the subscriptions, notifies the children, cleans the GPS manager and turns the menu
 * gesture back on.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Logic;
using MobileApp.Ui.Container;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Navigation;
using Xamarin.Forms;

namespace MobileApp.Ui.ViewElement
{
    public class SimpleStackContent : ContentPageExtended, IViewElementParent
    {
        /// <summary>
        /// Provides access to the used stacklayout.
        /// </summary>
        public StackLayout StackLayout => this.stack;

        /// <summary>
        /// Replaced by ReloadContent; all Url handling reads its ElementType, Tags, Url,
        /// UrlFormatted and ScriptAfterload.
        /// </summary>
        private DataContentPageElement currentElement;
        private readonly StackLayoutDefault stack;
        /// <summary>
        /// Lets the first OnAppearing set the stack opacity to 1 just once.
        /// </summary>
        private bool firstAppearing = true;
        /// <summary>
        /// Prevents a second subscription on later appearings; reset in PageDestroyedHook, so the
        /// page would subscribe again if it appeared anew.
        /// </summary>
        private bool internalEventsSubscribed = false;
        private GPSLocalizationManager gpsLocalizationManager;

        /// <inheritdoc />
        public SimpleStackContent(DataContentPageElement contentElement, bool isModal, PageAnimationType pageAnimation)
            : base(pageAnimation, contentElement)
        {
            this.currentElement = contentElement ?? throw new ArgumentNullException(nameof(contentElement));
            IsModal = isModal;

            // The gesture is turned off on a MasterDetailPageFix main page when the element has a
            // parent id, or, without one, only when the navigation stack already holds more than
            // one page; a top-level element on the root page keeps the gesture.
            if (contentElement.IsSlidingMenuInactive)
            {
                if (Application.Current is App appInstance
                    && appInstance.MainPage is MasterDetailPageFix disabledMaster)
                {
                    if (contentElement.ParentId != null)
                    {
                        disabledMaster.IsGestureEnabledIntern = false;
                    }
                    else
                    {
                        var navStack = NavigationState.NavigationPage?.Navigation?.NavigationStack;
                        if (navStack != null && navStack.Count > 1)
                        {
                            disabledMaster.IsGestureEnabledIntern = false;
                        }
                    }
                }
            }

            // Case-sensitive prefix match; a null Tags list leaves the manager unset.
            if (this.currentElement.Tags?.Where(t =>
                    t.StartsWith("gpsmanager", StringComparison.InvariantCulture)).Count() > 0)
            {
                this.gpsLocalizationManager = new GPSLocalizationManager();
            }

            // Fill options and zero padding; the element's own view decides its spacing.
            this.stack = new StackLayoutDefault
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                Padding = 0,
            };
            Content = this.stack;

            // Loading waits for UiConstants.DelayForUiAnimation, then runs on the main thread;
            // ReloadContent is async void and returns at its first await, so Initiate may begin
            // before the element is in the stack.
            Task.Delay(UiConstants.DelayForUiAnimation).ContinueWith(task =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    this.ReloadContent(this.currentElement);
                    if (gpsLocalizationManager != null)
                    {
                        await gpsLocalizationManager?.Initiate(this.currentElement);
                    }
                });
            });
        }

        /// <inheritdoc />
        protected override void OnAppearing()
        {
            // Opacity is set only on the first appearing; later appearings leave it as it is.
            if (firstAppearing)
            {
                this.StackLayout.Opacity = 1;
                firstAppearing = false;
            }

            if (!this.internalEventsSubscribed)
            {
                this.internalEventsSubscribed = true;

                // Only Url elements subscribe; each Subscribe is preceded by Unsubscribe, which
                // first removes any earlier registration of this page for that message.
                if (currentElement.ElementType == ElementType.Url)
                {
                    MessagingCenter.Unsubscribe<InternalEvent>(this, "WebShouldGoBack");
                    MessagingCenter.Subscribe<InternalEvent>(this, "WebShouldGoBack", eventMessage =>
                    {
                        // The message runs the same logic as the hardware back button.
                        this.OnBackButtonPressed();
                    });

                    MessagingCenter.Unsubscribe<InternalEvent>(this, "ReloadWebUrl");
                    MessagingCenter.Subscribe<InternalEvent>(this, "ReloadWebUrl", eventMessage =>
                    {
                        this.OnReloadWebUrlPressed();
                    });
                }
            }
        }

        /// <inheritdoc />
        protected override void PageDestroyedHook()
        {
            // Removing the Url subscriptions and clearing the flag go together, so a later
            // OnAppearing can subscribe again.
            base.PageDestroyedHook();
            if (this.currentElement.ElementType == ElementType.Url)
            {
                MessagingCenter.Unsubscribe<InternalEvent>(this, "WebShouldGoBack");
                MessagingCenter.Unsubscribe<InternalEvent>(this, "ReloadWebUrl");
            }

            this.internalEventsSubscribed = false;
            // Each child implementing IElementParentPageEvent is told the page is destroyed.
            foreach (var child in this.stack.Children)
            {
                if (child is IElementParentPageEvent childView)
                {
                    childView.PageDestroyed();
                }
            }

            if (this.gpsLocalizationManager != null)
            {
                this.gpsLocalizationManager?.Clean();
                this.gpsLocalizationManager = null;
            }

            // The gesture is turned back on only if the main page is a NavigationMenu.
            if (currentElement != null && currentElement.IsSlidingMenuInactive)
            {
                if (Application.Current is App appInstance && appInstance.MainPage is NavigationMenu enabledMaster)
                {
                    enabledMaster.IsGestureEnabledIntern = true;
                }
            }
        }

        /// <inheritdoc />
        protected override void AppearedHook()
        {
            // Children receive AppearedHook before this page's own OnAppearing logic runs.
            foreach (var child in this.stack.Children)
            {
                if (child is IElementParentPageEvent childView)
                {
                    childView.AppearedHook();
                }
            }

            // this hook is called right before OnAppearing-hook is called.
            // This makes it possible to ensure that the onAppearing-hook ist
            // called even if only child page have been popped and an animation occured.
            // Traditional onAppearing-hook is not called after and animation.
            this.OnAppearing();
        }

        /// <inheritdoc />
        public override void PageActivatedAfterChildPop()
        {
            // After a child page is popped, the bars are refreshed for the current element, then
            // the children and the GPS manager, if present, are told.
            base.PageActivatedAfterChildPop();
            UiHelper.RefreshNavigationAndStatusBar(this.currentElement);
            
            foreach (var child in this.stack.Children)
            {
                if (child is IElementParentPageEvent childView)
                {
                    childView.PageActivatedAfterChildPop();
                }
            }

            if (this.gpsLocalizationManager != null)
            {
                this.gpsLocalizationManager?.GPSPageDisplayed();
            }
        }

        /// <inheritdoc />
        public float MaximalWidth()
        {
            return UiHelper.DeviceWidth;
        }

        /// <inheritdoc />
        public int ParentElementId()
        {
            return currentElement.Id;
        }

        /// <inheritdoc />
        public int ParentElementType()
        {
            return currentElement.Type;
        }

        /// <inheritdoc />
        public void ChildLoaded(int elementId)
        {
        }

        /// <inheritdoc />
        public bool ScrollEnabled()
        {
            return true;
        }

        /// <summary>
        /// Method is used to reload the stacks content.
        /// </summary>
        public async void ReloadContent(DataContentPageElement contentElement)
        {
            // currentElement is replaced before the stack is cleared, so the Url handlers already
            // read the new element while its view is still being created; the new view becomes
            // child 0.
            this.currentElement = contentElement;
            this.stack.Children.Clear();
            this.stack.Children.Add(await ElementManager.CreateViewElement(this, contentElement.ElementType,
                contentElement.ElementSubType, contentElement, null,
                this));
        }

        /// <inheritdoc />
        protected override bool OnBackButtonPressed()
        {
            // For Url elements the press is consumed by going back in the WebView when possible;
            // otherwise the root page calls App.ManageBackPressed(false) and falls through to the
            // base result, and a cast or index failure is logged before the base handler decides.
            if (currentElement.ElementType == ElementType.Url)
            {
                try
                {
                    var topGrid = (Grid) (this.stack.Children[0]);
                    var webContainer = (WebView) (topGrid.Children[0]);
                    var loadingGrid = (Grid) (topGrid.Children[1]);
                    // A back button exists only when the grid has at least three children.
                    Button buttonBack = null;
                    if (topGrid.Children.Count >= 3)
                    {
                        buttonBack = (Button) (topGrid.Children[2]);
                    }

                    // With an enabled, visible button the WebView goes back without checking
                    // CanGoBack; a button that exists but is disabled or hidden skips both
                    // branches, so the WebView history is not used.
                    if (buttonBack != null && buttonBack.IsEnabled && buttonBack.IsVisible)
                    {
                        // When ScriptAfterload is set, the loading grid is shown before navigating
                        // back.
                        if (!string.IsNullOrEmpty(currentElement.ScriptAfterload))
                        {
                            loadingGrid.IsVisible = true;
                        }

                        webContainer.GoBack();
                        return true;
                    }

                    // Without a button, the WebView's own history decides whether the press is
                    // consumed.
                    if (buttonBack == null && webContainer.CanGoBack)
                    {
                        if (!string.IsNullOrEmpty(currentElement.ScriptAfterload))
                        {
                            loadingGrid.IsVisible = true;
                        }

                        webContainer.GoBack();
                        return true;
                    }

                    // On the root page App.ManageBackPressed(false) is called and execution
                    // continues to the final base call.
                    if (UiHelper.IsRootPage())
                    {
                        App.ManageBackPressed(false);
                    }
                    else
                    {
                        return base.OnBackButtonPressed();
                    }
                }
                catch (Exception e)
                {
                    Logger.LogError(e);
                    return base.OnBackButtonPressed();
                }
            }

            return base.OnBackButtonPressed();
        }

        /// <inheritdoc />
        public override void RefreshDisplay()
        {
            // For a WebView whose source is a URL, one history step is undone, the source is
            // cleared, then set to UrlFormatted if it is non-empty, else to Url; other source
            // types and a null source are left alone.
            if (currentElement.ElementType == ElementType.Url)
            {
                try
                {
                    var topGrid = (Grid) (this.stack.Children[0]);
                    var webContainer = (WebView) (topGrid.Children[0]);
                    var loadingGrid = (Grid) (topGrid.Children[1]);

                    if (webContainer.Source is UrlWebViewSource) // use is since can also be null
                    {
                        if (webContainer.CanGoBack)
                        {
                            webContainer.GoBack();
                        }

                        webContainer.Source = null;

                        if (!String.IsNullOrEmpty(currentElement.UrlFormatted))
                        {
                            webContainer.Source = currentElement.UrlFormatted;

                            if (currentElement.Tags != null)
                            {
                                // With the exact tag "useoriginalurlonreload", UrlFormatted is
                                // cleared right after being loaded, so the next refresh loads Url
                                // instead.
                                if (currentElement.Tags.Where(t => t == "useoriginalurlonreload").Count() > 0)
                                {
                                    currentElement.UrlFormatted = null;
                                }
                            }
                        }
                        else
                        {
                            webContainer.Source = currentElement.Url;
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.LogError(e);
                }
            }

            // On Android the bars are refreshed on every call, whatever the element type.
            if (Device.RuntimePlatform == Device.Android)
            {
                UiHelper.RefreshNavigationAndStatusBar(currentElement);
            }
        }

        /// <summary>
        /// Handles the reload url message.
        /// </summary>
        private void OnReloadWebUrlPressed()
        {
            // Acts only when the WebView currently holds a URL source; it then shows the loading
            // grid before loading again.
            if (currentElement.ElementType == ElementType.Url)
            {
                try
                {
                    var topGrid = (Grid) (this.stack.Children[0]);
                    var webContainer = (WebView) (topGrid.Children[0]);
                    var loadingGrid = (Grid) (topGrid.Children[1]);

                    var lastSource = webContainer.Source as UrlWebViewSource;
                    if (lastSource != null)
                    {
                        loadingGrid.IsVisible = true;

                        if (currentElement.Tags != null)
                        {
                            // With the exact tag "useoriginalurlonreload", the original Url is
                            // loaded and UrlFormatted cleared instead of reloading the current
                            // address.
                            if (currentElement.Tags.Where(t => t == "useoriginalurlonreload").Count() > 0)
                            {
                                currentElement.UrlFormatted = null;
                                webContainer.Source = currentElement.Url;
                                return;
                            }
                        }

                        // Setting the last URL as source again loads the page the WebView
                        // currently shows.
                        webContainer.Source = lastSource.Url;
                    }
                }
                catch (Exception e)
                {
                    Logger.LogError(e);
                }
            }
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            // A null Parent means the page has been detached, so the stack's elements are passed
            // to CleanElementsAfterParentDispose.
            if (this.Parent == null)
            {
                ContentPageExtended.CleanElementsAfterParentDispose(this.stack);
            }
        }
    }
}
