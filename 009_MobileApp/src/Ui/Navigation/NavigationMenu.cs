/*
 * Flyout-style root page. The constructor wires a menu page and a navigation-wrapped detail page
 * into the shared NavigationState. While the page is visible, it listens on MessagingCenter for
 * menu selections and show/hide requests. Selecting a menu entry updates
 * NavigationState.MenuSelection, rebuilds the detail pages and closes the flyout. As an
 * IApiCallerDone target, it hands completions to its PageBase helper and pops the navigation stack
 * on failure. Orientation and flyout visibility changes are broadcast as InternalEvent messages.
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
    public class NavigationMenu : MasterDetailPageFix, IApiCallerDone
    {
        /// <summary>
        /// Helper that receives the appearing, disappearing, TaskDone and HideWaiting calls
        /// forwarded from this page.
        /// </summary>
        private PageBase pageBase;
        private Pages.MenuPage menuPage;
        private MenuMainDetail detailPage;
        private bool firstAppearing = true;
        /// <summary>
        /// Last orientation seen. It stays null until the first size allocation, so that first
        /// allocation always broadcasts.
        /// </summary>
        private bool? isLandscape;

        public NavigationMenu()
        {
            // Default menu / pages, loaded at application start.
            if (NavigationState.MenuSelection.CurrentMenuEntrySelected == null)
            {
                // On first start the first menu item becomes the selection. First() throws if
                // MenuItems is empty.
                NavigationState.MenuSelection.CurrentMenuEntrySelected = NavigationState.MenuSelection.MenuItems.First();
            }

            // The same color from the menu design style is applied to this page and to the menu
            // page.
            Color backgroundColor = Common.ApiContainer.DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().MenuCommon.BackgroundColor);

            Title = "ObvaDex";

            // In order to be displayed, the menu and its pages must have their background color set.
            BackgroundColor = backgroundColor;
            pageBase = new PageBase(this, true, LogicState.CurrentDataContent.DesignStyleSafe().PageDefault);
            // Turns off the platform swipe-open gesture. The detail page's SwipeRight event opens
            // the flyout instead.
            IsGestureEnabled = false;
            IsGestureEnabledIntern = true;
            // Bindings on this page resolve against the shared MenuSelection.
            BindingContext = NavigationState.MenuSelection;

            menuPage = new Pages.MenuPage
            {
                Title = "ObvaDex",
                BackgroundColor = backgroundColor
            };
            // Stored in NavigationState so other code can reach the menu page.
            NavigationState.MenuPage = menuPage;
            Flyout = menuPage;

            // A detail page left from an earlier instance is cleaned up and released before the
            // new one replaces it in NavigationState.
            if (NavigationState.DetailPage != null)
            {
                NavigationState.DetailPage.CleanUp();
                NavigationState.DetailPage = null;
            }
            detailPage = new MenuMainDetail(false);
            detailPage.Title = "ObvaDex";
            NavigationState.DetailPage = detailPage;

            // Navigation side-fix Android background color / bug: https://github.com/xamarin/Xamarin.Forms/issues/7570.
            if (Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS)
            {
                AnimationNavigationPageExtended detail = new AnimationNavigationPageExtended(detailPage);
                Detail = detail;
                // Uses the status bar font from the design style when it is set; otherwise it uses
                // the platform default. A null at any step of the chain falls back to the default.
                // If the result is null, the toolbar font is left unchanged.
                Tuple<string, string> appTypeFace = string.IsNullOrEmpty(LogicState.CurrentDataContent?.DesignStyle?.PageDefault?.Bar?.StatusBarFont)
                    ? MobileApp.Specific.Ui.SpecificUiConstants.AppTypeface
                    : UiHelper.BuildTypeFace(LogicState.CurrentDataContent.DesignStyle.PageDefault.Bar.StatusBarFont);
                if (appTypeFace != null)
                {
                    detail.ToolbarTypefaceFileName = appTypeFace.Item1;
                    detail.ToolbarTypefaceFontName = appTypeFace.Item2;
                }
            }
            else
            {
                Detail = new NavigationPage(detailPage);
            }
            // The "as" cast yields null if Detail is not a NavigationPage. CallInvalidResult below
            // reads this value.
            NavigationState.NavigationPage = Detail as NavigationPage;
            NavigationState.MainPage = this;

            detailPage.SwipeRight += SwipeRight;

            // Starts with the flyout open and builds the detail pages for the current entry.
            // PageBase's appearing logic runs here once as well as on every OnAppearing.
            IsPresented = true;
            detailPage.OnPagesModified();
            pageBase.OnAppearing();
        }

        private void SwipeRight(object sender, EventArgs args)
        {
            // Opens the flyout only when it is closed and the first detail item is selected;
            // swipes on other items do nothing.
            if (!IsPresented && NavigationState.DetailPage.SelectedItem == NavigationState.MenuSelection.DetailItems.First())
            {
                IsPresented = true;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (firstAppearing)
            {
                firstAppearing = false;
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
                    // The event parameter must be a MenuEntry. Any other value leaves menuEntry
                    // null, and the MenuKind check then throws.
                    NavigationState.MenuSelection.CurrentMenuEntrySelected = menuEntry;
                    if (menuEntry.MenuKind == MenuEntryKind.Demo)
                    {
                        // Choosing a Demo entry clears all favorites before the pages are rebuilt.
                        FavoritesHandler.RemoveAllFavorites();
                    }
                    detailPage.OnPagesModified();
                    // The flyout closes only after the detail pages are rebuilt for the new entry.
                    IsPresented = false;
                });
            });

            MessagingCenter.Subscribe<InternalEvent>(this, "ShowMenu", (eventMessage) =>
            {
                // A missing or non-bool parameter counts as true. A message with no parameter
                // opens the flyout, and false closes it.
                bool status = (eventMessage.Parameter as bool?) ?? true;
                UiHelper.BeginInvokeOnMainThreadSafe(() =>
                    {
                        IsPresented = status;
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
            // The first allocation always broadcasts. After that, a resize broadcasts only when
            // the orientation flips, so a width change that stays landscape sends nothing.
            if (!isLandscape.HasValue || newVal != isLandscape)
            {
                isLandscape = newVal;
                MessagingCenter.Send(new InternalEvent(), "OrientationChanged");
            }
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(IsPresented))
            {
                // Every change of IsPresented is broadcast, including the constructor's initial
                // opening, since that changes the value.
                MessagingCenter.Send(new InternalEvent(), "MenuPresentedChanged");
            }
        }
    }
}
