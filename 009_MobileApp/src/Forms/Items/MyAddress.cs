/*
 * Loads the signed-in user's stored address into the form, lets the user edit it, then asks the
 * server for nearby courier areas and saves the address once one is picked. On appearing,
 * RefreshPage fills the country picker and reads the user's first stored address. That address's
 * FormattedAddress holds JSON whose Address is a newline-separated street, suburb and city. The
 * update button only validates and starts a pull-to-refresh on the list. The refresh handler
 * fetches the courier areas, and selecting one writes the address back, refreshes the cached
 * account status and switches to AccountDetails. The user field links the load step to the save
 * step.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileApp.BLL;
using MobileApp.Forms.MenuViews;
using Newtonsoft.Json;

namespace MobileApp.Forms.Items
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyAddress
    {
        /// <summary>
        /// Set by RefreshPage and stays null until a load succeeds, which the selection handler
        /// checks before saving.
        /// </summary>
        private User user;
        public MyAddress()
        {
            InitializeComponent();
            // Makes the indicator's bindings resolve against this page's own properties.
            ActivityIndicatorUpdate.BindingContext = this;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so returning to the page reloads the user from the server
            // and replaces any unsaved edits in the fields.
            RefreshPage();
        }

        private async void RefreshPage()
        {
            IsBusy = true;
            // Yields so the busy state and the disabled button can be shown before the network
            // work starts.
            await Task.Yield();
            string old = ButtonUpdate.Text;
            ButtonUpdate.Text = "Please wait";
            ButtonUpdate.IsEnabled = false;
            try
            {

                // Countries are fetched only while the picker is empty, so later appearances reuse
                // the list already loaded.
                if (PickerCountry.Items.Count == 0)
                    await FillCountries();
                using (GarmentApi api = new GarmentApi())
                {
                    user = await api.GetUser(GlobalAccess.UserAccount.UserId);
                    // A user with no stored address gets a blank active entry in memory, so
                    // First() below and the save handler's FirstOrDefault() both find an entry.
                    if (user.UserAddress.Count == 0)
                        user.UserAddress.Add(new UserAddres
                        {
                            FormattedAddress = "",
                            IsActive = true,
                            UserID = user.ID
                        });
                    if (!string.IsNullOrWhiteSpace(user.UserAddress.First().FormattedAddress))
                    {
                        FormattedAddress add = JsonConvert.DeserializeObject<FormattedAddress>(user.UserAddress.First()
                            .FormattedAddress);
                        // Expects at least three lines in the order the save handler writes them:
                        // street, suburb, city.
                        string[] adds = add.Address.Split('\n');
                        EntryStreetAddress.Text = adds[0].Trim();
                        EntrySuburb.Text = adds[1].Trim();
                        EntryCity.Text = adds[2].Trim();
                        EntryAreaCode.Text = add.PostalCode;
                        // IndexOf returns -1 when the saved country is not in the list, which
                        // leaves the picker with no selection.
                        int index = PickerCountry.Items.ToList().IndexOf(add.Country);
                        PickerCountry.SelectedIndex = index;
                    }
                }
            }
            catch (TaskCanceledException)
            {
            }
            catch (ConnectionException ex)
            {
                await DisplayAlert("Error", ex.Message, "Ok");
            }
            // Restores the button after success or a caught failure, including a silently ignored
            // cancellation.
            ButtonUpdate.Text = old;
            ButtonUpdate.IsEnabled = true;
            IsBusy = false;
        }

        private async Task FillCountries()
        {
            using (GarmentApi api = new GarmentApi())
            {
                PickerCountry.Items.Clear();
                List<Country> results = await api.GetCountries();
                List<string> cs =
                    results.Select(x => x.Name).ToList();
                // The device's region name is added when the server list lacks it, so the region
                // can always be preselected below.
                if (!cs.Contains(RegionInfo.CurrentRegion.EnglishName))
                    cs.Add(RegionInfo.CurrentRegion.EnglishName);
                // Sorting after the insert puts the added region in alphabetical order with the
                // rest.
                cs.Sort();
                foreach (string result in cs)
                    PickerCountry.Items.Add(result);
                int index = PickerCountry.Items.IndexOf(RegionInfo.CurrentRegion.EnglishName);
                PickerCountry.SelectedIndex = index;
            }
        }

        private async void ButtonUpdate_OnClicked(object sender, EventArgs e)
        {
            // Checks run in the order country, city, street, area code, and only the first failure
            // is shown; suburb is optional.
            if (PickerCountry.SelectedIndex == -1)
            {
                await DisplayAlert("Validation", "Country is required", "Ok");
                return;
            }
            if (string.IsNullOrWhiteSpace(EntryCity.Text))
            {
                await DisplayAlert("Validation", "City or Town is required", "Ok");
                return;
            }
            if (string.IsNullOrWhiteSpace(EntryStreetAddress.Text))
            {
                await DisplayAlert("Validation", "Street address is required", "Ok");
                return;
            }
            if (string.IsNullOrWhiteSpace(EntryAreaCode.Text))
            {
                await DisplayAlert("Validation", "Area Code is required", "Ok");
                return;
            }
            // BeginRefresh raises the list's Refreshing event, whose handler runs the courier
            // lookup.
            ListPoliticals.IsVisible = true;
            ListPoliticals.BeginRefresh();
        }

        private async void ListPoliticals_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            IsBusy = true;
            string old = ButtonUpdate.Text;
            // Any other selection, including the null one raised when SelectedItem is cleared,
            // skips straight to the reset at the end.
            if (e.SelectedItem is ClosesCouriers address)
            {
                if (user == null)
                {
                    // Clearing the selection lets the same row be picked again after the alert.
                    ListPoliticals.SelectedItem = null;
                    await DisplayAlert("Error", "Your details could not be loaded, please try again", "Ok");
                    IsBusy = false;
                    return;
                }
                ButtonUpdate.Text = "Please wait";
                ButtonUpdate.IsEnabled = false;
                using (GarmentApi api = new GarmentApi())
                {
                    // Lines are joined with newlines in the same order that RefreshPage splits
                    // them when reading the address back.
                    FormattedAddress formattedAddress = new FormattedAddress
                    {
                        Country = PickerCountry.Items[PickerCountry.SelectedIndex],
                        PostalCode = EntryAreaCode.Text,
                        Address = string.Format("{0}\n{1}\n{2}", EntryStreetAddress.Text, EntrySuburb.Text, EntryCity.Text)
                    };
                    // This is the entry RefreshPage ensured exists, edited in place on the loaded
                    // user object.
                    UserAddres address1 = user.UserAddress.FirstOrDefault();
                    address1.FormattedAddress = JsonConvert.SerializeObject(formattedAddress);
                    address1.Political = EntryCity.Text;
                    address1.Town = address.AreaName;
                    address1.Place = address.Code;
                    address1.Lat = 1;
                    address1.Lng = 1;
                    address1.DateAdded = DateTime.Now;
                    address1.UpdateDate = DateTime.Now;
                    address1.UserID = user.ID;
                    UserAddres x = address1;
                    try
                    {
                        // x refers to the same object as address1, so the returned id is stored on
                        // the address the user holds.
                        long id = await api.UpdateAddress(address1);
                        x.ID = id;
                        // Reloads the account status after the save and replaces the global cache
                        // with it.
                        AccountStatusOutput device = await api.AccountStatus(GlobalAccess.UserAccount.UserId,
                             GlobalAccess.Device.GetTypeNumber(), GlobalAccess.Device.GetVersion());
                        GlobalAccess.Cache = device;
                        ListPoliticals.SelectedItem = null;
                        ListPoliticals.ItemsSource = null;
                        ListPoliticals.IsVisible = false;
                        await DisplayAlert("Success", "Address Updated", "Ok");
                        ((App)Application.Current).Switch<AccountDetails>();
                    }
                    catch (ConnectionException ex)
                    {
                        await DisplayAlert("Error", ex.Message, "Ok");
                    }
                }
            }
            // Runs for every selection event, so the button is re-enabled even after a failed
            // save.
            ButtonUpdate.Text = old;
            ButtonUpdate.IsEnabled = true;
            IsBusy = false;
            LabelPolitical.IsVisible = false;
        }

        /// <summary>
        /// Looks up couriers near the entered postal code, city and suburb and shows them as rows
        /// the user can pick.
        /// </summary>
        private async void ListPoliticals_OnRefreshing(object sender, EventArgs e)
        {
            try
            {
                using (GarmentApi api = new GarmentApi())
                {
                    // Cleared first so rows from an earlier lookup are not shown while the request
                    // runs.
                    ListPoliticals.ItemsSource = null;
                    List<ClosesCouriers> closest = await api.ClosestCouriers(
                        new ClosestCouriersInput
                        {
                            PostalCode = EntryAreaCode.Text,
                            City = EntryCity.Text,
                            Suburb = EntrySuburb.Text
                        });
                    ListPoliticals.ItemsSource = closest;
                    if (closest.Count == 0)
                        await DisplayAlert("Error", "Please verify city,suburb or postal code and try again", "Ok");
                    
                }
            }
            catch (ConnectionException ex)
            {
                await DisplayAlert("Error", ex.Message, "Ok");
            }
            // Runs after a connection error as well, so the refresh spinner stops and the label is
            // shown either way.
            ListPoliticals.EndRefresh();
            LabelPolitical.IsVisible = true;
        }
    }
}
