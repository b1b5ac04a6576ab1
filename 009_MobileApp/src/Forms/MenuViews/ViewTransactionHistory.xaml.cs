/*
 * Shows the listings GarmentApi returns from GetTransactionHistory for
 * GlobalAccess.UserAccount.UserId. Appearing or calling Refresh starts the list's refresh, and the
 * refresh handler fetches the listings and replaces ViewItems. The page binds to ViewItems because
 * the page is its own binding context.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MobileApp.BLL;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Forms.MenuViews
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ViewTransactionHistory : ContentPage
	{
        /// <summary>
        /// Backing store for ViewItems, so assigning a new collection notifies the bound list.
        /// </summary>
        public static readonly BindableProperty ViewItemsProperty =
            BindableProperty.Create(nameof(ViewItems), typeof(ObservableCollection<ViewProductListing>), typeof(ViewTransactionHistory));

        public ObservableCollection<ViewProductListing> ViewItems
        {
            get { return (ObservableCollection<ViewProductListing>)GetValue(ViewItemsProperty); }
            set { SetValue(ViewItemsProperty, value); }
        }

        public ViewTransactionHistory()
        {
            InitializeComponent();
            BindingContext = this;
        }
        protected override async void OnAppearing()
        {
            // Yielding lets the page finish appearing before the refresh starts.
            await Task.Yield();

            base.OnAppearing();

            ListItems.BeginRefresh();
        }

        private async void ListItems_OnRefreshing(object sender, EventArgs e)
        {
            using (var context = new GarmentApi())
            {
                try
                {
                    var products = await context.GetTransactionHistory(new GetTransactionHistoryInput
                    {
                        UserId = GlobalAccess.UserAccount.UserId
                    });
                    // Replaces the whole collection; a cancelled call or a connection error leaves
                    // the previous items in place.
                    ViewItems = new ObservableCollection<ViewProductListing>(products);
                }
                catch (TaskCanceledException) { }
                catch (ConnectionException ex)
                {
                    await DisplayAlert("Error", ex.Message, "Ok");
                }
            }

            // Runs after success and after both handled failures, so the refresh indicator stops.
            ListItems.EndRefresh();
        }

        private void ListItems_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (!(e.SelectedItem is ViewProductListing viewItem))
                return;
            // Clearing the selection keeps the row from staying highlighted; the null selection
            // this produces returns at the type check above.
            ListItems.SelectedItem = null;
        }
        public async Task Refresh()
        {

            // Same yield-then-refresh order as OnAppearing, for callers outside the page.
            await Task.Yield();

            ListItems.BeginRefresh();
        }
    }
}
