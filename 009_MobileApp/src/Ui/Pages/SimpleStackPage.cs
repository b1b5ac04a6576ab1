/*
 * Shows a single content element on a page whose one-cell grid holds the element's view, built
 * through ElementManager after a short delay and rebuilt when the root page is reselected.
 * Lifecycle calls from navigation are forwarded to child views that implement
 * IElementParentPageEvent or IViewElementChild, and for URL elements to WebElement's static
 * helpers. Elements with a tag starting with "gpsmanager" get a GPSLocalizationManager. Elements
 * that support landscape get a full-screen toggle button kept above the content. Progress dialog
 * requests from children arrive through the IViewElementParent members, and cancellations are
 * relayed through ProgressDialogCancelled.
 */
using CommunityToolkit.Mvvm.Messaging;
using Diacritics;
using Microsoft.Maui.Layouts;
using MimeKit;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Logic;
using MobileApp.PlatformsHooks;
using MobileApp.Ui.Controls;
using MobileApp.Ui.Defaults;
using MobileApp.Ui.Elements;
using MobileApp.Ui.Helpers;
using MobileApp.Ui.Navigation.Events;

namespace MobileApp.Ui.Pages
{
    public class SimpleStackPage : ContentPageExtended, IViewElementParent
    {
        private DataContentPageElement currentElement;
        private Grid mainContainer;
        private bool internalEventsSubscribed;
        private DesignStylePage designStylePage;
        private ProgressDialog progressDialog;
        private INavigation navigation;
        private GPSLocalizationManager? gpsLocalizationManager;
        /// <summary>
        /// Set to the grid in the constructor and returned by ContentPrepared.
        /// </summary>
        private volatile View contentPrepared;
        /// <summary>
        /// Makes the parent-removal cleanup in OnParentSet run only once.
        /// </summary>
        private bool isDestroyed;
        /// <summary>
        /// When set and complexElement is non-null, the navigation and status bars are refreshed
        /// from complexElement instead of the displayed element.
        /// </summary>
        private bool isConvertComplexToSimple;
        private DataContentPageElement complexElement;
        private ButtonDefault buttonFullScreen;
        /// <summary>
        /// Tracks the toggle state of buttonFullScreen; back presses and CleanUp consult it to
        /// restore the navigation bar.
        /// </summary>
        private bool isFullScreen;
        public EventHandler<EventArgs> ProgressDialogCancelled { get; set; }

        public SimpleStackPage(INavigation navigation, DataContentPageElement contentElement, bool isConvertComplexToSimple = false, DataContentPageElement complexElement = null)
            : base(navigation, contentElement)
        {
            this.navigation = navigation;
            this.isConvertComplexToSimple = isConvertComplexToSimple;
            this.complexElement = complexElement;

            // A null element throws here, before any field derived from it is built.
            currentElement = contentElement ?? throw new ArgumentNullException(nameof(contentElement));
            designStylePage = contentElement.DesignStylePageSafe();
            progressDialog = new ProgressDialog(this, designStylePage);

            mainContainer = new Grid
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                Padding = new Thickness(0),
                ColumnDefinitions =
                {
                    new ColumnDefinition(new GridLength(1, GridUnitType.Star))
                },
                RowDefinitions =
                {
                    new RowDefinition(new GridLength(1, GridUnitType.Star))
                }
            };

            if (currentElement.Tags?.Where(t => t.StartsWith("gpsmanager", StringComparison.InvariantCulture)).Count() > 0)
            {
                gpsLocalizationManager = new GPSLocalizationManager(this.navigation, false);
            }

            Content = mainContainer;
            // Assigned at once, so ContentPrepared returns the container even before the delayed
            // content load has filled it.
            contentPrepared = Content;

