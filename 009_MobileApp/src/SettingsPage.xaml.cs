/*
 * Settings screen that loads configuration and the language list when loaded, then turns taps and
 * switch changes into navigation, saved preferences, a device deregistration call or a language
 * change. Each network action runs through App.ExecuteIfConnected and is guarded by
 * ViewModel.IsBusy, with the activity indicator scaled in before the work and out in a finally
 * block. The language list fetched in OnLoaded is the data OnLanguageTapped later builds its
 * choices from. The PIN switches start from Settings, and OnAppearing and OnUsePINToggled keep the
 * PIN and password panels in step with the switch.
 */
using Rg.Plugins.Popup.Extensions;
using Plugin.Settings;
using Plugin.Toasts;
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ValtaTra.Engage.Models;
using ValtaTra.Engage.Models.Mobile;
using MobileApp.Resx;

namespace MobileApp
{
    public partial class SettingsPage : SettingsPageXaml
    { 
        /// <summary>
        /// Filled from the lookup result in OnLoaded and read by OnLanguageTapped; until loading
        /// finishes it stays empty, so the language sheet then offers only Cancel.
        /// </summary>
        private List<LookupListItem> languageList = new List<LookupListItem>();

        public SettingsPage()
        {
            // Set before Initialize so the page already has its navigation bar when the controls
            // are built.
            NavigationPage.SetHasNavigationBar(this, true);
            Initialize();
        }

        /// <summary>
        /// Builds the XAML controls and loads the two PIN switches from saved Settings values.
        /// </summary>
        protected override void Initialize()
        {
            InitializeComponent();
            usePINStack.IsVisible = true;
            // The switch is given its saved value before the Toggled handler is attached, so this
            // assignment does not run OnUsePINToggled and push a PIN page.
            switchUsePIN.IsToggled = Settings.UsePIN;
            switchUsePIN.Toggled += OnUsePINToggled;
            // Same order as above: the saved value is set first, and the handler that writes
            // Settings.PINMultitask is attached afterwards.
            switchPINMultitask.IsToggled = Settings.PINMultitask;
            switchPINMultitask.Toggled += OnPINMultitaskToggled;
        }

        /// <summary>
        /// Runs on every appearance and only ever shows panels, so anything left visible from an
        /// earlier appearance stays visible.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // With a null account container or list the null-conditional gives null, and null > 1
            // is false, so the account row stays at its XAML default unless there are at least two
            // accounts.
            if(App.CustomerAccounts?.AccountsList?.Count > 1)
            {
                accountStack.IsVisible = true;
            }
            // When PIN is on, the change-PIN and multitask rows replace the change-password row;
            // when it is off nothing is changed here.
            if(switchUsePIN.IsToggled)
            {
                changePINFrame.IsVisible = true;
                changePasswordStack.IsVisible = false;
                PINMultitaskStack.IsVisible = true;
            }

