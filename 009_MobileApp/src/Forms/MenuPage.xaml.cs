/*
 * Fills the side menu's list with link entries, either a signed-out set or a signed-in set, and
 * passes each tapped entry to the owning RootPage for navigation. The constructor starts with the
 * signed-in set, and RootPage later swaps sets by calling SignedOut or SignIn. After each tap the
 * selection is cleared so the list shows no highlighted row.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Collections.Generic;
using MobileApp.Forms.MenuViews;
using MobileApp.Forms.Items;

namespace MobileApp.Forms
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MenuPage : ContentPage
	{
		/// <summary>
		/// Receives every menu selection through NavigateTo; it is set once, in the constructor.
		/// </summary>
		private readonly RootPage _root;

		public MenuPage( RootPage root )
		{
			_root = root;

			InitializeComponent();

            // This must come after InitializeComponent, because SignIn assigns Menu.ItemsSource
            // and Menu is created by the XAML.
            SignIn();
        }

	    private void Menu_OnItemSelected( object sender, SelectedItemChangedEventArgs e )
		{
			// Setting SelectedItem to null below fires this handler again with a null item, and
			// this return stops that second call from navigating.
			if ( e.SelectedItem == null )
				return;

		    // An item that is not an IMenuLink becomes null here, and NavigateTo returns early on
		    // null.
		    _root.NavigateTo( e.SelectedItem as IMenuLink );

		    // Clearing the selection lets the same entry be tapped again to reopen its page.
		    Menu.SelectedItem = null;
		}

        private void Cell_OnAppearing(object sender, EventArgs e)
        {
            // Only Android cells get black text; on other platforms the cell keeps its default
            // text color.
            if (Device.OS != TargetPlatform.Android)
                return;

            // Senders that are not ImageCell are ignored.
            var cell = sender as ImageCell;
            if (cell != null)
                cell.TextColor = Color.Black;
        }

        public void SignedOut()
	    {
            // The signed-out entries set no IconSource, so these rows have no icon.
            Menu.ItemsSource = new List<IMenuLink>
            {
                new MenuLink<SignIn>
                {
                    Title = "Login",
                },
                new MenuLink<SignUp>
                {
                    Title = "Register",
                },
                new MenuLink<Home>
                {
                    Title = "Browse",
                },
                new MenuLink<TermsAndConditions>
                {
                    Title = "Terms and Conditions",
                },
            };
        }

	    public void SignIn()
	    {
            // The "Sign Out" entry targets Home, and RootPage.NavigateTo recognises it only by its
            // exact title, so renaming it would stop sign-out from happening. "Browse" also
            // targets Home.
            Menu.ItemsSource = new List<IMenuLink>
            {
                new MenuLink<AccountDetails>
                {
                    Title = "Settings",
                    IconSource = "ic_settings.png"
                },
                new MenuLink<Home>
                {
                    Title = "Browse",
                    IconSource = "ic_search.png"
                },
                new MenuLink<ViewTransactions>
                {
                    Title = "Transactions",
                    IconSource = "ic_shopping_cart.png"
                },
                new MenuLink<ViewTransactionHistory>
                {
                    Title = "History",
                    IconSource = "ic_archive.png"
                },
                new MenuLink<MyItems>
                {
                    Title = "My Products",
                    IconSource = "ic_backup.png"
                },
                new MenuLink<TermsAndConditions>
                {
                    Title = "Terms and Conditions",
                    IconSource = "ic_description.png"
                },
                new MenuLink<CreateEnquiry>
                {
                    Title = "Contact Us",
                    IconSource = "ic_help_outline.png"
                },
                new MenuLink<Home>
                {
                    Title = "Sign Out",
                    IconSource = "ic_lock.png"
                },
            };
	    }
	}
}