            // Content is built after UiConstants.DelayForUiAnimation, on the main thread, and the
            // GPS manager is initiated only after the content view exists.
            Task.Delay(UiConstants.DelayForUiAnimation).ContinueWith((task) =>
            {
                UiHelper.BeginInvokeOnMainThreadSafe(async () =>
                {
                    await ReloadContent(currentElement);

                    if (gpsLocalizationManager != null)
                    {
                        await gpsLocalizationManager?.Initiate(currentElement);
                    }
                });
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Registration happens once until CleanUp resets the flag.
            if (!internalEventsSubscribed)
            {
                internalEventsSubscribed = true;

                if (currentElement.ElementType == ElementType.Url)
                {
                    // WeakReferenceMessenger throws if the same recipient registers twice for one
                    // message type, so any earlier registration is removed first.
                    WeakReferenceMessenger.Default.Unregister<InternalEvent>(this);
                    WeakReferenceMessenger.Default.Register<InternalEvent>(this, (r, m) =>
                    {
                        if (m.Message == "WebShouldGoBack")
                        {
                            OnBackButtonPressed();
                        }
                        else if (m.Message == "ReloadWebUrl")
                        {
                            OnReloadWebUrlPressed();
                        }
                    });
                }
            }

            if (isConvertComplexToSimple && complexElement != null)
            {
                UiHelper.RefreshNavigationAndStatusBar(complexElement, TitleLabel);
            }
            else
            {
                UiHelper.RefreshNavigationAndStatusBar(currentElement, TitleLabel);
            }
        }

        public override void ContentPageHidden(INavigation navigation)
        {
            base.ContentPageHidden(navigation);
        }

        public override void ContentPageActivatedAgain(INavigation navigation, bool menuReselected)
        {
            base.ContentPageActivatedAgain(navigation, menuReselected);

            if (gpsLocalizationManager != null)
            {
                UiHelper.BeginInvokeOnMainThreadSafe(async () =>
                {
                    // On menu reselection, permissions are checked again before location tracking
                    // restarts; otherwise tracking simply restarts.
                    if (menuReselected)
                    {
                        await gpsLocalizationManager.TriggerCheckPermissionsAndStartUserLocation();
                    }
                    gpsLocalizationManager.StartUserLocation();
                });
            }

            // The content is rebuilt only in navigation type 0, when the stack holds at most the
            // root page and the menu was reselected; in every other case the existing children are
            // just told that their parent is active again.
            if (LogicState.CurrentDataContent.NavigationType == 0 && navigation.NavigationStack.Count <= 1 && menuReselected)
            {
                UiHelper.BeginInvokeOnMainThreadSafe(async () =>
                {
                    await ReloadContent(currentElement);
                });
            }
            else
            {
                foreach (var child in mainContainer.Children)
                {
                    if (child is IViewElementChild viewContent)
                    {
                        viewContent.ParentActivatedAgain();
                    }
                }
            }

            // Runs in both branches, so the bars are refreshed and the children notified of
            // reactivation each time.
            PageActivatedAfterChildPop(navigation);
        }

        public async Task ReloadContent(DataContentPageElement contentElement)
        {
            // Existing children are told they are destroyed before Clear removes them.
            foreach (var child in mainContainer.Children)
            {
                if (child is IElementParentPageEvent viewContent)
                {
                    viewContent.PageDestroyed();
                }
            }

            if (currentElement.ElementType == ElementType.Url)
            {
                WebElement.PageDestroyed(mainContainer, currentElement);
            }

            // Clear also removes the full-screen button; since buttonFullScreen is kept, later
            // reloads skip its creation and re-add it at the end instead.
            mainContainer.Children.Clear();

            this.SupportLandscape = contentElement.SupportLandscape;

            if (SupportLandscape && buttonFullScreen == null)
            {
                Color controlBackgroundColor = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Button.BackgroundColor);
                // Backgrounds with a luminosity below 0.6 are replaced by dark gray.
                if (controlBackgroundColor.GetLuminosity() < 0.6)
                {
                    controlBackgroundColor = Colors.DarkGray;
                }

                buttonFullScreen = new ButtonDefault(designStylePage)
                {
                    WidthRequest = 35,
                    HeightRequest = 35,
                    Margin = new Thickness(2),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Start,
                    ImageSource = new FontImageSource { FontFamily = "FA-Solid", Glyph = "\uF424", Size = 20.0, Color = Colors.Black },
                    BackgroundColor = controlBackgroundColor,
                };

                // The handler is attached only when the button is first created, so reloads do not
                // stack handlers.
                buttonFullScreen.Clicked += ButtonFullScreen_Clicked;
                mainContainer.Add(buttonFullScreen);
            }

            var currentView = await ElementManager.CreateViewElement(navigation, this, contentElement.ElementType, contentElement.ElementSubType, contentElement, null, this, null);

            // The button added earlier has no explicit position and lands in the same cell, row 0,
            // column 0.
            mainContainer.Add(currentView, 0, 0);

            if (buttonFullScreen != null)
            {
                mainContainer.Children.Remove(buttonFullScreen);
                mainContainer.Children.Add(buttonFullScreen);
            }
        }

