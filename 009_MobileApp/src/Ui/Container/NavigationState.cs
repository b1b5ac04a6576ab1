/*
 * Holds app-wide navigation references in static properties that other code sets and reads, such
 * as the NavigationPage that pages use to show alerts. MenuSelection is created on first read.
 * Reset resets it and discards it, so the next read builds a fresh one.
 */
using MobileApp.Logic;
using MobileApp.Ui.Navigation;
using MobileApp.Ui.Pages;
using Xamarin.Forms;
using PopupNavigation = Rg.Plugins.Popup.Services.PopupNavigation;

namespace MobileApp.Ui.Container
{
    public static class NavigationState
    {
        private static MenuSelection menuSelection;

        public static MenuSelection MenuSelection
        {
            get { return menuSelection ?? (menuSelection = new MenuSelection()); }
        }

        public static void LanguageChanged()
        {
            MenuSelection.LanguageChanged();
        }

        public static NavigationPage NavigationPage { get; set; }

        public static Page MainPage { get; set; }

        public static MenuMainDetail DetailPage { get; set; }

        public static NavigationTab DetailTabbedPage { get; set; }

        public static Page CurrentCarouselPage { get; set; }

        public static MenuPage MenuPage { get; set; }

        /// <summary>
        /// Resolves to NavigationPage on UWP and to DetailPage on every other platform.
        /// </summary>
        public static Page ToolBarPage => Device.RuntimePlatform == Device.UWP ? (Page)NavigationPage : DetailPage;

        public static void Reset()
        {
            if (menuSelection != null)
            {
                menuSelection.Reset();
                menuSelection = null;
            }
        }
    }
}
