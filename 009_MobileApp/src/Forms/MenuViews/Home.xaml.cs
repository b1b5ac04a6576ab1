/*
 * Shows a list of items from a search and opens the chosen one. Appearing starts the list's
 * refresh, and the refresh handler fetches items with the shared GlobalAccess.SearchSettings into
 * the bindable Items collection. When signed in, the refresh first reloads the account cache if it
 * is missing or incomplete. Selecting an item goes to its detail page, or offers sign-in when the
 * user is signed out.
 */
namespace MobileApp.Forms.MenuViews
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading.Tasks;

    using MobileApp.BLL;
    using MobileApp.Forms.SaleViews;

    using Devices;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Home : ContentPage
    {
        #region Public Properties

        // Bindable Property
        public static readonly BindableProperty ViewItemsProperty =
         BindableProperty.Create("Items",
                                 typeof(ObservableCollection<ViewChart>),
                                 typeof(Home),
                                 null,
                                 BindingMode.TwoWay);

        // Observable collection
        public ObservableCollection<ViewChart> Items
        {
            get { return (ObservableCollection<ViewChart>)GetValue(ViewItemsProperty); }
            set { SetValue(ViewItemsProperty, value); }
        }
        #endregion

        #region Public Constructors
        public Home()
        {
            this.InitializeComponent();
            this.Title = "Dress Spice";
            this.ToolbarItems.Add(new ToolbarItem { Icon = "ic_search.png", Command = new Command(async () => { await Navigation.PushAsync(new StartupFilter(true)); }) });
            // The page is its own binding source, so the XAML binds straight to Items.
            this.BindingContext = this;
        }
        #endregion

        #region Protected Methods

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Starts the list's refresh indicator; the fetch runs in the refresh handler, which
            // ends it.
            this.ListViewItems.BeginRefresh();
            
            
            await GlobalAccess.SetMyUri();
        }

        private async void Open(Object e)
        {
            ViewChart GarmentInfo = e as ViewChart;
            // The choice is saved before the sign-in check, so it is kept even when the user is
            // sent to sign in instead.
            GlobalAccess.WantThis = GarmentInfo;
            if(GlobalAccess.IsSignedIn)
                {
                    await Navigation.PushAsync(new ViewChartItem(GarmentInfo));
                }
            else
                {
                    var answer = await DisplayAlert("Error", "You need to be signed in", "Ok", "Cancel");
                    // True only when "Ok" is tapped; "Cancel" keeps the user on this page.
                    if(answer)
                    {
                        await Navigation.PushAsync(new SignIn());
                    }
                }
        }

        private async void ListViewItems_OnRefreshing(Object sender, EventArgs e)
        {
            // Lets the handler return before the network work, so the refresh indicator can show
            // first.
            await Task.Yield();
            List<ViewChart> items;
            using (var api = new GarmentApi())
            {
                try
                {
                    if (GlobalAccess.IsSignedIn)
                    {
                        // load cache
                        if (GlobalAccess.Cache == null || GlobalAccess.Cache != null && (GlobalAccess.Cache.CreditCardDetails == "" || GlobalAccess.Cache.AddressDetails == "Address : Not  Found"))
                        {
                            // The cache is reloaded when absent, or when the card details are
                            // empty or the address holds the not-found text.
                            GlobalAccess.Cache = await api.AccountStatus(GlobalAccess.UserAccount.UserId, GlobalAccess.Device.GetTypeNumber(), GlobalAccess.Device.GetVersion());
                        }
                    }
                    items = await api.SearchItems(GlobalAccess.SearchSettings);
                    // The whole collection is replaced; if the search throws, Items keeps its old
                    // contents.
                    this.Items = new ObservableCollection<ViewChart>(items);
                }
                catch (TaskCanceledException) {}
                catch (ConnectionException ce)
                {
                    await DisplayAlert("Error", ce.Message, "Ok");
                }
                catch (Exception exception)
                {
                    await DisplayAlert("Error", exception.Message, "Ok");
                }
            }
            // Runs after success or a caught error, so the indicator always stops.
            await Task.Delay(500);
            ListViewItems.EndRefresh(); 
        }
        private void ListViewItems_OnItemSelected(Object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem != null)
            {
                Open(e.SelectedItem);
                // Clearing the selection raises this event again with null, which the check above
                // ignores; it also lets the same item be picked twice in a row.
                ListViewItems.SelectedItem = null;
            }
        }
        #endregion
    }

}