            // For right-to-left layouts each row swaps columns, so the heading goes to column 1
            // aligned to the end and its icon or switch goes to column 0 aligned to the start.
            // Arrow icons are switched to a left-pointing glyph. The values assigned are fixed, so
            // repeated appearances leave the same result.
            if(ViewModel.LayoutDirection == "RTL")
            {
                //General
                lblGeneralHeading.HorizontalOptions = LayoutOptions.EndAndExpand;
                lblIntroIcon.SetValue(Grid.ColumnProperty, 0);
                lblIntroIcon.HorizontalOptions = LayoutOptions.StartAndExpand;
                lblIntroIcon.Text = FontAwesome.FAArrowLeft;
                lblIntroHeading.SetValue(Grid.ColumnProperty, 1);
                lblIntroHeading.HorizontalOptions = LayoutOptions.EndAndExpand;
                lblDeregisterDeviceIcon.SetValue(Grid.ColumnProperty, 0);
                lblDeregisterDeviceIcon.HorizontalOptions = LayoutOptions.StartAndExpand;
                lblDeregisterDeviceIcon.Text = FontAwesome.FAArrowLeft;
                lblDeregisterDeviceHeading.SetValue(Grid.ColumnProperty, 1);
                lblDeregisterDeviceHeading.HorizontalOptions = LayoutOptions.EndAndExpand;
                lblSecurityHeading.HorizontalOptions = LayoutOptions.EndAndExpand;
                // In the language row the value stack itself moves to column 0, and inside it the
                // arrow comes before the value text.
                languageValueStack.SetValue(Grid.ColumnProperty, 0);
                languageValueStack.HorizontalOptions = LayoutOptions.StartAndExpand;
                lblLanguageValueIcon.Text = FontAwesome.FAArrowLeft;
                lblLanguageValueIcon.SetValue(Grid.ColumnProperty, 0);
                lblLanguageValue.SetValue(Grid.ColumnProperty, 1);
                lblLanguageHeading.SetValue(Grid.ColumnProperty, 1);
                lblLanguageHeading.HorizontalOptions = LayoutOptions.EndAndExpand;
                switchNotification.SetValue(Grid.ColumnProperty, 0);
                switchNotification.HorizontalOptions = LayoutOptions.StartAndExpand;
                lblNotificationHeading.SetValue(Grid.ColumnProperty, 1);
                lblNotificationHeading.HorizontalOptions = LayoutOptions.EndAndExpand;     
                lblPreferencesHeading.HorizontalOptions = LayoutOptions.EndAndExpand;
                lblLegalHeading.HorizontalOptions = LayoutOptions.EndAndExpand;
                lblTermsIcon.SetValue(Grid.ColumnProperty, 0);
                lblTermsIcon.HorizontalOptions = LayoutOptions.StartAndExpand;
                lblTermsIcon.Text = FontAwesome.FAArrowLeft;
                lblTermsHeading.SetValue(Grid.ColumnProperty, 1);
                lblTermsHeading.HorizontalOptions = LayoutOptions.EndAndExpand;
                lblPrivacyIcon.SetValue(Grid.ColumnProperty, 0);
                lblPrivacyIcon.HorizontalOptions = LayoutOptions.StartAndExpand;
                lblPrivacyIcon.Text = FontAwesome.FAArrowLeft;
                lblPrivacyHeading.SetValue(Grid.ColumnProperty, 1);
                lblPrivacyHeading.HorizontalOptions = LayoutOptions.EndAndExpand;
                //Pin / Password
                lblChangePasswordIcon.SetValue(Grid.ColumnProperty, 0);
                lblChangePasswordIcon.HorizontalOptions = LayoutOptions.StartAndExpand;
                lblChangePasswordIcon.Text = FontAwesome.FAArrowLeft;
                lblChangePasswordHeading.SetValue(Grid.ColumnProperty, 1);
                lblChangePasswordHeading.HorizontalOptions = LayoutOptions.EndAndExpand;
                switchUsePIN.SetValue(Grid.ColumnProperty, 0);
                switchUsePIN.HorizontalOptions = LayoutOptions.StartAndExpand;
                lblUsePINHeading.SetValue(Grid.ColumnProperty, 1);
                lblUsePINHeading.HorizontalOptions = LayoutOptions.EndAndExpand;
                switchPINMultitask.SetValue(Grid.ColumnProperty, 0);
                switchPINMultitask.HorizontalOptions = LayoutOptions.StartAndExpand;
                lblPINMultitaskHeading.SetValue(Grid.ColumnProperty, 1);
                lblPINMultitaskHeading.HorizontalOptions = LayoutOptions.EndAndExpand;
                lblChangePINIcon.SetValue(Grid.ColumnProperty, 0);
                lblChangePINIcon.HorizontalOptions = LayoutOptions.StartAndExpand;
                lblChangePINIcon.Text = FontAwesome.FAArrowLeft;
                lblChangePINHeading.SetValue(Grid.ColumnProperty, 1);
                lblChangePINHeading.HorizontalOptions = LayoutOptions.EndAndExpand;
                //Account
                lblAccountIcon.SetValue(Grid.ColumnProperty, 0);
                lblAccountIcon.HorizontalOptions = LayoutOptions.StartAndExpand;                
                lblAccountIcon.Text = FontAwesome.FAArrowLeft;
                lblAccountHeading.SetValue(Grid.ColumnProperty, 1);
                lblAccountHeading.HorizontalOptions = LayoutOptions.EndAndExpand;
            }
        }

