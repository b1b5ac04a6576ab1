/*
 * Hosts the app as a master-detail page, with MenuPage as the master and a coloured NavigationPage
 * as the detail. The constructor picks the first detail page from the GlobalAccess sign-in state.
 * NavigateTo builds a page from a menu link's type through reflection and handles sign-out.
 * SignIn<T> and SignedOut switch the menu's link set.
 */
using MobileApp.BLL;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Forms
{
    [XamlCompilation( XamlCompilationOptions.Compile )]
    public class RootPage : MasterDetailPage
    {
        public static RootPage MainPage { get; set; }

        public RootPage()
        {
            // The static MainPage always points to the most recently constructed RootPage.
            MainPage = this;
            Title = "FendaNex";
            var menu = new MenuPage( this );

            if ( Device.OS == TargetPlatform.iOS )
                menu.Icon = ( FileImageSource ) "ic_dehaze.png";

            Master = menu;

            Page page;
            if ( !GlobalAccess.IsSignedIn )
            {
                page = new MenuViews.Home();
                // This replaces the signed-in list that the MenuPage constructor set, so a
                // signed-out start shows the login and register entries.
                SignedOut();
            }
            else if (GlobalAccess.WantThis != null)
            {
                // A signed-in start with a pending WantThis item opens that item's chart view
                // instead of Home.
                page = new SaleViews.ViewChartItem(GlobalAccess.WantThis);
            }
            else
                page = new MenuViews.Home();

            var navigationPage = new NavigationPage( page )
            {
                BarBackgroundColor = Color.FromHex( "F5917B" ),
                BackgroundColor = Color.FromHex("F6F6F6")
            };

            Detail = navigationPage;
        }

        public void NavigateTo( IMenuLink menu )
        {
            if ( menu == null )
                return;

            // SearchSettings is read, changed and assigned back, so the cleared test-account flag
            // goes through the GlobalAccess setter.
            if ( menu.Title == "Sign Out" )
            {
                GlobalAccess.IsSignedIn = false;
                var searchSettings = GlobalAccess.SearchSettings;
                searchSettings.IsTestAccount = false;
                GlobalAccess.SearchSettings = searchSettings;

                ( ( RootPage ) Application.Current.MainPage ).SignedOut();
            }

            // PageType needs a public parameterless constructor. For "Sign Out" this creates Home
            // after the menu has already switched to the signed-out set.
            var page = (Page)Activator.CreateInstance( menu.PageType );

            var navigationPage = new NavigationPage( page )
            {
                BarBackgroundColor = Color.FromHex( "F5917B" ),
                BackgroundColor = Color.FromHex("F6F6F6")
            };

            Detail = navigationPage;
            // Closes the side menu so the new detail page is visible.
            IsPresented = false;
        }

        public void SignedOut()
        {
            // This cast relies on the constructor having set Master to a MenuPage.
            var menuPage = ( MenuPage ) Master;

            menuPage.SignedOut();
        }

        /// <summary>
        /// T must be a Page with a parameterless constructor. This method shows T and restores the
        /// signed-in menu, but it does not set GlobalAccess.IsSignedIn.
        /// </summary>
        public void SignIn<T>()
        {
            var navigationPage = new NavigationPage( ( Page ) Activator.CreateInstance( typeof( T ) ) )
            {
                BarBackgroundColor = Color.FromHex( "F5917B" ),
                BackgroundColor = Color.FromHex("F6F6F6")
            };
            Detail = navigationPage;

            var menuPage = ( MenuPage ) Master;

            menuPage.SignIn();
        }
    }
}
