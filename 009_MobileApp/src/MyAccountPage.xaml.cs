using System;
using ValtaTra.Engage.Models;
using ValtaTra.Engage.Models.Mobile;
using MobileApp.Resx;
using Plugin.Toasts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using Device = Xamarin.Forms.Device;

namespace MobileApp
{
    public partial class MyAccountPage : MyAccountPageXaml
    {
        private string _accountName;
        private string _altName;
        private string _email;
        private string _phone;
        private string _mobile;
        private string _postalAddr;
        private string _suburb;
        private string _postCode;
        private string _state;
        private string _prefLang;
        private LayoutOptions fieldDirection;

        public LayoutOptions FieldDirection
        {
            set
            {
                fieldDirection = value;
                OnPropertyChanged();
            }
            get => fieldDirection;
        }
        

        public MyAccountPage()
        {
            NavigationPage.SetHasNavigationBar(this, true);
            Initialize();
        }


        protected override void Initialize()
        {
            InitializeComponent();
            AddToolbarItems();
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Tablets get a taller header image and more padding around the account name than the
            // XAML defaults of 70 and 20,7.
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                profileBG.HeightRequest = DeviceExt.OnPlatform(125, 125, 125);
                accountNameStack.Padding = new Thickness(20, 40);
            }

            // Fields are built with FieldDirection, so it has to be set here, before OnLoaded
            // builds the views, to right-align them for right-to-left layouts.
            if (ViewModel.LayoutDirection == "RTL")
                FieldDirection = LayoutOptions.EndAndExpand;
            else
                FieldDirection = LayoutOptions.StartAndExpand;
        }


