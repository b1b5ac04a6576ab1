/*
 * Tabbed alternative to the flyout root. The tabs are bound to
 * NavigationState.MenuSelection.DetailItems, the selected tab stays two-way in sync with
 * CurrentDetailEntrySelected, and the title comes from BarTitle. Tab 0 plays the role of the menu:
 * a ShowMenu message switches to it, and a MenuEntrySelected message rebuilds the pages and jumps
 * to tab 1. CleanUp reverses the constructor's bindings and handlers. API call results go through
 * a PageBase helper, as in the flyout variant.
 */
using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using MobileApp.Common;
using MobileApp.Common.Enums;
using MobileApp.Logic;
using MobileApp.Logic.Service;
using MobileApp.Ui.Container;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;

namespace MobileApp.Ui.Navigation
{
    public class NavigationTab : TabbedPageExtended, IApiCallerDone
    {
        /// <summary>
        /// Helper that receives the appearing, disappearing, TaskDone and HideWaiting calls
        /// forwarded from this page.
        /// </summary>
        private PageBase pageBase;
        /// <summary>
        /// Starts true, so the first-appearing setup below runs once.
        /// </summary>
        private bool firstAppearing = true;
        /// <summary>
        /// Null until the first size allocation, so that first allocation always broadcasts
        /// OrientationChanged.
        /// </summary>
        private bool? isLandscape;

        public NavigationTab() : base(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
        {
            // The background comes from the default page style, not from the menu style.
            BackgroundColor = Common.ApiContainer.DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Background.BackgroundColor);
            UiHelper.RefreshNavigationAndStatusBar(null);
            pageBase = new PageBase(this, true, LogicState.CurrentDataContent.DesignStyleSafe().PageDefault);

            BindingContext = NavigationState.MenuSelection;
            // Tabs follow DetailItems, so replacing the detail items in MenuSelection changes the
            // set of tabs.
            SetBinding(ItemsSourceProperty, new Binding(nameof(NavigationState.MenuSelection.DetailItems)));
            // Two-way, so a tap on a tab writes back to CurrentDetailEntrySelected, and setting
            // that property switches the tab.
            SetBinding(SelectedItemProperty, new Binding(nameof(NavigationState.MenuSelection.CurrentDetailEntrySelected), BindingMode.TwoWay));
            SetBinding(TitleProperty, new Binding(nameof(NavigationState.MenuSelection.BarTitle)));
            // Each detail item gets a fresh MainDetailCommon page, with the item as its binding
            // context.
            ItemTemplate = new DataTemplate(() =>
            {
                return new MainDetailCommon();
            });
            // Both events reach same-named overloads. The EventArgs one only refreshes the title,
            // and the int one also updates the selection.
            CurrentPageChanged += OnCurrentPageChanged;
            PageChanged += OnCurrentPageChanged;
            pageBase.OnAppearing();
        }

        /// <summary>
        /// After this call, changes to MenuSelection no longer reach this page and its tab events
        /// no longer update MenuSelection.
        /// </summary>
        public void CleanUp()
        {
            RemoveBinding(ItemsSourceProperty);
            RemoveBinding(SelectedItemProperty);
            RemoveBinding(TitleProperty);
            CurrentPageChanged -= OnCurrentPageChanged;
            PageChanged -= OnCurrentPageChanged;
        }

        private void OnCurrentPageChanged(object sender, EventArgs e)
        {
            RefreshPageTitle();
        }

        private void OnCurrentPageChanged(int currentPage)
        {
            // The index must lie within DetailItems, or the indexer throws.
            NavigationState.MenuSelection.CurrentDetailEntrySelected = NavigationState.MenuSelection.DetailItems[currentPage];
            RefreshPageTitle();
        }

        private void RefreshPageTitle()
        {
            string bartitle = NavigationState.MenuSelection.BarTitle;
            // A null BarTitle keeps the previous title rather than clearing it.
            if (bartitle != null)
            {
                Title = bartitle;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            RefreshPageTitle();
            if (firstAppearing)
            {
                firstAppearing = false;
                // On first appearance the first menu entry is selected, its toolbar items are
                // refreshed, and then the pages are rebuilt. First() throws if MenuItems is empty.
                NavigationState.MenuSelection.CurrentMenuEntrySelected = NavigationState.MenuSelection.MenuItems.First();
                NavigationState.MenuSelection.RefreshToolBarItems();
                OnPagesModified();
            }
            // Subscribing here and unsubscribing in OnDisappearing limits message handling to the
            // time the page is visible.
            SubscribeToInternalEvents();
            pageBase?.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            UnsubscribeFromInternalEvents();
            pageBase?.OnDisappearing();
        }

        private void SubscribeToInternalEvents()
        {
            // We must use the message because we have no easy access in the Navigation Menu itself to entry selected and the end of navigation (OnPagesModified).
            MessagingCenter.Subscribe<InternalEvent>(this, "MenuEntrySelected", (eventMessage) =>
            {
                UiHelper.BeginInvokeOnMainThreadSafe(() =>
                    {
                        // Not the most beautiful code ever, but if we assign directly, the current item remains displayed.
                        MenuEntry menuEntry = eventMessage.Parameter as MenuEntry;
                        // The event parameter is expected to be a MenuEntry; anything else assigns
                        // null.
                        NavigationState.MenuSelection.CurrentMenuEntrySelected = menuEntry;
                        OnPagesModified();
                        // After the rebuild it switches to the second tab, so DetailItems must
                        // hold at least two entries.
                        SelectedItem = NavigationState.MenuSelection.DetailItems[1];
                    }
                );
            });

            MessagingCenter.Subscribe<InternalEvent>(this, "ShowMenu", (eventMessage) =>
            {
                UiHelper.BeginInvokeOnMainThreadSafe(() =>
                    {
                        // The message parameter is ignored, and the first tab is always selected.
                        SelectedItem = NavigationState.MenuSelection.DetailItems[0];
                    }
                );
            });
        }

        private void UnsubscribeFromInternalEvents()
        {
            MessagingCenter.Unsubscribe<InternalEvent>(this, "MenuEntrySelected");
            MessagingCenter.Unsubscribe<InternalEvent>(this, "ShowMenu");
        }

        // IApiCallerDone
        public void TaskDone(CallerWaiting callerWaiting, object result, Exception raisedException)
        {
            // Completion handling is delegated to PageBase.
            pageBase?.TaskDone(callerWaiting, result, raisedException);
        }

        public void CallInvalidResult(CallerWaiting callerWaiting, object result)
        {
            // On failure the top page of the shared navigation stack is popped;
            // NavigationState.NavigationPage must be non-null.
            NavigationState.NavigationPage.Navigation.PopAsync();
        }

        public void CallResultOk(CallerWaiting callerWaiting, object result)
        {
            // Success only hides the waiting indicator.
            pageBase?.HideWaiting();
        }

        public Uri AlternativeWebpage(CallerWaiting callerWaiting)
        {
            // The format string has no placeholder, so every call returns the same address.
            String url = String.Format(CultureInfo.InvariantCulture, "http://www.vendor.example/",
                UiHelper.LanguageForApiCall);
            return new Uri(url);
        }
        // End IApiCallerDone

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            var newVal = UiHelper.IsLandscape;
            // After the first allocation, a broadcast happens only when the orientation flips
            // between portrait and landscape.
            if (!isLandscape.HasValue || newVal != isLandscape)
            {
                isLandscape = newVal;
                MessagingCenter.Send(new InternalEvent(), "OrientationChanged");
            }
        }
    }
}
