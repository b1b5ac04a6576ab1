/*
 * Edits a product listing, either a new one (ID 0) or an existing one, on a page whose binding
 * context is the product itself, so bound fields write straight into it. The constructor fills the
 * fixed pickers from the product's current values and starts an unawaited LoadData, which fetches
 * categories and conditions from the API. Picker handlers copy choices back into the product, and
 * picking a category rebuilds the type list from that category. On save, the create button checks
 * required fields, derives fees and item value, sends the product, refreshes the calling pages and
 * pops navigation.
 */
using System;
using MobileApp.BLL;

namespace MobileApp.Forms.Items
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using Condition = MobileApp.BLL.Condition;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewMyItemDetails
    {
        private readonly MyItems _root;
        private readonly ViewProduct _parent;
        private readonly Product _product;

        /// <summary>
        /// Gets or sets the catagories.
        /// </summary>
        /// <value>
        /// The catagories.
        /// </value>
        List<ProductCatagory> Catagories { get; set; }

        /// <summary>
        /// Gets or sets the types.
        /// </summary>
        /// <value>
        /// The types.
        /// </value>
        List<ProductType> Types { get; set; }

        /// <summary>
        /// Gets or sets the conditions.
        /// </summary>
        /// <value>
        /// The conditions.
        /// </value>
        List<Condition> Conditions { get; set; }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewMyItemDetails"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="root">The root.</param>
        /// <param name="product">The product.</param>
        public ViewMyItemDetails(ViewProduct parent, MyItems root, Product product)
        {
            _parent = parent;
            _product = product;
            _root = root;
            // A new product starts as rent and active; an existing product keeps its stored values.
            if (_product.ID == 0)
            {
                _product.IsRentOrSale = 1;
                _product.IsActive = true;
            }

            this.InitializeComponent();

            this.BindingContext = _product;
            // The indicator binds to the page rather than the product, because IsBusy belongs to
            // the page.
            ActivityIndicatorBusy.BindingContext = this;

            // Not awaited, so the constructor goes on filling the other pickers while categories
            // and conditions are still loading.
            LoadData();

            PickerBust.Items.Add("Small");
            PickerBust.Items.Add("Medium");
            PickerBust.Items.Add("Large");
            PickerBust.Items.Add("Extra Large");

            // IndexOf gives -1 when the stored size is not one of these four labels, which leaves
            // the picker with no selection; the save check then demands a choice.
            PickerBust.SelectedIndex = PickerBust.Items.IndexOf(product.BustSize);

            PickerGender.Items.Add("Male");
            PickerGender.Items.Add("Female");

            // A Gender of true maps to index 0, "Male", matching how
            // PickerGender_OnSelectedIndexChanged writes it back.
            PickerGender.SelectedIndex = _product.Gender ? 0 : 1;

            // Adds the whole numbers 26 to 46, which is 21 entries; as with bust size, an unlisted
            // stored WasteSize leaves no selection.
            for (int i = 26; i < 47; i++)
            {
                PickerWaste.Items.Add($"{i}");
            }
            PickerWaste.SelectedIndex = PickerWaste.Items.IndexOf(product.WasteSize);

            if (_product.ID > 0)
            {
                ButtonCreate.Text = "Update Item";
            }
            PickerRentOrSale.Items.Add("I want to rent");
            PickerRentOrSale.Items.Add("I want to sell");
            // Index 1 is sale and any other IsRentOrSale value shows as rent; the label is set to
            // match.
            PickerRentOrSale.SelectedIndex = _product.IsRentOrSale == 2 ? 1 : 0;
            LabelPurchase.Text = "Rent Price";
            if (_product.IsRentOrSale == 2)
            {
                LabelPurchase.Text = "Sell Price";
                PickerRentOrSale.SelectedIndex = 1;
            }
        }

        /// <summary>
        /// Loads the data.
        /// </summary>
        public async void LoadData()
        {
            IsBusy = true;
            try
            {
                using (var context = new GarmentApi())
                {
                    // Clearing first keeps repeated loads from duplicating entries; picker items
                    // are added in list order, so a picker index is also the index into
                    // Catagories, which the selection handler relies on.
                    PickerCatagorie.Items.Clear();

                    Catagories =  await context.GetProductCatagories();
                    foreach (var s in Catagories.Select(x => x.Name))
                    {
                        PickerCatagorie.Items.Add(s);
                    }
                    // Preselects the stored category only when its ID is among those returned;
                    // otherwise the picker stays unselected.
                    var item = Catagories.FirstOrDefault(x => x.ID == _product.ProductCatagoryID);
                    if (item != null)
                    {
                        PickerCatagorie.SelectedIndex = Catagories.IndexOf(item);
                    }

                    PickerCondition.Items.Clear();

                    Conditions = await context.GetConditions();
                    foreach (var s in Conditions.Select(x => x.Name))
                    {
                        PickerCondition.Items.Add(s);
                    }
                    var model = Conditions.FirstOrDefault(x => x.ID == _product.ConditionID);
                    if (model != null)
                    {
                        PickerCondition.SelectedIndex = Conditions.IndexOf(model);
                    }
                }
            }
            catch (ConnectionException ex)
            {
                await DisplayAlert("Connect Error", ex.Message, "Ok");
            }

            IsBusy = false;
        }

        private void PickerCatagorie_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            IsBusy = true;

            // Picker index and list index line up because both were filled in the same order.
            var item = Catagories[PickerCatagorie.SelectedIndex];

            PickerType.Items.Clear();

            Types = item.ProductTypes.ToList();
            foreach (var s in Types.Select(x => x.Name))
            {
                PickerType.Items.Add(s);
            }
            // The previous ProductTypeID is kept only if it belongs to this category; otherwise
            // it is cleared until a type is picked.
            var model = Types.FirstOrDefault(x => x.ID == _product.ProductTypeID);
            if (model != null)
            {
                PickerType.SelectedIndex = Types.IndexOf(model);
            }
            else
            {
                _product.ProductTypeID = null;
            }

            // For a category named X the page title becomes "New X".
            Title = "New " + item.Name;

            // The category ID is written after the type list is rebuilt, so the type check above
            // still compares against the newly chosen category's types.
            _product.ProductCatagoryID = item.ID;

            IsBusy = false;
        }

        private void PickerType_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Types was filled in picker order, so the selected index maps straight to a type.
                var item = Types[PickerType.SelectedIndex];
                _product.ProductTypeID = item.ID;
            }
            catch (ArgumentOutOfRangeException ex)
            {
            }
        }

        private void PickerCondition_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Conditions shares its order with the picker, as filled in LoadData.
                var item = Conditions[PickerCondition.SelectedIndex];
                _product.ConditionID = item.ID;
            }
            catch (IndexOutOfRangeException ex)
            {
            }
        }
        private async void ButtonCreate_OnClicked(object sender, EventArgs e)
        {
            #region error checking

            try
            {
                // Checks run in this order and only the first failing one is shown; an ID of 0
                // stands for nothing chosen.
                if (_product.ConditionID == 0)
                {
                    await DisplayAlert("Error", "Garment Condition is required", "Ok");
                    return;
                }
                if (_product.ProductCatagoryID == 0)
                {
                    await DisplayAlert("Error", "Catagory is required", "Ok");
                    return;
                }
                if (_product.ProductTypeID == null)
                {
                    await DisplayAlert("Error", "Garment Type is required", "Ok");
                    return;
                }
                if (PickerBust.SelectedIndex == -1)
                {
                    await DisplayAlert("Error", "Garment Bust Size is required", "Ok");
                    return;
                }
                if (PickerWaste.SelectedIndex == -1)
                {
                    await DisplayAlert("Error", "Garment Waste Size is required", "Ok");
                    return;
                }
                if (string.IsNullOrWhiteSpace(_product.Description))
                {
                    await DisplayAlert("Error", "Description is required", "Ok");
                    return;
                }
                // The deposit is required only while its panel is visible, which
                // PickerRentOrSale_OnSelectedIndexChanged ties to a rental.
                if (StackLayoutItemValue.IsVisible && _product.Deposit == 0)
                {
                    await DisplayAlert("Error", "Garment Deposit must be larger than 0", "Ok");
                    return;
                }
                if (_product.Price == 0)
                {
                    await DisplayAlert("Error", "Rent/Sell Price must be larger than 0", "Ok");
                    return;
                }

                // The owner is set from the signed-in account on every save, and AddDate is reset
                // to now even when an existing item is updated.
                _product.UserID = GlobalAccess.UserAccount.UserId;

                _product.AddDate = DateTime.Now;

                ButtonCreate.IsEnabled = false;
                IsBusy = true;

                #endregion error checking

                using (var context = new GarmentApi())
                {
                    // Sizes are not bound, so their text is copied from the pickers here; the
                    // checks above make both indexes at least 0.
                    _product.BustSize = PickerBust.Items[PickerBust.SelectedIndex];
                    _product.WasteSize = PickerWaste.Items[PickerWaste.SelectedIndex];
                    if (_product.IsRentOrSale == 1)
                    {
                        // Rental fees are 12.5% service and 5% admin: a price of 100 gives 12.5
                        // and 5; with a deposit of 50 the item value is 162.5.
                        _product.ServiceFee = _product.Price * .125M;
                        _product.AdminFee = _product.Price * .05M;
                    }
                    else
                    {
                        // Sale fees are 10% service and 5% admin: a price of 100 gives 10 and 5,
                        // and with no deposit the item value is 110.
                        _product.ServiceFee = _product.Price * .1M;
                        _product.AdminFee = _product.Price * .05M;
                    }

                    // ItemValue is summed after the fees are recalculated, so it uses the
                    // ServiceFee computed for this save.
                    _product.ItemValue = _product.Deposit + _product.Price + _product.ServiceFee;

                    var item = await context.AddOrUpdateProduct(_product);

                    // The parent page may be absent, so it is refreshed only when present, with
                    // the product the API returned; the root list is refreshed either way.
                    _parent?.Refresh(item);
                    _root.Refresh();
                    // Execution continues after the pop, so the button and busy state are still
                    // reset below.
                    await Navigation.PopAsync();
                }
            }
            catch (TaskCanceledException ex)
            {

            }
            catch (ConnectionException ex)
            {
                await DisplayAlert("Error", ex.Message, "Ok");
            }
            ButtonCreate.IsEnabled = true;
            IsBusy = false;
        }

        private void PickerGender_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            _product.Gender = PickerGender.SelectedIndex == 0;
        }

        private void EntryPrice_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Each "." becomes the current culture's currency decimal separator; in a culture that
            // uses a comma, typing 12.5 gives 12,5. Setting Text raises this handler again, but
            // that pass finds no "." left to replace.
            EntryPrice.Text = e.NewTextValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator);
        }

        private void EntryItemValue_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Applies the same decimal separator swap to the item value entry.
            EntryItemValue.Text = e.NewTextValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator);
        }

        private void PickerRentOrSale_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // Starts from rent and switches to sale only for index 1, so the product's value and
            // the label always follow the picker.
            _product.IsRentOrSale = 1;
            LabelPurchase.Text = "Rent Price";
            if (PickerRentOrSale.SelectedIndex == 1)
            {
                LabelPurchase.Text = "Sell Price";
                _product.IsRentOrSale = 2;
            }
            // Only a rental takes a deposit.
            StackLayoutItemValue.IsVisible = _product.IsRentOrSale == 1;
        }
    }
}
