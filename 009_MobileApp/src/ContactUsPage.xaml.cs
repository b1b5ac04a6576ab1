/*
 * A Xamarin.Forms contact page that, when connected, loads the company phone, email and website
 * and the enquiry request-type list behind an animated busy indicator. The user can tap those
 * details to dial, mail or browse, or submit an enquiry form. OnLoaded and OnSubmitClicked share
 * ViewModel.IsBusy as a guard, so one of them returns early while the other is running, and each
 * clears the flag in its finally block. OnAppearing mirrors the layout for RTL languages. Selected
 * and RequestTypeValues raise property-changed notifications, so bound controls refresh when the
 * load replaces them.
 */
using ValtaTra.Engage.Models;
using ValtaTra.Engage.Portable;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp
{
    [XamlFilePath("Pages\\ContactUs\\ContactUsPage.xaml")]
    public partial class ContactUsPage : ContactUsPageXaml
    {
        #region Private Fields

        /// <summary>
        /// Request type chosen in the form; its Code is sent as RequestType on submit, so a null
        /// value there throws inside the try and ends in the generic error toast.
        /// </summary>
        private LookupListItem _selected;
        ObservableCollection<LookupListItem> requestTypeValue;

        #endregion

        #region Constructors

        public ContactUsPage()
        {
            NavigationPage.SetHasNavigationBar(this, true);

            Initialize();
        }

        #endregion

        #region Public Properties

        public LookupListItem Selected
        {
            get => _selected;
            // The setter raises the notification on every assignment, even when the value is
            // unchanged.
            set
            {
                _selected = value;
                OnPropertyChanged(nameof(Selected));
            }
        }

        public ObservableCollection<LookupListItem> RequestTypeValues
        {
            get { return requestTypeValue; }
            set
            {
                requestTypeValue = value;
                OnPropertyChanged(nameof(RequestTypeValues));
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// InitializeComponent creates the named controls, so it has to run before AddToolbarItems
        /// and before any handler touches btnSubmit, the labels or the stacks.
        /// </summary>
        protected override void Initialize()
        {
            InitializeComponent();
            AddToolbarItems();
        }

        protected async override void OnLoaded()
        {
            base.OnLoaded();

            // Add event handlers for buttons
            btnSubmit.Clicked -= OnSubmitClicked;
            // Removing the handler before adding it keeps a single subscription if OnLoaded runs
            // more than once; removing a handler that was never attached does nothing.
            btnSubmit.Clicked += OnSubmitClicked;

            await App.ExecuteIfConnected(async () =>
            {
                bool showAlert = false;

                try
                {
                    // A return here still runs the finally block, which hides the indicator, sets
                    // IsBusy to false and scales both stacks in.
                    if (ViewModel.IsBusy) return;
                    ViewModel.IsBusy = true;

                    ViewModel.IndicatorMsg = Resx.AppResources.LoadingIndicator;
                    layoutActivityIndicator.IsVisible = true;
                    // The indicator is made visible first and then scaled up to full size, so it
                    // animates in rather than appearing at once.
                    await layoutActivityIndicator.ScaleTo(1u, Constants.AnimationSpeed, Easing.CubicIn);

                    // Set Contact Us Details
                    ContactUsDetails company = await App.CallMobileApiAuthenticatedAsync(App.MobileApi.BeginGetCompanyDetails, App.MobileApi.EndGetCompanyDetails) as ContactUsDetails;
                    // The API result is cast with as, so any other result type leaves company
                    // null; the property access then throws and is handled by the catch.
                    lblCallValue.Text = company.PhoneNumber;
                    lblEmailValue.Text = company.Email;
                    lblWebsiteValue.Text = company.Website;

                    // Set Request Type default value
                    var valuesTuple = await ViewModel.GetLookupValues(Constants.LookupCodes.Enquiry, selected: Selected, insertNone: true);
                    // Item2 is the item to preselect and Item1 is the list; the current Selected
                    // is passed in the call above.
                    Selected = valuesTuple.Item2;
                    RequestTypeValues = new ObservableCollection<LookupListItem>(valuesTuple.Item1);
                }
                catch (Exception ex)
                {
                    // Set the alert flag
                    showAlert = true;
                    Utils.LogError(ex, GetType().Name, "Error in ContactUsPage OnLoaded");
                }
                finally
                {
                    // Cleanup runs on success and on failure, so the contact details and form are
                    // always revealed even when loading failed.
                    await layoutActivityIndicator.ScaleTo(0u, Constants.AnimationSpeed, Easing.CubicOut);
                    layoutActivityIndicator.IsVisible = false;
                    ViewModel.IsBusy = false;
                    // Each ScaleTo is awaited, so the form stack only grows in after the details
                    // stack has finished.
                    await contactDetailsStack.ScaleTo(1u, Constants.AnimationSpeed, Easing.SinIn);
                    await contactFormStack.ScaleTo(1u, Constants.AnimationSpeed, Easing.SinIn);
                }

                // Show an alert if an exception had occurred
                if (showAlert)
                    Utils.ShowToast(Plugin.Toasts.ToastNotificationType.Error, Resx.AppResources.ExceptionDesc, Constants.ToastTimeSpan, Resx.AppResources.ErrorText);
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Set the layout for RTL languages
            if (ViewModel.LayoutDirection == "RTL")
            {
                // Set labels alignments
                this.getInTouchHeadingStack.HorizontalOptions = this.formHeadingStack.HorizontalOptions = LayoutOptions.EndAndExpand;
                this.lblEnquiryHeading.HorizontalOptions = this.frameDescription.HorizontalOptions = LayoutOptions.End;

                // For each contact row, the icon frame moves to column 0 and the heading to column
                // 1, and the alignments are flipped so the row reads right to left.
                Grid.SetColumn(frameCall, 0);
                frameCall.HorizontalOptions = LayoutOptions.StartAndExpand;
                Grid.SetColumn(lblCallHeading, 1);
                lblCallHeading.HorizontalOptions = LayoutOptions.EndAndExpand;
                lblCallHeading.HorizontalTextAlignment = TextAlignment.End;
                lblCallValue.HorizontalTextAlignment = TextAlignment.Start;

                Grid.SetColumn(frameEmail, 0);
                frameEmail.HorizontalOptions = LayoutOptions.StartAndExpand;
                Grid.SetColumn(lblEmailHeading, 1);
                lblEmailHeading.HorizontalOptions = LayoutOptions.EndAndExpand;
                lblEmailHeading.HorizontalTextAlignment = TextAlignment.End;
                lblEmailValue.HorizontalTextAlignment = TextAlignment.Start;

                Grid.SetColumn(frameWebsite, 0);
                frameWebsite.HorizontalOptions = LayoutOptions.StartAndExpand;
                Grid.SetColumn(lblWebsiteHeading, 1);
                lblWebsiteHeading.HorizontalOptions = LayoutOptions.EndAndExpand;
                lblWebsiteHeading.HorizontalTextAlignment = TextAlignment.End;
                lblWebsiteValue.HorizontalTextAlignment = TextAlignment.Start;

                switchStack.HorizontalOptions = LayoutOptions.End;

                Grid.SetColumn(lblEnquiryMsg, 0);
                lblEnquiryMsg.HorizontalOptions = LayoutOptions.StartAndExpand;
                Grid.SetColumn(lblEnquiryHeading, 1);
                lblEnquiryHeading.HorizontalOptions = LayoutOptions.EndAndExpand;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // A pushed page is popped. Otherwise the page is treated as a root detail, and its
            // grandparent, cast to RootPage, is asked to navigate to the dashboard.
            if (Navigation.NavigationStack.Count > 1)
                Navigation.PopAsync();
            else
                Device.BeginInvokeOnMainThread(() => ((RootPage)Parent.Parent).NavigateTo(MenuType.Dashboard, null));

            // Returning true marks the back press as handled, so the platform's default back
            // action does not run.
            return true;
        }

        #endregion

        #region Event Handlers

        private async void OnCallTapped(object sender, EventArgs args)
        {
            // A call needs three things: a loaded number, Phone permission granted, and a yes from
            // the user. DependencyService can return null when a platform registers no IDialer,
            // and then nothing is dialled.
            if (!string.IsNullOrEmpty(lblCallValue.Text))
            {
                if (await Utils.CheckPermissions(Permission.Phone) == PermissionStatus.Granted)
                {
                    bool isCallable = await DisplayAlert(Resx.AppResources.DialNumberText, Resx.AppResources.CallText + " " + lblCallValue.Text + "?", Resx.AppResources.YesText, Resx.AppResources.NoText);
                    if (isCallable)
                    {
                        var dialer = DependencyService.Get<IDialer>();
                        if (dialer != null)
                            dialer.Dial(lblCallValue.Text);
                    }
                }
            }
        }

        private void OnEmailTapped(object sender, EventArgs args)
        {
            // The email address is opened through a mailto URI so the device's mail app handles
            // it.
            if (!string.IsNullOrEmpty(lblEmailValue.Text))
                Device.OpenUri(new Uri("mailto:" + lblEmailValue.Text));
        }

        private void OnWebsiteTapped(object sender, EventArgs args)
        {
            if (!string.IsNullOrEmpty(lblWebsiteValue.Text))
                Device.OpenUri(new Uri(lblWebsiteValue.Text.ToUpperInvariant().StartsWith("HTTP") ? lblWebsiteValue.Text : "http://" + lblWebsiteValue.Text));
        }

        private async void OnDescriptionTapped(object sender, EventArgs args)
        {
            PopupMessagePage popup = new PopupMessagePage(Resx.AppResources.DescriptionTooltip);
            await Navigation.PushPopupAsync(popup);
        }

        private async void OnSubmitClicked(object sender, EventArgs e)
        {
            // Two 50 ms scale steps give a short press effect before any work starts.
            await btnSubmit.ScaleTo(0.95, 50u, Easing.CubicOut);
            await btnSubmit.ScaleTo(1.0, 50u, Easing.CubicIn);

            await App.ExecuteIfConnected(async () =>
            {
                bool showAlert = false;

                // This busy check sits outside the try, so returning here leaves the other
                // operation's IsBusy flag alone.
                if (ViewModel.IsBusy) return;
                ViewModel.IsBusy = true;

                try
                {
                    // An empty description shows the required-fields toast and returns inside the
                    // try, and the finally block still clears IsBusy.
                    if (!string.IsNullOrEmpty(editorDescription.Text))
                    {

                        // The payload keys are RequestType, RequestBody and EmailCustCopy, and the
                        // switch state is sent as "Y" or "N".
                        BaseModel log = await App.CallMobileApiAuthenticatedAsync(App.MobileApi.BeginAddServiceReq, App.MobileApi.EndAddServiceReq, new Dictionary<string, string>
                            {
                                { "RequestType", Selected.Code },
                                { "RequestBody", editorDescription.Text },
                                { "EmailCustCopy", switchValue.IsToggled ? "Y" : "N" },
                            }) as BaseModel;
                        // Any ResultCode other than "ERROR", compared without regard to case,
                        // counts as success. On success the editor is cleared, and either way the
                        // server's ResultMessage is shown.
                        if (log.ResultCode.ToUpper() != "ERROR")
                        {
                            editorDescription.Text = string.Empty;
                            Utils.ShowToast(Plugin.Toasts.ToastNotificationType.Success, log.ResultMessage, Constants.ToastTimeSpan, Resx.AppResources.SuccessText);
                        }
                        else
                        {
                            Utils.ShowToast(Plugin.Toasts.ToastNotificationType.Error, log.ResultMessage, Constants.ToastTimeSpan, Resx.AppResources.ErrorText);
                        }
                    }
                    else
                    {
                        Utils.ShowToast(Plugin.Toasts.ToastNotificationType.Error, Resx.AppResources.RequiredFieldsDesc, Constants.ToastTimeSpan, Resx.AppResources.ErrorText);
                        return;
                    }
                }
                catch (Exception ex)
                {
                    showAlert = true;

                    // Log the error
                    Utils.LogError(ex, GetType().Name, "Error in ContactUsPage OnSubmitClicked");
                }
                finally
                {
                    // Resetting IsBusy here lets later submits run after a success, a failure or a
                    // validation return.
                    ViewModel.IsBusy = false;
                }

                // Show an alert if an exception had occurred
                if (showAlert)
                    Utils.ShowToast(Plugin.Toasts.ToastNotificationType.Error, Resx.AppResources.ExceptionDesc, Constants.ToastTimeSpan, Resx.AppResources.ErrorText);
            });
        }

        #endregion
    }
}