        protected override async void OnLoaded()
        {
            base.OnLoaded();

            await App.ExecuteIfConnected(async () =>
            {
                // Guards against a second load while one is still running; OnLoaded can fire
                // again, and without this the slider panels would be added to layoutMyAccount a
                // second time.
                if (ViewModel.IsBusy) return;

                ViewModel.IsBusy = true;
                ViewModel.IndicatorMsg = AppResources.LoadingIndicator;

                layoutActivityIndicator.IsVisible = true;
                await layoutActivityIndicator.ScaleTo(1, Constants.AnimationSpeed, Easing.CubicIn);

                // Set inside the try and read only after finally, so the error toast appears after
                // the busy indicator has scaled away and IsBusy is cleared.
                var showAlert = false;
                try
                {
                    // The result is cast with "as", so a reply that is not a CustomerAccount gives
                    // null; the builders below use null-conditional access and show empty fields
                    // instead of throwing.
                    var accountItems = await App.CallMobileApiAuthenticatedAsync<Message>(
                            App.MobileApi.BeginGetCustDet,
                            App.MobileApi.EndGetCustDet) as CustomerAccount;

                    var accountStack = CreateAccountDetailsView(accountItems);

                    // The slider takes three quarters of the screen height; on an 800-unit screen
                    // that is 600.
                    var height = App.ScreenHeight * 0.75;
                    var slider = new SliderView(accountStack, height, App.ScreenWidth)
                    {
                        TransitionLength = 500,
                        StyleId = "SliderView",
                        MinimumSwipeDistance = 0
                    };

                    // The site and contacts builders add their own panels to the slider, and only
                    // when their list is non-null, so the panel order is account, site, contacts.
                    var siteStack = CreateSiteDetailsView(accountItems, slider);

                    var contactsStack = CreateContactsView(accountItems, slider);

                    var detailsStack = new StackLayout()
                    {
                        HorizontalOptions = LayoutOptions.Fill,
                        Spacing = 5
                    };

                    detailsStack.Children.Add(slider);
                    layoutMyAccount.Children.Add(detailsStack);
                    Grid.SetRow(detailsStack, 1);

                    // animate the slider
                    await profileGrid.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn);
                    // Panels whose list was null are never added to the slider, but they are still
                    // scaled here, so the awaits stay in step either way.
                    await accountStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn);
                    await siteStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn);
                    await contactsStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn);
                }
                catch (Exception exc)
                {
                    showAlert = true;
                    exc.LogError(GetType().Name, $"Error in {nameof(MyAccountPage)} " +
                                                 $"ValidateUser {App.CurrentUser.PartyCode}");
                }
                finally
                {
                    // Runs on success and failure alike so the indicator never stays on screen and
                    // IsBusy is always reset for the next load.
                    await layoutActivityIndicator.ScaleTo(0, Constants.AnimationSpeed, Easing.CubicOut);
                    layoutActivityIndicator.IsVisible = false;
                    ViewModel.IsBusy = false;
                }

                if (showAlert)
                    Utils.ShowToast(ToastNotificationType.Error,
                        AppResources.ExceptionDesc, Constants.ToastTimeSpan, AppResources.ErrorText);
            });
        }


        /// <summary>
        /// Fills the header labels and builds the account panel. Each field takes three grid rows
        /// (heading, value, separator), so the rows go 0 to 14, and the alternate name uses 15 and
        /// 16 only when present.
        /// </summary>
        private StackLayout CreateAccountDetailsView(CustomerAccount accountItems)
        {
            _accountName = accountItems?.AccountName;
            lblAccountName.Text = _accountName;
            lblCustomerNumber.Text = accountItems?.AccountNo;

            // account details
            var accountStack = Utils.CreateStackLayout(new Thickness(20, 5), 10);
            accountStack.HorizontalOptions = LayoutOptions.CenterAndExpand;
            accountStack.VerticalOptions = LayoutOptions.StartAndExpand;

            var accountDetailsHeading = Utils.CreateMainHeading(AppResources.AccountDetailsText, FontAwesome.FAUser);
            accountDetailsHeading.HorizontalOptions = FieldDirection;
            accountDetailsHeading.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(async () => await Navigation.PushAsync(new UpdateAccountDetailsPage(_accountName, _altName, _email, _phone, _mobile, _postalAddr, _suburb, _postCode, _state, _prefLang))) });

            var accountGrid = CreateChildGrid();
            accountStack.Children.Add(accountDetailsHeading);

            accountStack.Children.Add(new StackLayout
            {
                Padding = new Thickness(0, 3),
                Children = {accountGrid}
            });

            // create fields/labels
            var postalAddrLabel = Utils.CreateLabelHeading(AppResources.PostalAddressText, FieldDirection);
            var postalAddrValue = Utils.CreateLabelValue(accountItems?.PostalAddress, FieldDirection, null,
                new Thickness(0, -5));
            // These are kept on the page, but the panel shows PostalAddress instead.
            _postalAddr = accountItems?.Address;
            _suburb = accountItems?.Suburb;
            _postCode = accountItems?.PostCode;
            _state = accountItems?.State;

            var emailLabel = Utils.CreateLabelHeading(AppResources.EmailAddrText, FieldDirection);
            // A null email or phone number becomes an empty string, so the field rows are always
            // shown and the stored copies are never null.
            var emailValue =
                Utils.CreateLabelValue(accountItems?.Email != null ? accountItems.Email : string.Empty, FieldDirection);
            _email = emailValue.Text;

            var phoneLabel = Utils.CreateLabelHeading(AppResources.PhoneText, FieldDirection);
            // The area code and number are joined with a space; if PhoneSTD is null but PhoneNo is
            // set, the text starts with a space.
            var phoneValue = Utils.CreateLabelValue(
                accountItems?.PhoneNo == null
                    ? string.Empty
                    : $"{accountItems.PhoneSTD} {accountItems.PhoneNo}", FieldDirection);
            _phone = phoneValue.Text;

            var mobileLabel = Utils.CreateLabelHeading(AppResources.MobileText, FieldDirection);
            var mobileValue = Utils.CreateLabelValue(
                accountItems?.MobileNo == null
                    ? string.Empty
                    : $"{accountItems.MobileSTD} {accountItems.MobileNo}", FieldDirection);
            _mobile = mobileValue.Text;

            var prefLangLabel = Utils.CreateLabelHeading(AppResources.PrefLangText, FieldDirection);
            var prefLangValue = Utils.CreateLabelValue(accountItems?.PreferredLanguage, FieldDirection);
            _prefLang = accountItems?.PreferredLanguageCode;

            // add fields/labels to account grid
            AddFieldToGrid(accountGrid, postalAddrLabel, 0);
            AddFieldToGrid(accountGrid, postalAddrValue, 1);
            AddSeparatorToGrid(accountGrid, 2);

            AddFieldToGrid(accountGrid, emailLabel, 3);
            AddFieldToGrid(accountGrid, emailValue, 4);
            AddSeparatorToGrid(accountGrid, 5);

            AddFieldToGrid(accountGrid, phoneLabel, 6);
            AddFieldToGrid(accountGrid, phoneValue, 7);
            AddSeparatorToGrid(accountGrid, 8);

            AddFieldToGrid(accountGrid, mobileLabel, 9);
            AddFieldToGrid(accountGrid, mobileValue, 10);
            AddSeparatorToGrid(accountGrid, 11);

            AddFieldToGrid(accountGrid, prefLangLabel, 12);
            AddFieldToGrid(accountGrid, prefLangValue, 13);
            AddSeparatorToGrid(accountGrid, 14);

            // The alternate name rows come after the last separator and get no separator of their
            // own.
            if (!string.IsNullOrEmpty(accountItems?.AccountNameAlt))
            {
                var altNameLabel = Utils.CreateLabelHeading(AppResources.AltNameText, FieldDirection);
                var altNameValue = Utils.CreateLabelValue(
                    accountItems?.AccountNameAlt != null ? accountItems.AccountNameAlt : string.Empty,
                    FieldDirection);
                _altName = accountItems?.AccountNameAlt;
                AddFieldToGrid(accountGrid, altNameLabel, 15);
                AddFieldToGrid(accountGrid, altNameValue, 16);
            }

            return accountStack;
        }

        private StackLayout CreateSiteDetailsView(CustomerAccount accountItems, SliderView slider)
        {
            var siteStack = Utils.CreateStackLayout(new Thickness(20, 5), 10);
            siteStack.HorizontalOptions = LayoutOptions.CenterAndExpand;
            siteStack.VerticalOptions = LayoutOptions.StartAndExpand;

            var siteDetailsHeading =
                Utils.CreateMainHeading(AppResources.LocationDetailsText, FontAwesome.FAHome);
            siteDetailsHeading.HorizontalOptions = FieldDirection;

            // create fields/labels
            var addressLabel = Utils.CreateLabelHeading(AppResources.AddressText, FieldDirection);
            var addressValue = Utils.CreateLabelValue(string.Empty, FieldDirection);
            var contactsGrid = CreateChildGrid();

            if (accountItems?.SitesList != null)
            {
                // Every site overwrites the same label, so only the last site's address is shown;
                // an empty list leaves the label blank but still adds the site panel.
                foreach (var site in accountItems.SitesList)
                    addressValue.Text = site.Address;

                siteStack.Children.Add(siteDetailsHeading);
                siteStack.Children.Add(new StackLayout
                {
                    Padding = new Thickness(0, 3),
                    Children = {contactsGrid}
                });

                // add fields/labels to site grid
                AddFieldToGrid(contactsGrid, addressLabel, 0);
                AddFieldToGrid(contactsGrid, addressValue, 1);
                AddSeparatorToGrid(contactsGrid, 2);

                slider.Children.Add(siteStack);
            }

            return siteStack;
        }


        /// <summary>
        /// Each contact takes three rows: name, contact type, separator. Two contacts use rows 0 to
        /// 5.
        /// </summary>
        private StackLayout CreateContactsView(CustomerAccount accountItems, SliderView slider)
        {
            // contact details
            var contactsStack = Utils.CreateStackLayout(new Thickness(20, 5), 10);
            contactsStack.HorizontalOptions = LayoutOptions.CenterAndExpand;
            contactsStack.VerticalOptions = LayoutOptions.StartAndExpand;

            var contactsHeading = Utils.CreateMainHeading(AppResources.AccountContactsText, FontAwesome.FAUsers);
            contactsHeading.HorizontalOptions = FieldDirection;
            var contactsGrid = CreateChildGrid();
            // With a null list the heading is not added and the panel is not put on the slider,
            // but the empty stack is still returned for the caller to animate.
            if (accountItems?.ContactsList != null)
            {
                contactsStack.Children.Add(contactsHeading);
                contactsStack.Children.Add(new StackLayout
                {
                    Padding = new Thickness(0, 3),
                    Children = {contactsGrid}
                });

                // create fields/labels
                var contactNoCount = 0;
                foreach (var contact in accountItems.ContactsList)
                {
                    var nameLabel = Utils.CreateLabelHeading(contact.Name, FieldDirection);
                    var valueLabel = Utils.CreateLabelValue(contact.ContactType, FieldDirection);
                    AddFieldToGrid(contactsGrid, nameLabel, contactNoCount);
                    contactNoCount++;
                    AddFieldToGrid(contactsGrid, valueLabel, contactNoCount);
                    contactNoCount++;
                    AddSeparatorToGrid(contactsGrid, contactNoCount);
                    contactNoCount++;
                }

                slider.Children.Add(contactsStack);
            }

            return contactsStack;
        }


        private Grid CreateChildGrid()
        {
            return new Grid
            {
                RowSpacing = 3,
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
        }


        /// <summary>
        /// The row is set after the label is added; the separator helper sets the row before
        /// adding, and both orders put the view in the same row.
        /// </summary>
        private void AddFieldToGrid(Grid parentGrid, Label fieldText, int rowNumber)
        {
            parentGrid.Children.Add(fieldText);
            Grid.SetRow(fieldText, rowNumber);
        }


        private void AddSeparatorToGrid(Grid parentGrid, int rowNumber)
        {
            var separator = new StackLayout
            {
                Padding = new Thickness(0, 4),
                HorizontalOptions = LayoutOptions.Fill,
                Children =
                {
                    new BoxView {HorizontalOptions = LayoutOptions.Fill, Style = Application.Current.Resources["BoxViewLineLightGray"] as Style}
                }
            };

            Grid.SetRow(separator,rowNumber);
            parentGrid.Children.Add(separator);
        }

        /// <summary>
        /// Back always goes to the dashboard instead of popping the page; returning true stops the
        /// default back handling. Parent.Parent is assumed to be the RootPage.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(() =>
                ((RootPage) Parent.Parent).NavigateTo(MenuType.Dashboard)
            );
            return true;
        }
    }


#if false // another variant: BasePage<> and CustomerAccountViewModel exist nowhere; MyAccountPageXAML.cs builds the class
    /// <summary>
    /// A non-generic base so the XAML root element can name a page type built on
    /// BasePage&lt;CustomerAccountViewModel&gt;.
    /// </summary>
    class MyAccountPageXaml : BasePage<CustomerAccountViewModel>
    {
    }
#endif
}