        /// <summary>
        /// Loads what the page needs from the server, but only when no other busy operation is
        /// running. The finally block always animates the indicator out and clears IsBusy.
        /// </summary>
        protected async override void OnLoaded()
        {
            base.OnLoaded();

            await App.ExecuteIfConnected(async () =>
            {
                var showAlert = false;

                try
                {
                    if (!ViewModel.IsBusy)
                    {
                        ViewModel.IsBusy = true;
                        ViewModel.IndicatorMsg = AppResources.LoadingIndicator;
                        layoutActivityIndicator.IsVisible = true;
                        // Awaiting the animation makes the indicator fully visible before the
                        // network calls start.
                        await layoutActivityIndicator.ScaleTo(1, Constants.AnimationSpeed, Easing.CubicIn);                       

                        // The unauthenticated configuration is fetched only if it is not already
                        // held by App. OnTermsTapped and OnPrivacyTapped read their URLs from it.
                        if(App.MobileConfiguration.Unauthenticated == null)
                        {
                            App.MobileConfiguration.Unauthenticated = (await App.CallMobileApiUnauthenticatedAsync<ValtaTra.Engage.Models.Mobile.Message>(
                                    App.MobileApi.BeginGetUnauthenticatedConfiguration, App.MobileApi.EndGetUnauthenticatedConfiguration)) as UnauthenticatedConfiguration;
                        }

                        // Only Item1, the list of items, is kept. The second item of the tuple is
                        // not used on this page.
                        Tuple<List<LookupListItem>, LookupListItem> language = await ViewModel.GetLookupValues(Constants.LookupCodes.MobileLanguage);
                        languageList = language.Item1;
                        lblCopyright.Text = Constants.CopyRightText;

                        // The two stacks are animated to full scale one after the other, and only
                        // after the data has loaded.
                        await settingsStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn);
                        await copyrightStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn);
                    }
                }
                catch (Exception ex)
                {
                    // The failure is only recorded here. The error toast is shown after the
                    // finally block, so the indicator has already been hidden by then.
                    showAlert = true;
                    Utils.LogError(ex, GetType().Name, "Error in SettingsPage OnLoaded ");
                }
                finally
                {
                    await layoutActivityIndicator.ScaleTo(0, Constants.AnimationSpeed, Easing.CubicOut);
                    layoutActivityIndicator.IsVisible = false;
                    ViewModel.IsBusy = false;
                }

                if (showAlert)
                {
                    Utils.ShowToast(ToastNotificationType.Error, AppResources.ExceptionDesc, Constants.ToastTimeSpan, AppResources.ErrorText);
                }
            });
        }

        /// <summary>
        /// Replacing MainPage instead of pushing a page leaves no back navigation to this settings
        /// page.
        /// </summary>
        private async void OnIntroTapped(object sender, EventArgs args)
        {
            App.Current.MainPage = new WalkThroughPage();
        }

        private async void OnChangePassTapped(object sender, EventArgs args)
        {
            // Pushed onto the navigation stack, so the user can go back to settings.
            await Navigation.PushAsync(new ChangePasswordPage(null, false));
        }

        private async void OnAccountTapped(object sender, EventArgs args)
        {
            // Like the intro tap, this swaps the whole MainPage instead of pushing a page.
            App.Current.MainPage = new CustomerAccountListPage();
        }

        /// <summary>
        /// Asks for confirmation, then sends DeviceRef with Active set to "N" to the deregistration
        /// API. Unless the result code is an error, it logs the user out and shows the server's
        /// message.
        /// </summary>
        private async void OnDeregisterDeviceTapped(object sender, EventArgs args)
        {
            var confirmation = await DisplayAlert(AppResources.DeregisterDeviceHeading, AppResources.DeregisterDeviceDescription, AppResources.YesText, AppResources.NoText);
            if (confirmation)
            {
                //deregister the device - this will sent to api to update datbase that device is deregistered

                await App.ExecuteIfConnected(async () =>
                {
                    var showAlert = false;

                    // Returning here, before the try block, means the finally block does not run,
                    // so the indicator and IsBusy flag of the operation already in progress are
                    // left alone.
                    if (ViewModel.IsBusy) return;
                    try
                    {
                        if (!ViewModel.IsBusy)
                        {
                            ViewModel.IsBusy = true;
                            ViewModel.IndicatorMsg = AppResources.LoadingIndicator;
                            layoutActivityIndicator.IsVisible = true;
                            await layoutActivityIndicator.ScaleTo(1, Constants.AnimationSpeed, Easing.CubicIn);

                            //disable the device
                            var deviceItems = (await App.CallMobileApiAuthenticatedAsync<ValtaTra.Engage.Models.Mobile.Message>
                                (App.MobileApi.BeginDeregisterDevice, App.MobileApi.EndDeregisterDevice, new Dictionary<string, string>()
                                {
                                     { "DeviceRef", Settings.DeviceReference },
                                     { "Active", "N"}
                                }))
                                        as BaseModel;

                            //if no error is returned then sign out of the app
                            if (deviceItems.ResultCode.ToUpper() != "ERROR")
                            {
                                // Logout is awaited before the success toast, so the toast appears
                                // after the sign-out has finished.
                                await App.Current.Logout();

                                Utils.ShowToast(ToastNotificationType.Success, deviceItems.ResultMessage, Constants.ToastTimeSpan, AppResources.SuccessText);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        showAlert = true;
                        Utils.LogError(ex, GetType().Name, "Error in SettingsPage OnDeregisterDeviceTapped ");
                    }
                    finally
                    {
                        await layoutActivityIndicator.ScaleTo(0, Constants.AnimationSpeed, Easing.CubicOut);
                        layoutActivityIndicator.IsVisible = false;
                        ViewModel.IsBusy = false;
                    }

                    if (showAlert)
                    {
                        Utils.ShowToast(ToastNotificationType.Error, AppResources.ExceptionDesc, Constants.ToastTimeSpan, AppResources.ErrorText);
                    }
                });
            }
        }

        /// <summary>
        /// Builds one label per loaded language, shows them in an action sheet, and maps the chosen
        /// label back to a culture code by checking which code (or substitute text) the label
        /// contains.
        /// </summary>
        private async void OnLanguageTapped(object sender, EventArgs args)
        {
            var showAlert = false;
            List<string> languageSelection = new List<string>();
            List<string> languageCode = new List<string>();

            foreach (var language in languageList)
            {
                LocaleItemWithCultureCode clsLCI = new LocaleItemWithCultureCode();

                string twoLetterCultureName = language.Code;

                // Items with no Display fall back to Value. Because this changes the shared list
                // item, later taps see the filled-in Display.
                if (string.IsNullOrEmpty(language.Display))
                {
                    language.Display = language.Value;
                }
                // The text in brackets normally comes from the item's Code. For entries displayed
                // as Maori or Samoan (in any letter case) it is replaced by fixed text, for
                // example "Maori (mi-NZ)".
                if (language.Display.ToLower() == "maori")
                {
                    twoLetterCultureName = "mi-NZ";
                }
                else if (language.Display.ToLower() == "samoan")
                {
                    twoLetterCultureName = "en-WS";
                }

                // The Code must be a culture name that CultureInfo recognises, and RegionInfo
                // below needs one with a region such as "en-NZ"; a neutral name like "en" throws.
                CultureInfo CI = new CultureInfo(language.Code);

                clsLCI.CultureCode = language.Code;
                clsLCI.LanguageCode = CI.TwoLetterISOLanguageName;

                RegionInfo RI = new RegionInfo(CI.Name);
                clsLCI.CountryCode = RI.TwoLetterISORegionName;

                // languageCode and languageSelection are filled in the same order, one entry per
                // list item.
                languageCode.Add(clsLCI.CultureCode);
                languageSelection.Add(language.Display + " (" + twoLetterCultureName + ")");
            }

            // DisplayActionSheet returns null when the user cancels, which skips the whole
            // selection step.
            var action = await DisplayActionSheet(AppResources.ChooseLanguageText, AppResources.CancelText, null, languageSelection?.ToArray());

            if (action != null)
            {
                foreach (var code in languageCode)
                {
                    // The test text is the code, except that it-IT is matched against "mi-NZ" and
                    // nl-NL against "en-WS". These are the bracketed texts the first loop writes
                    // for Maori and Samoan entries, so if those entries carry these codes the
                    // chosen label still matches. Example: "English (en-NZ)" contains "en-NZ".
                    var testCode = code;
                    if (code == "it-IT")
                    {
                        testCode = "mi-NZ";
                    }
                    else if (code == "nl-NL")
                    {
                        testCode = "en-WS";
                    }
                    if (action.ToString().Contains(testCode))
                    {
                        // Picking the language already in use does nothing.
                        if (code != AppResources.Culture.Name)
                        {
                            if (ViewModel.IsBusy) return;
                            try
                            {
                                if (!ViewModel.IsBusy)
                                {
                                    ViewModel.IsBusy = true;
                                    ViewModel.IndicatorMsg = AppResources.LoadingIndicator;
                                    layoutActivityIndicator.IsVisible = true;
                                    await layoutActivityIndicator.ScaleTo(1, Constants.AnimationSpeed, Easing.CubicIn);

                                    // The display language is set first. Then the unauthenticated
                                    // configuration is fetched again and MainPage is replaced with
                                    // a new RootPage, which drops the current page tree.
                                    Localize.SetDisplayLanguage(code);

                                    App.MobileConfiguration.Unauthenticated = (await App.CallMobileApiUnauthenticatedAsync<ValtaTra.Engage.Models.Mobile.Message>(
                                            App.MobileApi.BeginGetUnauthenticatedConfiguration, App.MobileApi.EndGetUnauthenticatedConfiguration)) as UnauthenticatedConfiguration;

                                    App.Current.MainPage = new RootPage();
                                }
                            }
                            catch (Exception ex)
                            {
                                showAlert = true;
                                Utils.LogError(ex, GetType().Name, "Error in SettingsPage OnLanguageTapped ");
                            }
                            finally
                            {
                                await layoutActivityIndicator.ScaleTo(0, Constants.AnimationSpeed, Easing.CubicOut);
                                layoutActivityIndicator.IsVisible = false;
                                ViewModel.IsBusy = false;
                            }

                            if (showAlert)
                            {
                                Utils.ShowToast(ToastNotificationType.Error, AppResources.ExceptionDesc, Constants.ToastTimeSpan, AppResources.ErrorText);
                            }
                        }
                    }
                }
            }
        }


        private void OnNotificationToggled(object sender, ToggledEventArgs args)
        {
        }

        /// <summary>
        /// Saves the multitask choice as soon as the switch changes.
        /// </summary>
        private void OnPINMultitaskToggled(object sender, ToggledEventArgs args)
        {
            Settings.PINMultitask = switchPINMultitask.IsToggled;
        }
        /// <summary>
        /// Turning the switch on opens PIN creation. Turning it off asks for confirmation: Yes
        /// turns PIN back on and restores the PIN panels, while No shows the password row and, if a
        /// PIN is stored, opens the page that clears it.
        /// </summary>
        private async void OnUsePINToggled(object sender, ToggledEventArgs args)
        {
            if(switchUsePIN.IsToggled)
            {
                await Navigation.PushAsync(new PINNumberPage(PinViewType.CREATE, false));
            }
            else
            {                                          
                var confirmation = await DisplayAlert(AppResources.UsePINText, AppResources.UsePINDesc, AppResources.YesText, AppResources.NoText);
                if (confirmation)
                {
                    // Setting IsToggled to true from code raises Toggled again, so this handler
                    // runs a second time on its true branch.
                    switchUsePIN.IsToggled = true;
                    changePINFrame.IsVisible = true;
                    changePasswordStack.IsVisible = false;
                    PINMultitaskStack.IsVisible = true;
                }
                else
                {
                    changePINFrame.IsVisible = false;
                    changePasswordStack.IsVisible = true;
                    PINMultitaskStack.IsVisible = false;
                    // The clear page is shown only when a PIN is actually stored; otherwise hiding
                    // the panels is all that happens.
                    if(!string.IsNullOrEmpty(Settings.CurrentPIN))
                    {
                        //Clear the PIN as the user has elected not to use it.
                        await Navigation.PushAsync(new PINNumberPage(PinViewType.CLEAR, false));
                    }
                }
            }
        }

        /// <summary>
        /// With no stored PIN the page opens in create mode; otherwise it opens in change mode.
        /// </summary>
        private async void OnChangePINTapped(object sender, EventArgs args)
        {
            if(string.IsNullOrEmpty(Settings.CurrentPIN))
            {
                await Navigation.PushAsync(new PINNumberPage(PinViewType.CREATE, false));
            }
            else
            {
                await Navigation.PushAsync(new PINNumberPage(PinViewType.CHANGE, true));
            }
        }

        private void OnTermsTapped(object sender, EventArgs args)
        {
            // Does nothing when the configuration or its URL is null or empty, for example before
            // OnLoaded has fetched the configuration.
            if(!string.IsNullOrEmpty(App.MobileConfiguration.Unauthenticated?.TermsUrl))
            {
                Device.OpenUri(new Uri(App.MobileConfiguration.Unauthenticated.TermsUrl));
            }
        }

        private void OnPrivacyTapped(object sender, EventArgs args)
        {
            // Same guard as for the terms link, using the privacy URL instead.
            if (!string.IsNullOrEmpty(App.MobileConfiguration.Unauthenticated?.PrivacyUrl))
            {
                Device.OpenUri(new Uri(App.MobileConfiguration.Unauthenticated.PrivacyUrl));
            }
        }
    }
}
