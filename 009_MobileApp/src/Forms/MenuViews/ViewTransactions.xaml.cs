/*
 * Lists the signed-in user's transactions and opens a follow-up page based on the selected
 * transaction's state. OnAppearing and Refresh both only start the list's refresh.
 * ListItems_OnRefreshing does the loading: it fetches transactions for
 * GlobalAccess.UserAccount.UserId, replaces ViewItems and ends the refresh.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using MobileApp.Forms.SaleViews;
using MobileApp.BLL;

namespace MobileApp.Forms.MenuViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewTransactions : ContentPage
    {
        public static readonly BindableProperty ViewItemsProperty =
            BindableProperty.Create(propertyName: "ViewItems", returnType: typeof(ObservableCollection<ViewProductListing>),
                                            declaringType: typeof(ViewTransactions), defaultValue: null);

        public ObservableCollection<ViewProductListing> ViewItems
        {
            get { return (ObservableCollection<ViewProductListing>)GetValue(ViewItemsProperty); }
            set { SetValue(ViewItemsProperty, value); }
        }

        public ViewTransactions()
        {
            InitializeComponent();
            // The page is its own binding context, so XAML bindings resolve against ViewItems.
            BindingContext = this;

        }

        protected async override void OnAppearing()
        {
            // Yielding first makes BeginRefresh run in a later continuation instead of
            // synchronously inside OnAppearing.
            await Task.Yield();
            ListItems.BeginRefresh();

            base.OnAppearing();

        }

        private async void ListItems_OnRefreshing(object sender, EventArgs e)
        {
            using (GarmentApi context = new GarmentApi())
            {
                try
                {
                    // Assigning a new collection goes through SetValue, so bindings are told
                    // ViewItems changed.
                    ViewItems = new ObservableCollection<ViewProductListing>(await context.GetTransactions(new GetTransactionsInput() { UserId = GlobalAccess.UserAccount.UserId }));
                }
                catch (TaskCanceledException) { }
                catch (ConnectionException Ex)
                {
                    // Connection failures are shown to the user, while a cancelled request is
                    // ignored and the previous items stay.
                    await DisplayAlert("Error", Ex.Message, "Ok");
                }
            }                

            // This runs after success and after either caught exception, so the refresh indicator
            // stops in those cases.
            ListItems.EndRefresh();

        }
        private async void ListItems_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

            if (e.SelectedItem != null)
            {
                var listItem = (ViewProductListing)e.SelectedItem;

                // For example, state 2 opens DoPayment. States 4 and 7 open
                // HandleRecieveCollection with false and true respectively, and state 7 applies
                // only when the current user is the owner. Any other state opens nothing.
                if(listItem.StateID == 2)
                { await Navigation.PushAsync(new DoPayment(listItem)); }

                if(listItem.StateID == 4)
                { await Navigation.PushAsync(new HandleRecieveCollection(this, listItem, false)); }

                if(listItem.StateID == 5)
                { await Navigation.PushAsync(new SaleViews.ReturnToSender(listItem)); }

                if(listItem.StateID == 7 && (GlobalAccess.UserAccount.UserId == listItem.OwnerID))
                { await Navigation.PushAsync(new HandleRecieveCollection(this, listItem, true)); }

                ((ListView)sender).SelectedItem = null;

            }
        }
        /// <summary>
        /// Awaiting this finishes once the refresh has begun, not when loading completes.
        /// </summary>
        public async Task Refresh()
        {
            await Task.Yield();

            ListItems.BeginRefresh();
        }
	}
}
