/*
 * Hosts the app's drawer navigation: the master pane is a MenuView and the detail pane is a
 * NavigationPage for the chosen MenuType. NavigateTo rebuilds the menu, marks the chosen item and
 * hooks selection so that later picks call NavigateTo again. It then shows the page returned by
 * PageForOption. Detail pages are created on first use and cached in one field per menu type, so
 * returning to a section shows the same page and its navigation stack. Choosing Logout hands off
 * to the app's logout and leaves the detail pane unchanged. Errors during construction and
 * navigation are logged rather than propagated.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using MobileApp.Resx;
using ValtaTra.Engage.Portable;

namespace MobileApp
{
	public class RootPage : MasterDetailPage
	{
        private MenuType previousItem;
        NavigationPage dashboard;
        NavigationPage myaccount;
        NavigationPage usage;
        NavigationPage statements;
        NavigationPage payment;
        NavigationPage recurringpayments;
        NavigationPage instantInvoice;
        NavigationPage contactus;
        NavigationPage logout;

        public RootPage()
		{
            try
            {
                Title = AppResources.AppNameText;
                if (Device.RuntimePlatform == Device.iOS)
                {
                    //Disable swipe gesture for drawer to allow user to comfortably use Date Picker's year selection slider
                    IsGestureEnabled = false; 
                }
                // Set before navigating, and then overwritten with Dashboard by NavigateTo.
                previousItem = MenuType.ContactUs;
                NavigateTo(MenuType.Dashboard);
            }
            catch(Exception ex)
            {
                Utils.LogError(ex, GetType().Name, " RootPage");
            }
        }

        /// <summary>
        /// Opens directly on a given section and passes siteId through to the usage page. Unlike
        /// the parameterless constructor, it sets no Title.
        /// </summary>
        public RootPage(MenuType menuType, long? siteId = null)
        {
            try
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    //Disable swipe gesture for drawer to allow user to comfortably use Date Picker's year selection slider
                    IsGestureEnabled = false;
                }
                NavigateTo(menuType, siteId);
            }
            catch(Exception ex)
            {
                Utils.LogError(ex, GetType().Name, " error RootPage(MenuType menuType, long? siteId = null) ");
            }
        }

        /// <summary>
        /// Each call replaces the master with a brand-new MenuView, so only the newest menu carries
        /// the ItemSelected handler. The selected item is assigned before subscribing, so that
        /// assignment does not re-enter NavigateTo. FirstOrDefault leaves no row selected if the
        /// menu has no item of that type.
        /// </summary>
        public void NavigateTo(MenuType option, long? siteId = null)
        {
            try
            {
                MenuView menuPage = null;
                menuPage = new MenuView(this);
                Master = menuPage;
                (Master as MenuView).Menu.SelectedItem = (Master as MenuView).Menu.ItemsSource.Cast<MenuListItem>().FirstOrDefault(item => item.MenuType == option);

                (Master as MenuView).Menu.ItemSelected += (sender, e) =>
                {
                    var item = e.SelectedItem as MenuListItem;
                    if (item == null)
                        return;

                    // Menu picks never pass a siteId, so a usage page reached this way is created
                    // with null unless it is already cached.
                    NavigateTo(item.MenuType);
                };

                previousItem = option;

                var page = PageForOption(option, siteId);
                // Returns before touching page, because PageForOption gives null for Logout.
                if (option == MenuType.Logout)
                    return;

                page.BarBackgroundColor = (Color)App.Current.Resources["SecondaryThemeDark"];
                page.BarTextColor = (Color)App.Current.Resources["OffWhite"];

                Detail = page;
                // Closes the drawer once the new detail page is shown.
                IsPresented = false;
            }
            catch (Exception ex)
            {
                Utils.LogError(ex, GetType().Name, " error NavigateTo ");
            }
        }

        /// <summary>
        /// Returns the cached NavigationPage for the option and creates it only on the first
        /// request. siteId therefore affects the usage page only when that page is first created,
        /// and later values are ignored.
        /// </summary>
        NavigationPage PageForOption(MenuType option, long? siteId = null)
        {
            try
            {
                switch (option)
                {
                    case MenuType.Dashboard:
                        if (dashboard != null)
                            return dashboard;
                        dashboard = new NavigationPage(new DashboardPage());
                        return dashboard;

                    case MenuType.MyAccount:
                        if (myaccount != null)
                            return myaccount;
                        myaccount = new NavigationPage(new MyAccountPage());
                        return myaccount;

                    case MenuType.UsageDetails:
                        if (usage != null)
                            return usage;
                        usage = new NavigationPage(new UsageDetailsPage(siteId));
                        return usage;

                    case MenuType.Statements:
                        if (statements != null)
                            return statements;
                        statements = new NavigationPage(new StatementsListPage());
                        return statements;

                    case MenuType.Payment:
                        if (payment != null)
                            return payment;
                        payment = new NavigationPage(new PaymentPage());
                        return payment;

                    case MenuType.RecurringPayments:
                        if (recurringpayments != null)
                            return recurringpayments;
                        recurringpayments = new NavigationPage(new RecurringPaymentsPage());
                        return recurringpayments;

                    case MenuType.InstantInvoice:
                        if (instantInvoice != null)
                            return instantInvoice;
                        instantInvoice = new NavigationPage(new InstantInvoicePage());
                        return instantInvoice;

                    case MenuType.ContactUs:
                        if (contactus != null)
                            return contactus;
                        contactus = new NavigationPage(new ContactUsPage());
                        return contactus;

                    case MenuType.Logout:
                        if (logout != null)
                            return logout;
                        App.Current.Logout();
                        return null;

                    default:
                        throw new NotImplementedException("Unknown menu option: " + option.ToString());
                }
            } catch (Exception ex)
            {
                // Any exception inside the switch, including one thrown by a page constructor, is
                // logged and rethrown as NotImplementedException with the unknown-option message.
                // NavigateTo catches that exception and logs it again, leaving the current detail
                // page in place.
                Utils.LogError(ex, GetType().Name, "Unknown menu option: " + option.ToString());
                throw new NotImplementedException("Unknown menu option: " + option.ToString());
            }
        }
	}
}
