/*
 * Shows the detail pages of the current menu selection as a carousel.
 * NavigationState.MenuSelection is the binding context: DetailItems feeds the pages, the selected
 * item is bound two-way to CurrentDetailEntrySelected, and the title is bound to BarTitle. Each
 * item is rendered through a MainDetailCommon template. Page changes refresh the bar title and the
 * toolbar items. When built with containsMenuPage, the carousel listens for the
 * "MenuEntrySelected" and "ShowMenu" messages only while it is visible. CleanUp removes the
 * bindings and handlers.
 */
using System;
using Xamarin.Essentials;
using MobileApp.Logic;
using MobileApp.Logic.Service;
using Xamarin.Forms;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Pages;
using Plugin.Settings.Abstractions;
using Plugin.Settings;
using MvvmHelpers;
using MobileApp.Ui.Container;
using MobileApp.Common;
using MobileApp.Common.ApiContainer;

namespace MobileApp.Ui.Navigation
{
    public class MenuMainDetail : CarouselPageExtended
    {
        /// <summary>
        /// Decides whether the messaging subscriptions are made when the page appears.
        /// </summary>
        bool containsMenuPage = false;

        /// <summary>
        /// Makes the toolbar refresh in OnAppearing run only on the first appearance.
        /// </summary>
        bool firstAppearing;
        public MenuMainDetail(bool containsMenuPage)
        {
            firstAppearing = true;
            //Prevent flickering
            this.BackgroundColor = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Background.BackgroundColor);
            UiHelper.ChangeStatusBarBackgroundColor(DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Bar.StatusBarColor));

            this.containsMenuPage = containsMenuPage;
            // The binding context is set before the bindings below, so they resolve against
            // MenuSelection straight away.
            this.BindingContext = NavigationState.MenuSelection;


            SetBinding(MultiPage<ContentPage>.ItemsSourceProperty, new Binding("DetailItems"));
            SetBinding(MultiPage<ContentPage>.SelectedItemProperty, new Binding("CurrentDetailEntrySelected", BindingMode.TwoWay));
            SetBinding(Page.TitleProperty, new Binding("BarTitle"));

            // Each DetailEntry in DetailItems becomes a MainDetailCommon with that entry as its
            // binding context.
            this.ItemTemplate = new DataTemplate(() => new MainDetailCommon());

            CurrentPageChanged += OnCurrentPageChanged;
            // Both events use the name OnCurrentPageChanged. The compiler picks the overload that
            // matches each event's delegate type.
            PageChanged += OnCurrentPageChanged;
        }

        /// <summary>
        /// The bindings are removed before ItemsSource and SelectedItem are set to null. Because of
        /// this order, the null selection is not written back to CurrentDetailEntrySelected through
        /// the two-way binding.
        /// </summary>
        public void CleanUp()
        {
            RemoveBinding(MultiPage<ContentPage>.ItemsSourceProperty);
            RemoveBinding(MultiPage<ContentPage>.SelectedItemProperty);
            RemoveBinding(Page.TitleProperty);

            CurrentPageChanged -= OnCurrentPageChanged;
            PageChanged -= OnCurrentPageChanged;

            ItemsSource = null;
            SelectedItem = null;
        }

        private async void OnCurrentPageChanged(object sender, EventArgs e)
        {
            RefreshPageTitle();
            // Fix - Push on Presenter
            if (NavigationState.NavigationPage.CurrentPage == null)
            {
                // If the navigation page has no current page, a RestoreNavigationFake page is
                // pushed and awaited before the toolbar items are refreshed.
                await NavigationState.NavigationPage.Navigation.PushAsync(new RestoreNavigationFake());
            }
            MenuSelection.RefreshToolBarItems(NavigationState.ToolBarPage);
        }

        private void OnCurrentPageChanged(int currentPage)
        {
            // Indexes outside DetailItems are ignored. For example, with 3 items an index of 3
            // leaves the selection unchanged.
            if (NavigationState.MenuSelection.DetailItems.Count > currentPage)
            {
                NavigationState.MenuSelection.CurrentDetailEntrySelected = NavigationState.MenuSelection.DetailItems[currentPage];
            }
            RefreshPageTitle();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (firstAppearing)
            {
                if (NavigationState.NavigationPage != null)
                {
                    MenuSelection.RefreshToolBarItems(NavigationState.NavigationPage.CurrentPage);
                }
                firstAppearing = false;
            }
            // Subscribes on every appearance. OnDisappearing unsubscribes, so each pair matches
            // one visible period.
            SubscribeToInternalEvents();

            RefreshPageTitle();
        }

        public void RefreshPageTitle()
        {
            var title = NavigationState.MenuSelection.BarTitle;
            // A null BarTitle keeps the current title, both here and on the navigation page.
            if (title != null)
            {
                this.Title = title;
                if (NavigationState.NavigationPage != null)
                {
                    NavigationState.NavigationPage.Title = this.Title;
                }
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            UnsubscribeFromInternalEvents();
        }

        private void SubscribeToInternalEvents()
        {
            if (containsMenuPage)
            {
                MessagingCenter.Subscribe<InternalEvent>(this, "MenuEntrySelected", (eventMessage) =>
                {
                    // The message handlers do their work on the main thread, because they change
                    // UI state.
                    UiHelper.BeginInvokeOnMainThreadSafe(() =>
                    {
                        MenuEntry menuEntry = eventMessage.Parameter as MenuEntry;

                        NavigationState.MenuSelection.CurrentMenuEntrySelected = menuEntry;

                        // OnPagesModified runs after the menu entry changes. The code then expects
                        // DetailItems to hold at least one item before it selects the first one.
                        OnPagesModified();

                        this.SelectedItem = NavigationState.MenuSelection.DetailItems[0];

                    });
                }, null);

                MessagingCenter.Subscribe<InternalEvent>(this, "ShowMenu", (eventMessage) =>
                {
                    UiHelper.BeginInvokeOnMainThreadSafe(() =>
                    {
                        this.SelectedItem = NavigationState.MenuSelection.DetailItems[0];
                    });
                }, null);
            }
        }

        /// <summary>
        /// Removes the same two subscriptions, under the same containsMenuPage condition used when
        /// subscribing.
        /// </summary>
        private void UnsubscribeFromInternalEvents()
        {
            if (containsMenuPage)
            {
                MessagingCenter.Unsubscribe<InternalEvent>(this, "MenuEntrySelected");
                MessagingCenter.Unsubscribe<InternalEvent>(this, "ShowMenu");
            }
        }

    }

}
