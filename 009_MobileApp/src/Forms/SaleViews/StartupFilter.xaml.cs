/*
 * Lets the user choose gender, product category, product type and a price range, then stores the
 * choice as the search settings in GlobalAccess. Each time the page appears, categories are loaded
 * from GarmentApi and any cached search settings are restored into the controls. Choosing a
 * category refills the type picker. On save, a SearchItemsInput is built from the controls and
 * stored, and the page either pops back or moves on to Home.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MobileApp.BLL;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Forms.SaleViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartupFilter : ContentPage
    {
        /// <summary>
        /// Picks the exit on save: true pops this page, false pushes Home in its place.
        /// </summary>
        private readonly bool _pop;

        private List<ProductCatagory> Catagories { get; set; }

        private List<ProductType> Types { get; set; }

        public StartupFilter(bool pop)
        {
            _pop = pop;
            InitializeComponent();

            // Binds the indicator to this page so that setting IsBusy shows or hides it.
            ActivityIndicatorUpdate.BindingContext = this;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            LoadData();
        }

        public async void LoadData()
        {
            // Lets OnAppearing return before the network call starts; being async void, LoadData
            // handles its own failures.
            await Task.Yield();
            IsBusy = true;

            try
            {
                using (var context = new GarmentApi())
                {
                    PickerCatagorie.Items.Clear();
                    var items = await context.GetProductCatagories();
                    Catagories = items;

                    PickerGender.Items.Add("Any");
                    PickerGender.Items.Add("Male");
                    PickerGender.Items.Add("Female");
                    // Gender is saved as this picker index: 0 Any, 1 Male, 2 Female.
                    PickerGender.SelectedIndex = 0;

                    foreach (var value in
                        Catagories.Select(
                            x => x.Name))
                        PickerCatagorie.Items.Add(value);

                    var cachesearch = GlobalAccess.SearchSettings;
                    if (cachesearch != null)
                    {
                        PickerGender.SelectedIndex = cachesearch.Gender;
                        EntryMin.Text = cachesearch.Min.ToString();
                        EntryMax.Text = cachesearch.Max.ToString();
                        var category = Catagories.FirstOrDefault(x => x.ID == cachesearch.CatagoryId);
                        if (category != null)
                            PickerCatagorie.SelectedIndex = Catagories.IndexOf(category);
                    }
                    else
                    {
                        // Defaults used when no search has been saved yet.
                        EntryMin.Text = "0";
                        EntryMax.Text = "50000";
                    }
                }
            }
            catch (ConnectionException ex)
            {
                await DisplayAlert("Connect Error", ex.Message, "Ok");
            }

            // Reached after a ConnectionException as well, so the indicator is cleared either way.
            IsBusy = false;
        }

        private void PickerCatagorie_OnSelectedIndexChanged(object sender, System.EventArgs e)
        {
            // item selected
            if (PickerCatagorie.SelectedIndex < 0) return;
            IsBusy = true;
            // Fires when LoadData sets SelectedIndex from the cached search; relies on Catagories
            // already being filled there. A SelectedIndex of -1 is ignored above.
            var item = Catagories[PickerCatagorie.SelectedIndex];

            PickerType.Items.Clear();
            // A leading "Any" entry with ID 0 is inserted, so picker index i maps to Types[i];
            // choosing it saves SubCatagoryId 0.
            Types = item.ProductTypes.ToList();
            Types.Insert(0,
                new ProductType
                {
                    ID = 0,
                    ProductCatagoryID = 0,
                    Name = "Any"
                });
            foreach (var value in
                Types.Select(
                    x => x.Name))
                PickerType.Items.Add(value);

            // With "Any" inserted, Count is at least 1 here, so the picker is shown.
            if (Types.Count > 0) PickerType.IsVisible = true;
            else PickerType.IsVisible = false;
            PickerType.SelectedIndex = 0;

            IsBusy = false;
        }

        private async void ButtonSave_OnClicked(object sender, System.EventArgs e)
        {
            decimal min;
            decimal max;
            // Save does nothing unless a category is chosen and both price entries parse as
            // decimals.
            if (PickerCatagorie.SelectedIndex >= 0 &&
                decimal.TryParse(EntryMin.Text, out min) &&
                decimal.TryParse(EntryMax.Text, out max))
            {
                var catagory = Catagories[PickerCatagorie.SelectedIndex];
                var istest = false;
                // Without a cached account, the search is treated as a non-test account.
                if (GlobalAccess.Cache != null)
                    istest = GlobalAccess.Cache.IsTestAccount;
                var input = new SearchItemsInput
                {
                    CatagoryId = catagory.ID,
                    SubCatagoryId = 0,
                    Max = max,
                    Min = min,
                    Take = 100,
                    Skip = 0,
                    Gender = PickerGender.SelectedIndex,
                    IsTestAccount = istest
                };
                if (PickerType.SelectedIndex >= 0)
                {
                    var type = Types[PickerType.SelectedIndex];
                    input.SubCatagoryId = type.ID;
                }

                GlobalAccess.SearchSettings = input;

                if (_pop)
                    await Navigation.PopAsync();
                else
                {
                    await Navigation.PushAsync(new MenuViews.Home());
                    // Removing this page after the push means going back from Home skips the
                    // filter.
                    Navigation.RemovePage(this);
                }
            }
        }
    }
}
