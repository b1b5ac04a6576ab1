using System;
using System.Collections.ObjectModel;
using MobileApp.BLL;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;

namespace MobileApp.Forms.Items
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyItems : global::Xamarin.Forms.ContentPage
    {
        public static readonly BindableProperty ViewItemsProperty = BindableProperty.Create("ViewItems", typeof(ObservableCollection<ViewItem>), typeof(MyItems), default(ObservableCollection<ViewItem>), BindingMode.OneWay);
        public ObservableCollection<ViewItem> ViewItems
        {
            get { return (ObservableCollection<ViewItem>) GetValue(ViewItemsProperty); }
            set { SetValue(ViewItemsProperty, value); }
        }

        public MyItems()
        {
            InitializeComponent();
            BindingContext = this;
            ToolbarItems.Add(new ToolbarItem
            {
                Icon = "ic_add.png",
                Command = new Command(async () =>
                {
                    var Status = GlobalAccess.Cache;
                    if (!GlobalAccess.TermsAccepted)
                    {
                        await DisplayAlert("Error","You must accept terms and conditions before you can continue","Ok");
                        return;
                    } 
                    if (Status.CreditCardDetails == "Card Details : Not Found")
                    {
                        await DisplayAlert("Error", "Card Details : Not Found", "Ok");
                        return;
                    }
                    if (Status.AddressDetails == "Address : Not  Found" || string.IsNullOrWhiteSpace(Status.AddressDetails))
                    {
                        await DisplayAlert("Error", "Address : Not Found", "Ok");
                        return;
                    }
                    await Navigation.PushAsync(new ViewMyItemDetails(null, this, new Product { Gender = true }));
                })
            });
        }

        async void ListItems_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem is ViewItem item)
            {
                await Navigation.PushAsync(new ViewProduct(item,this));
                ListItems.SelectedItem = null;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            RefreshPage();
        }

        private async void RefreshPage()
        {
            await System.Threading.Tasks.Task.Yield();
            ListItems.BeginRefresh();
        }

        async void ListItems_OnRefreshing(object sender, EventArgs e)
        {
            using (GarmentApi context = new GarmentApi())
            {
                try
                {
                    var list = await context.GetMyItems((GetModel)GlobalAccess.UserAccount.UserId);
                    ViewItems = new ObservableCollection<ViewItem>(list);
                }
                catch (System.Threading.Tasks.TaskCanceledException)
                {
                }
                catch (ConnectionException ex)
                {
                    await DisplayAlert("Error", ex.Message, "Ok");
                }
            }
            ListItems.EndRefresh();
        }

        public void Refresh() => ListItems.BeginRefresh();
    }
}
