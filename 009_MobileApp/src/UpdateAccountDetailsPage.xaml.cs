/*
 * Shows a customer's contact and postal details in an editable form and sends the edited values to
 * the mobile API. The constructor keeps the given values in private fields. OnLoaded copies them
 * into the entry controls, fetches the state and preferred-language lookup lists through
 * ViewModel.GetLookupValues, and only then attaches the submit handler. OnAppearing mirrors the
 * field layout for right-to-left languages. Loading and submitting both run through
 * App.ExecuteIfConnected and share ViewModel.IsBusy, so they do not overlap.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ValtaTra.Engage.Models;
using ValtaTra.Engage.Models.Mobile;
using Plugin.Toasts;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace MobileApp
{
    public partial class UpdateAccountDetailsPage :
    UpdateAccountDetailsPageXaml
    {
        /// <summary>
        /// These hold the values passed to the constructor until OnLoaded writes them into the
        /// entries; edits the user makes are read back from the controls, not from these fields.
        /// </summary>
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
        /// <summary>
        /// Backing fields for the two pickers; each public property's setter raises
        /// OnPropertyChanged so anything bound to it refreshes.
        /// </summary>
        private LookupListItem _selectedLang;
        private ObservableCollection<LookupListItem> prefLangValue;
        private LookupListItem _selectedState;
        private ObservableCollection<LookupListItem> stateValue;
        public LookupListItem SelectedLang
        {
            get => _selectedLang;
            set
            {
                _selectedLang = value;
                OnPropertyChanged(nameof(SelectedLang));
            }
        }
        /// <summary>
        /// The whole collection is replaced rather than changed in place, so the setter's
        /// notification is what lets a binding see the new list.
        /// </summary>
        public ObservableCollection<LookupListItem> PrefLangValues
        {
            get => prefLangValue;
            set
            {
                prefLangValue = value; OnPropertyChanged(nameof(PrefLangValues));
            }
        }
        public LookupListItem SelectedState
        {
            get => _selectedState;
            set
            {
                _selectedState = value; OnPropertyChanged(nameof(SelectedState));
            }
        }
        public ObservableCollection<LookupListItem> StateValues
        {
            get => stateValue;
            set
            {
                stateValue = value; OnPropertyChanged(nameof(StateValues));
            }
        }
        /// <summary>
        /// Controls are built by Initialize here, but they stay empty until OnLoaded fills them
        /// from the stored fields.
        /// </summary>
        public UpdateAccountDetailsPage(string accountName,
            string altName, string email, string phone, string mobile,
            string postalAddr, string suburb, string postCode,
            string state, string prefLang)
        {
            NavigationPage.SetHasNavigationBar(this, true);
            _accountName = accountName;
            _altName = altName;
            _email = email;
            _phone = phone;
            _mobile = mobile;
            _postalAddr = postalAddr;
            _suburb = suburb;
            _postCode = postCode;
            _state = state;
            _prefLang = prefLang;
            Initialize();
        }

        /// <summary>
        /// InitializeComponent creates the named controls used throughout the page, so no control
        /// may be touched before this runs.
        /// </summary>
        protected override void Initialize()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // For right-to-left layout, each message/value pair in a grid swaps columns. For
            // example, lblEmailMsg moves to column 0 aligned to the start and lblEmail moves to
            // column 1 aligned to the end. Nothing here restores left-to-right values.
            if (ViewModel.LayoutDirection == "RTL")
            {
                stackFormHeading.HorizontalOptions = LayoutOptions.EndAndExpand;
                Grid.SetColumn(lblEmailMsg, 0);
                lblEmailMsg.HorizontalOptions = LayoutOptions.StartAndExpand;
                Grid.SetColumn(lblEmail, 1);
                lblEmail.HorizontalOptions = LayoutOptions.EndAndExpand;

                lblPhone.HorizontalOptions = LayoutOptions.EndAndExpand;

                frameMobile.HorizontalOptions = LayoutOptions.EndAndExpand;

                Grid.SetColumn(lblAddressMsg, 0);
                lblAddressMsg.HorizontalOptions = LayoutOptions.StartAndExpand;
                Grid.SetColumn(frameAddress, 1);
                frameAddress.HorizontalOptions = LayoutOptions.EndAndExpand;

                Grid.SetColumn(lblSuburbMsg, 0);
                lblSuburbMsg.HorizontalOptions = LayoutOptions.StartAndExpand;
                Grid.SetColumn(lblSuburb, 1);
                lblSuburb.HorizontalOptions = LayoutOptions.EndAndExpand;

                Grid.SetColumn(lblPostCodeMsg, 0);
                lblPostCodeMsg.HorizontalOptions = LayoutOptions.StartAndExpand;
                Grid.SetColumn(lblPostCode, 1);
                lblPostCode.HorizontalOptions = LayoutOptions.EndAndExpand;

                Grid.SetColumn(lblStateMsg, 0);
                lblStateMsg.HorizontalOptions = LayoutOptions.StartAndExpand;
                Grid.SetColumn(lblState, 1);
                lblState.HorizontalOptions = LayoutOptions.EndAndExpand;

                lblPrefLang.HorizontalOptions = LayoutOptions.EndAndExpand;
            }
        }

        protected async override void OnLoaded()
        {
            base.OnLoaded();
            await App.ExecuteIfConnected(async () => {
                bool showAlert = false;
                try
                {
                    // Leaves at once if another operation holds the busy flag; the finally block
                    // below still runs on this return, hiding the indicator and clearing IsBusy.
                    if (ViewModel.IsBusy)
                        return;
                    ViewModel.IsBusy = true;
                    ViewModel.IndicatorMsg = Resx.AppResources.LoadingIndicator;
                    layoutActivityIndicator.IsVisible = true;
                    // The indicator is shown and scaled up before the slow lookup calls, so the
                    // user sees progress while they run.
                    await layoutActivityIndicator.ScaleTo(1, Constants.AnimationSpeed, Easing.CubicIn);
                    entryEmail.Text = _email;
                    entryPhone.Text = _phone;
                    entryMobile.Text = _mobile;
                    entryPostalAddress.Text = _postalAddr;
                    entrySuburb.Text = _suburb;
                    entryPostCode.Text = _postCode;
                    // Each call passes a lookup code, a default-item kind (Required for state,
                    // Optional for language), the current selection and the stored code. It
                    // returns the item list in Item1 and the item to select in Item2.
                    Tuple<List<LookupListItem>, LookupListItem> stateData = await ViewModel.GetLookupValues(
                               Constants.LookupCodes.State, Constants.PickerDefaultItem.Required,
                                SelectedState, _state);
                    Tuple<List<LookupListItem>,LookupListItem> prefLangData = await ViewModel.GetLookupValues(
                                Constants.LookupCodes.PrefLanguage, Constants.PickerDefaultItem.Optional,
                                 SelectedLang, _prefLang);
                    // Each list is assigned before its selection, so the selected item is set only
                    // after its list is in place.
                    StateValues = new ObservableCollection<LookupListItem>(stateData.Item1);
                    SelectedState = stateData.Item2;
                    PrefLangValues = new ObservableCollection<LookupListItem>(prefLangData.Item1);
                    SelectedLang = prefLangData.Item2;

                    // Submit is wired only after every step above succeeds; if loading throws, the
                    // button stays without a handler.
                    btnSubmit.Clicked += OnSubmitButtonClicked;

                }
                catch (Exception e)
                {
                    // The toast is deferred until after the finally block, so the error shows once
                    // the indicator has closed.
                    showAlert = true;
                    Utils.LogError(e, GetType().Name, "Error in UpdateAccountDetailsPage OnLoaded " + App.CurrentUser?.PartyCode);
                }
                finally
                {
                    // The indicator is hidden and the form scaled into view on success and on
                    // failure alike.
                    await layoutActivityIndicator.ScaleTo(0,
                                                            Constants.AnimationSpeed,
                                                            Easing.CubicOut);
                    layoutActivityIndicator.IsVisible = false;
                    ViewModel.IsBusy = false;
                    await accountFormStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn);
                }

                if (showAlert)
                {
                    Utils.ShowToast(ToastNotificationType.Error,Resx.AppResources.ExceptionDesc, Constants.ToastTimeSpan, Resx.AppResources.ErrorText);
                }

            });


        }


        /// <summary>
        /// Both tooltip handlers open a PopupMessagePage with a resource string through the popup
        /// plugin's PushPopupAsync.
        /// </summary>
        private async void OnAddressLabelTapped(object sender, EventArgs args)
        {
            var page = new PopupMessagePage(Resx.AppResources.PostalAddressTooltip);
            await Navigation.PushPopupAsync(page);
        }

        private async void OnMobileLabelTapped(object sender, EventArgs args)
        {
            var page = new PopupMessagePage(Resx.AppResources.MobileTooltip);
            await Navigation.PushPopupAsync(page);
        }

        private async void OnSubmitButtonClicked(object sender, EventArgs e)
        {

            await App.ExecuteIfConnected(async () =>
            {
                bool showAlert = false;
                // setBusy records whether this call took the busy flag, so the finally block
                // clears only a flag this call set. A validation failure or an early return leaves
                // another operation's flag alone.
                bool setBusy = false;
                try
                {
                    // Email, postal address, suburb, post code and state code are required, while
                    // phone, mobile and language are not checked. An empty suburb, for example,
                    // shows the RequiredFieldsDesc toast and makes no API call. The busy check
                    // comes after this validation.
                    if (!string.IsNullOrEmpty(entryEmail.Text)
                        && !string.IsNullOrEmpty(entryPostalAddress.Text)
                        && !string.IsNullOrEmpty(entrySuburb.Text)
                        && !string.IsNullOrEmpty(entryPostCode.Text)
                        && !string.IsNullOrEmpty(SelectedState.Code))
                    {
                        if (ViewModel.IsBusy)
                            return;
                        ViewModel.IsBusy = true;
                        setBusy = true;
                        // The dictionary keys are the field names passed with the update request.
                        // The Begin/End pair is run by CallMobileApiAuthenticatedAsync, and the
                        // result is cast to BaseModel.
                        var headerDict = new Dictionary<string, string>();
                        headerDict.Add("EmailAddr", entryEmail.Text);
                        headerDict.Add("PhoneNo", entryPhone.Text);
                        headerDict.Add("MobileNo", entryMobile.Text);
                        headerDict.Add("PostalAddr", entryPostalAddress.Text);
                        headerDict.Add("Suburb", entrySuburb.Text);
                        headerDict.Add("PostCode", entryPostCode.Text);
                        headerDict.Add("State", SelectedState.Code);
                        headerDict.Add("PreferredLang", SelectedLang.Code);
                        var response = await App.CallMobileApiAuthenticatedAsync(App.MobileApi.BeginUpdateCustomerDetails, App.MobileApi.EndUpdateCustomerDetails, headerDict) as BaseModel;
                        // ToUpper makes the comparison case-insensitive, so "error" and "Error"
                        // both count as failure. Any other code, such as "OK", is treated as
                        // success.
                        if (response.ResultCode.ToUpper() != "ERROR")
                        {
                            Utils.ShowToast(ToastNotificationType.Success, response.ResultMessage, Constants.ToastTimeSpan, Resx.AppResources.SuccessText);
                            // On success, the menu root opens modally at the MyAccount section
                            // after the success toast.
                            await Navigation.PushModalAsync(new RootPage(MenuType.MyAccount));
                        }
                        else
                        {
                            Utils.ShowToast(ToastNotificationType.Error, response.ResultMessage, Constants.ToastTimeSpan, Resx.AppResources.ErrorText);
                        }

                    }
                    else
                    {
                        Utils.ShowToast(ToastNotificationType.Error,Resx.AppResources.RequiredFieldsDesc, Constants.ToastTimeSpan, Resx.AppResources.ErrorText);
                    }

                }
                catch (Exception ex)
                {
                    showAlert = true;
                    Utils.LogError(ex, GetType().Name, "Error in UpdateAccountDetailsPage OnSubmitButtonClicked " + App.CurrentUser?.PartyCode);
                }
                finally
                {
                    if (setBusy)
                        ViewModel.IsBusy = false;
                }

                if (showAlert)
                {
                    // This generic error toast appears only when an exception was caught above,
                    // after the busy flag has been released.
                    Utils.ShowToast(ToastNotificationType.Error,Resx.AppResources.ExceptionDesc, Constants.ToastTimeSpan, Resx.AppResources.ErrorText);
                }
            });

        }

        /// <summary>
        /// Returning true consumes the hardware back press, and the page is popped on the main
        /// thread instead; PopAsync is started without being awaited.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                Navigation.PopAsync();
            });
            return true;
        }
    }
}
