/*
 * A MAUI page that shows one content element inside a vertical stack wrapped in a scroll view, and
 * passes lifecycle, scroll and progress-dialog events on to the element's views. The constructor
 * builds the empty layout at once. After a UI animation delay, it fills the layout on the main
 * thread through ReloadContent and, when tagged, starts a GPS manager. Teardown is tracked by
 * isDestroyed, which is set when the parent is removed or when PageDestroyedHook runs, and CleanUp
 * then releases the GPS manager, the children and the progress dialog. The progress-dialog methods
 * keep one tracked dialog and relay its Cancelled event through ProgressDialogCancelled.
 */
using MobileApp.Common;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.ApiDataContainer;
using MobileApp.Common.Enums;
using MobileApp.Common.Logging;
using MobileApp.Common.SerializeTypes;
using MobileApp.Logic;
using MobileApp.Ui.Controls;
using MobileApp.Ui.Deserializer;
using MobileApp.Ui.Elements;
using MobileApp.Ui.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MobileApp.Ui.Pages
{
    public class SimpleScrollStackPage : ContentPageExtended, IViewElementParent
    {
        #region Variables

        /// <summary>
        /// Holds the page's child views; scroll forwarding, activation, reload and cleanup all walk
        /// its Children.
        /// </summary>
        private VerticalStackLayout stack = null;
        private DataContentPageElement currentElement = null;
        private ProgressDialog progressDialog = null;
        private DesignStylePage designStylePage = null;

        private Microsoft.Maui.Controls.INavigation navigation;

        private GPSLocalizationManager gpsLocalizationManager = null;

        /// <summary>
        /// Assigned once, to the scroll view, in the constructor and returned by ContentPrepared.
        /// </summary>
        private volatile Microsoft.Maui.Controls.View contentPrepared = null;

        /// <summary>
        /// Set by OnParentSet when the parent is removed, or by PageDestroyedHook; the delayed
        /// loader checks it before and after loading.
        /// </summary>
        private bool isDestroyed = false;

        /// <summary>
        /// When true and complexElement is non-null, OnAppearing and PageActivatedAfterChildPop
        /// style the navigation and status bar from complexElement instead of currentElement.
        /// </summary>
        private bool isConvertComplexToSimple = false;
        private DataContentPageElement complexElement = null;

        #endregion

        /// <summary>
        /// Invoked from ProgressDialogHook_Cancelled with the cancelling dialog as sender.
        /// </summary>
        public EventHandler<EventArgs> ProgressDialogCancelled { get; set; } = null;
        
        public SimpleScrollStackPage(Microsoft.Maui.Controls.INavigation navigation, DataContentPageElement contentElement, bool isConvertComplexToSimple, DataContentPageElement complexElement) : base(navigation, contentElement)
        {
            // Only contentElement is required; a null complexElement falls back to currentElement
            // for bar styling.
            ArgumentNullException.ThrowIfNull(contentElement, nameof(contentElement));

            this.navigation = navigation;
            this.isConvertComplexToSimple = isConvertComplexToSimple;
            this.complexElement = complexElement;

            designStylePage = contentElement.DesignStylePageSafe();

            currentElement = contentElement;
            
            // This page attaches no Cancelled handler to this dialog; ProgressDialogShow and
            // ProgressDialogResume replace it with hooked ones.
            progressDialog = new ProgressDialog(this, designStylePage);


            var scrollView = new ScrollView
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                BackgroundColor = DesignStyleHelper.ConvertFromHex(designStylePage.Background.BackgroundColor),
                Padding = 0,
                Margin = 0
            };
            scrollView.Scrolled += ScrollViewScrolled;

            stack = new VerticalStackLayout
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                Padding = contentElement.ElementType == ElementType.Map ? 0 : designStylePage.PaddingPlatform,
                Margin = 0,
                BackgroundColor = Colors.Transparent,
                IgnoreSafeArea = true,
            };

            // A tag beginning with "gpsmanager" (case-sensitive) enables GPS. A null Tags list
            // gives a null count, and null > 0 is false, so no manager is created.
            if (contentElement.Tags?.Where(t => t.StartsWith("gpsmanager", StringComparison.InvariantCulture)).Count() > 0)
            {
                gpsLocalizationManager = new GPSLocalizationManager(this.navigation, false);
            }


            scrollView.Content = stack;
            this.Content = scrollView;

            contentPrepared = this.Content;



            // The continuation may run off the UI thread, so all view work is marshalled to the
            // main thread before touching the stack.
            Task.Delay(UiConstants.DelayForUiAnimation).ContinueWith(
                task =>
                {
                    UiHelper.BeginInvokeOnMainThreadSafe(async () =>
                    {
                        // If the page was torn down during the delay, nothing is built.
                        if (isDestroyed)
                        {
                            CleanUp();
                            return;
                        }

                        await ReloadContent(currentElement);

                        if (gpsLocalizationManager != null) { 
                            await gpsLocalizationManager.Initiate(currentElement);
                        }

                        // Catches teardown that happened while awaiting the load or the GPS start;
                        // CleanUp then releases what was just created.
                        if (isDestroyed)
                        {
                            CleanUp();
                            return;
                        }
                    });
                });
        }

        /// <summary>
        /// Both callers run this on the main thread. Existing children get PageDestroyed before the
        /// stack is cleared, and then a single new view is built from contentElement.
        /// </summary>
        public async Task ReloadContent(DataContentPageElement contentElement)
        {
            foreach (Microsoft.Maui.IView childElement in stack.Children)
            {
                if (childElement is IElementParentPageEvent childElementLoadable)
                {
                    childElementLoadable.PageDestroyed();
                }
            }
            stack.Children.Clear();

            // The page is passed as both the parent and the page-event owner of the created view.
            Microsoft.Maui.Controls.View content = await ElementManager.CreateViewElement(navigation, this, contentElement.ElementType, contentElement.ElementSubType, contentElement, null, this);
            stack.Children.Add(content);

            if (contentElement.ElementType == ElementType.Html)
            {
                content.HeightRequest = UiHelper.DeviceHeightFull;
            }

            
            // A null type, or Map, List, EventsList or GeolocationList, gets an expandable filler
            // below the content. The filler takes the content's background, and the stack takes
            // the same colour afterwards.
            if (contentElement.ElementType == null || new List<ElementType>(){ ElementType.Map, ElementType.List, ElementType.EventsList, ElementType.GeolocationList }.Contains((ElementType)contentElement.ElementType))
            {
                var emptyView = UiHelper.EmptyExpandableView();
                emptyView.BackgroundColor = content.BackgroundColor;
                stack.Children.Add(emptyView);
            }
            stack.BackgroundColor = content.BackgroundColor;
        }

        public override void ContentPageHidden(Microsoft.Maui.Controls.INavigation navigation)
        {
            base.ContentPageHidden(navigation);
        }

        public override void ContentPageActivatedAgain(Microsoft.Maui.Controls.INavigation navigation, bool menuReselected)
        {
            base.ContentPageActivatedAgain(navigation, menuReselected);
            
            // Reselecting the menu rechecks permissions before location restarts; a plain
            // reactivation only restarts location.
            if (gpsLocalizationManager != null)
            {
                UiHelper.BeginInvokeOnMainThreadSafe(async () =>
                {
                    if (menuReselected)
                    {
                        await gpsLocalizationManager.TriggerCheckPermissionsAndStartUserLocation();
                    }
                    gpsLocalizationManager.StartUserLocation();
                });
            }

            // The page is rebuilt only at the root. A stack count of 1 reloads, while a count of 2
            // (a child still pushed) does not.
            if (LogicState.CurrentDataContent.NavigationType == NavigationType.NavigateToRoot
                && navigation.NavigationStack.Count <= 1)
            {
                UiHelper.BeginInvokeOnMainThreadSafe(async () =>
                {
                    await ReloadContent(currentElement);
                });
            }

            // The page then gets the same bar refresh and child notifications as a return from a
            // child page.
            PageActivatedAfterChildPop(navigation);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (isConvertComplexToSimple && complexElement != null)
            {
                UiHelper.RefreshNavigationAndStatusBar(complexElement, TitleLabel);
            }
            else
            {
                UiHelper.RefreshNavigationAndStatusBar(currentElement, TitleLabel);
            }
        }

        private void ScrollViewScrolled(object sender, ScrolledEventArgs e)
        {
            foreach (Microsoft.Maui.IView childElement in stack.Children)
            {
                if (childElement is IViewElementChild childElementListenerScrollView)
                {
                    if (childElementListenerScrollView != null)
                    {
                        childElementListenerScrollView.ScrollViewScrolled();
                    }
                }
            }
        }

        #region Destructor
        /// <summary>
        /// Marking destruction before the base call lets a repeated parent removal return early
        /// instead of cleaning again.
        /// </summary>
        protected override void OnParentSet()
        {
            if (this.Parent == null)
            {
                if (isDestroyed) { return; }
                isDestroyed = true;
            }
            
            base.OnParentSet();

            if (this.Parent == null)
            {
                CleanUp();
            }
        }

        /// <summary>
        /// The delayed loader may still run afterwards; it sees the flag and calls CleanUp again.
        /// </summary>
        protected override void PageDestroyedHook()
        {
            base.PageDestroyedHook();
            isDestroyed = true;
            CleanUp();
        }

        protected void CleanUp()
        {
            // Calls the base hook directly rather than this class's override, so CleanUp does not
            // re-enter PageDestroyedHook.
            base.PageDestroyedHook();

            ContentPageExtended.CleanElementsAfterParentDispose(stack);

            if (gpsLocalizationManager != null)
            {
                gpsLocalizationManager.Clean();
                gpsLocalizationManager = null;
            }

            // Children still in the stack at this point are told the page is gone.
            foreach (Microsoft.Maui.IView childElement in stack.Children)
            {
                if (childElement is IElementParentPageEvent childElementLoadable)
                {
                    childElementLoadable.PageDestroyed();
                }
            }

            // Nulling the field turns later ProgressDialogHide, DisplayLabels and CurrentProgress
            // calls into no-ops.
            if (progressDialog != null)
            {
                progressDialog.Cancelled -= ProgressDialogHook_Cancelled;
                progressDialog.CleanUp();
                progressDialog = null;
            }
        }
        #endregion Destructor

        /// <summary>
        /// Restores bar styling, notifies children and tells the GPS manager the page is displayed
        /// again.
        /// </summary>
        public override void PageActivatedAfterChildPop(Microsoft.Maui.Controls.INavigation navigation)
        {
            base.PageActivatedAfterChildPop(navigation);

            if (isConvertComplexToSimple && complexElement != null)
            {
                UiHelper.RefreshNavigationAndStatusBar(complexElement, TitleLabel);
            }
            else
            {
                UiHelper.RefreshNavigationAndStatusBar(currentElement, TitleLabel);
            }

            foreach (Microsoft.Maui.IView childElement in stack.Children)
            {
                if (childElement is IElementParentPageEvent childElementLoadable)
                {
                    childElementLoadable.PageActivatedAfterChildPop();
                }
            }

            if (gpsLocalizationManager != null)
            {
                gpsLocalizationManager?.GPSPageDisplayed();
            }
        }

        /// <summary>
        /// Children may use the full device width.
        /// </summary>
        public float MaximalWidth()
        {
            return UiHelper.DeviceWidth;
        }

        #region Page Parent Handler
        /// <summary>
        /// Child load notifications are accepted but ignored.
        /// </summary>
        public void ChildLoaded(int elementId)
        {
            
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
        /// Children are always told scrolling is available.
        /// </summary>
        public bool ScrollEnabled()
        {
            return true;
        }
        #endregion Page Parent Handler



        /// <summary>
        /// The handler is removed before it is added, so the page subscribes at most once even if
        /// ShowInstance returns the same dialog again; the returned dialog becomes the tracked one.
        /// </summary>
        public void ProgressDialogShow(string title, string message, bool indeterminate, bool allowCancel)
        {
            ProgressDialog progressDialog = ProgressDialog.ShowInstance(this, designStylePage, title, message, indeterminate, allowCancel);
            progressDialog.Cancelled -= ProgressDialogHook_Cancelled;
            progressDialog.Cancelled += ProgressDialogHook_Cancelled;

            this.progressDialog = progressDialog;
        }
        /// <summary>
        /// Any tracked dialog is unhooked and cleaned up first. A new dialog is then resumed,
        /// hooked and tracked.
        /// </summary>
        public void ProgressDialogResume()
        {
            if (this.progressDialog != null)
            {
                this.progressDialog.Cancelled -= ProgressDialogHook_Cancelled;
                this.progressDialog.CleanUp();
            }

            ProgressDialog progressDialog = new(this, designStylePage);
            progressDialog.Resume();
            progressDialog.Cancelled -= ProgressDialogHook_Cancelled;
            progressDialog.Cancelled += ProgressDialogHook_Cancelled;

            this.progressDialog = progressDialog;
        }
        public void ProgressDialogHide()
        {
            // Unhooking before hiding means a later cancel no longer reaches
            // ProgressDialogCancelled; the dialog stays in the field.
            if (progressDialog != null)
            {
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

        /// <summary>
        /// Forwards values such as 3 of 10 unchanged; does nothing when no dialog is tracked.
        /// </summary>
        public void ProgressDialogCurrentProgress(int current, int max)
        {
            if (progressDialog != null)
            {
                progressDialog.CurrentProgress(current, max);
            }
        }

        private void ProgressDialogHook_Cancelled(object sender, EventArgs e)
        {
            ProgressDialogCancelled?.Invoke(sender, e);
        }

        /// <summary>
        /// Returns the scroll view built in the constructor, which is available before the delayed
        /// load fills the stack.
        /// </summary>
        public Microsoft.Maui.Controls.View ContentPrepared()
        {
            return contentPrepared;
        }
    }
}