        private void ButtonFullScreen_Clicked(object sender, EventArgs e)
        {
            // Uses the state before the toggle: entering full screen (false) hides the navigation
            // bar, and leaving it (true) shows it again.
            UiHelper.SetHasNavigationBarSafeWithShell(this, isFullScreen);

            isFullScreen = !isFullScreen;
            buttonFullScreen.ImageSource = new FontImageSource { FontFamily = "FA-Solid", Glyph = isFullScreen ? "\uF422" : "\uF424", Size = 20.0, Color = Colors.Black };

            // Only the first Grid child and its first MapElement are searched; the map type switch
            // is hidden while in full screen.
            if (mainContainer.Children.Where(c => c is Grid).FirstOrDefault() is Grid viewStackSub)
            {
                if (viewStackSub.Children.Where(c => c is MapElement).FirstOrDefault() is MapElement map)
                {
                    map.HideShowTypeSwitch(!isFullScreen);
                }
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // In full screen, back only leaves full screen and consumes the press.
            if (isFullScreen)
            {
                ButtonFullScreen_Clicked(this, null);
                return true;
            }

            if (currentElement.ElementType == ElementType.Url)
            {
                // URL elements let WebElement decide, with the base handler passed as the
                // fallback.
                return WebElement.ManageBackButtonPressed(mainContainer, currentElement, base.OnBackButtonPressed);
            }
            else
            {
                return base.OnBackButtonPressed();
            }
        }

        private void OnReloadWebUrlPressed()
        {
            if (currentElement.ElementType == ElementType.Url)
            {
                WebElement.ReloadWebUrl(mainContainer, currentElement);
            }
        }

        protected override void OnParentSet()
        {
            // On removal from the parent, a second removal returns early without calling base or
            // cleaning up again.
            if (Parent == null)
            {
                if (isDestroyed)
                {
                    return;
                }
                isDestroyed = true;
            }

            base.OnParentSet();

            if (Parent == null)
            {
                CleanUp();
            }
        }

        protected override void PageDestroyedHook()
        {
            base.PageDestroyedHook();

            // CleanUp can also run from this hook, independently of the isDestroyed flag.
            CleanUp();
        }

        protected void CleanUp()
        {
            base.PageDestroyedHook();

            // Any exception stops the remaining teardown steps and is swallowed.
            try
            {
                // Restores the navigation bar if the page is torn down while in full screen.
                if (isFullScreen)
                {
                    UiHelper.SetHasNavigationBarSafeWithShell(this, false);
                }

                if (this.SupportLandscape)
                {
                    DependencyService.Get<IDeviceHook>().ForcePortrait();
                }

                ContentPageExtended.CleanElementsAfterParentDispose(mainContainer);

                gpsLocalizationManager?.Clean();
                gpsLocalizationManager = null;

                // Reaches direct children and the children of Grid children, one level deep.
                foreach (var child in mainContainer.Children)
                {
                    if (child is IElementParentPageEvent viewContent)
                    {
                        viewContent.PageDestroyed();
                    }
                    else if (child is Grid mainGrid)
                    {
                        foreach (var grChild in mainGrid.Children)
                        {
                            if (grChild is IElementParentPageEvent viewSubContent)
                            {
                                viewSubContent.PageDestroyed();
                            }
                        }
                    }
                }

                if (currentElement.ElementType == ElementType.Url)
                {
                    WebElement.PageDestroyed(mainContainer, currentElement);
                }

                if (internalEventsSubscribed)
                {
                    WeakReferenceMessenger.Default.Unregister<InternalEvent>(this);
                }

                // Reset so that a later OnAppearing registers the message handler again.
                internalEventsSubscribed = false;

                if (progressDialog != null)
                {
                    progressDialog.Cancelled -= ProgressDialogHook_Cancelled;
                    progressDialog.CleanUp();
                    // With the field nulled, later hide, label and progress calls do nothing until
                    // a dialog is shown or resumed again.
                    progressDialog = null;
                }
            }
            catch (Exception)
            {
            }
        }

        public override void PageActivatedAfterChildPop(INavigation navigation)
        {
            base.PageActivatedAfterChildPop(navigation);

            // Same choice of element as in OnAppearing, so returning from a child restores this
            // page's bars.
            if (isConvertComplexToSimple && complexElement != null)
            {
                UiHelper.RefreshNavigationAndStatusBar(complexElement, TitleLabel);
            }
            else
            {
                UiHelper.RefreshNavigationAndStatusBar(currentElement, TitleLabel);
            }

            foreach (var child in mainContainer.Children)
            {
                if (child is IElementParentPageEvent viewContent)
                {
                    viewContent.PageActivatedAfterChildPop();
                }
            }

            if (currentElement.ElementType == ElementType.Url)
            {
                WebElement.PageActivatedAfterChildPop(mainContainer, currentElement);
            }

            if(gpsLocalizationManager != null)
            {
                gpsLocalizationManager?.GPSPageDisplayed();
            }
        }

        #region Interface commands

        public float MaximalWidth()
        {
            return UiHelper.DeviceWidth;
        }

        public int ParentElementId()
        {
            return currentElement.Id;
        }

        public int ParentElementType()
        {
            return currentElement.Type;
        }

        /// <summary>
        /// Child load notifications are ignored here.
        /// </summary>
        public void ChildLoaded(int elementId)
        {
        }

        public bool ScrollEnabled()
        {
            return true;
        }

        public void ProgressDialogShow(string title, string message, bool indeterminate, bool allowCancel)
        {
            var progressDialogNew = ProgressDialog.ShowInstance(this, designStylePage, title, message, indeterminate, allowCancel);
            // Detaching before attaching keeps the handler single if ShowInstance returns an
            // instance that is already subscribed.
            progressDialogNew.Cancelled -= ProgressDialogHook_Cancelled;
            progressDialogNew.Cancelled += ProgressDialogHook_Cancelled;
            this.progressDialog = progressDialogNew;
        }

        /// <summary>
        /// Discards any current dialog and resumes a freshly built one, which becomes the tracked
        /// dialog.
        /// </summary>
        public void ProgressDialogResume()
        {
            if (progressDialog != null)
            {
                progressDialog.Cancelled -= ProgressDialogHook_Cancelled;
                progressDialog.CleanUp();
            }

            var progressDialogNew = new ProgressDialog(this, designStylePage);
            progressDialogNew.Resume();
            progressDialogNew.Cancelled -= ProgressDialogHook_Cancelled;
            progressDialogNew.Cancelled += ProgressDialogHook_Cancelled;
            this.progressDialog = progressDialogNew;
        }

        public void ProgressDialogHide()
        {
            if (progressDialog != null)
            {
                // The handler is detached but the instance kept, so cancellations after hiding are
                // not relayed while label and progress updates still reach it.
                progressDialog.Cancelled -= ProgressDialogHook_Cancelled;
                progressDialog.Hide();
            }
        }

        public void ProgressDialogDisplayLabels(string title, string message)
        {
            if (progressDialog != null)
            {
                progressDialog.DisplayLabels(title, message);
            }
        }

        public void ProgressDialogCurrentProgress(int current, int max)
        {
            if (progressDialog != null)
            {
                progressDialog.CurrentProgress(current, max);
            }
        }

        private void ProgressDialogHook_Cancelled(object sender, EventArgs e)
        {
            // Relays the dialog's sender and arguments unchanged to subscribers of
            // ProgressDialogCancelled.
            ProgressDialogCancelled?.Invoke(sender, e);
        }

        public View ContentPrepared()
        {
            return contentPrepared;
        }

        #endregion //Interface commands
    }
}
