/*
 * Runs one of four PIN flows chosen by a PinViewType: log in with an existing PIN, create a PIN,
 * change it, or clear it. Three entry views (current, new, confirm) are shown or hidden in turn.
 * Each one's Validator stores the typed digits in a field, and its SuccessCommand reads that field
 * to move the flow on. Every server call goes through PerformPINActions, which sends a dictionary
 * of DeviceRef, Action (the view type's name) and PIN values. On success, Settings.CurrentPIN and
 * Settings.UsePIN are updated before the app swaps its main page or pops back.
 */
using ValtaTra.Engage.Models;
using ValtaTra.Engage.Models.Mobile;
using MobileApp.PinView;
using Plugin.Toasts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MobileApp
{
    public partial class PINNumberPage : PINNumberPageXaml
    {
        /// <summary>
        /// Fixed at construction; it picks the stacks OnAppearing shows and the branch
        /// ValidateCurrentPin takes, and its name is sent to the server as the Action value.
        /// </summary>
        PinViewType _pinView;
        /// <summary>
        /// Digits of the new PIN as stored by ValidatorNewPin; ValidatorConfirmPin compares against
        /// them and ValidateConfirmPin joins them into the NewPIN value.
        /// </summary>
        IList<char> _newPIN;
        /// <summary>
        /// Set by ValidatorCurrentPIN only when at least four digits were typed, so digits 1,2,3,4
        /// become "1234"; ValidateCurrentPin reads it.
        /// </summary>
        string _enteredPin;

        public PINNumberPage(PinViewType pinView, bool hasNavBar = false)
        {
            // Only the non-login flows get the gray bar color from the app resources; the cast
            // throws if that key is missing or not a Color.
            if (pinView != PinViewType.LOGIN)
            {
                BarBackgroundColor = (Color)App.Current.Resources["MediumGrayTwo"];
            }
            NavigationPage.SetHasNavigationBar(this, hasNavBar);
            // Initialize creates the XAML controls, so the entry views configured below exist only
            // after this call.
            Initialize();

            _pinView = pinView;



            // New PIN entry view
            entryNewPIN.Validator = ValidatorNewPin;
            // Once a new PIN is accepted, only the confirm stack stays visible so the user types
            // it a second time.
            entryNewPIN.SuccessCommand = new Command(() =>
            {
                HidePINStack(stackCurrentPIN);
                HidePINStack(stackNewPIN);
                ShowPINStack(stackConfirmPIN);
            });

            // Confirm PIN entry view
            entryConfirmPIN.Validator = ValidatorConfirmPin;
            // Confirming runs the server create or change call with the digits held in _newPIN.
            entryConfirmPIN.SuccessCommand = new Command(async () =>
            {
                await ValidateConfirmPin();
            });

            // Current PIN entry view
            entryCurrentPIN.Validator = ValidatorCurrentPIN;
            // A current PIN either logs in against the server or, in the CHANGE flow, is checked
            // against the stored PIN.
            entryCurrentPIN.SuccessCommand = new Command(async () =>
            {
                await ValidateCurrentPin();
            });
        }


        // Validation of each entry view
        bool ValidatorNewPin(IList<char> arg)
        {
            // Keeps a copy of the digits and accepts any length, leaving the comparison to the
            // confirm step.
            _newPIN = new List<char>(arg);
            return true;
        }
        /// <summary>
        /// Accepts the confirmation only when every entered digit equals the digit at the same
        /// position of _newPIN; new 1,2,3,4 against confirm 1,2,3,5 fails at the last position.
        /// </summary>
        bool ValidatorConfirmPin(IList<char> arg)
        {
            // Is New PIN and Confirm PIN same or not
            if (_newPIN.Count < 4 && arg.Count < 4)
            {
                return false;
            }

            for (int i = 0; i < arg.Count; i++)
            {
                if (_newPIN[i] != arg[i])
                {
                    return false;
                }
            }
            return true;
        }
        bool ValidatorCurrentPIN(IList<char> arg)
        {
            // Fewer than four digits is rejected and leaves any earlier _enteredPin untouched.
            if (arg.Count < 4)
            {
                return false;
            }
            _enteredPin = string.Concat(arg);
            return true;
        }

        /// <summary>
        /// Called when the page appears, shows the PIN stack for the current view type.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Which stackPIN should show
            switch (_pinView)
            {
                // Login offers the forgot button and starts on the current-PIN entry.
                case PinViewType.LOGIN:
                    btnForgotPIN.IsVisible = true;
                    HidePINStack(stackNewPIN);
                    HidePINStack(stackConfirmPIN);
                    ShowPINStack(stackCurrentPIN);
                    break;
                // Create offers the cancel button and starts directly on the new-PIN entry.
                case PinViewType.CREATE:
                    btnCancelPIN.IsVisible = true;
                    HidePINStack(stackCurrentPIN);
                    HidePINStack(stackConfirmPIN);
                    ShowPINStack(stackNewPIN);
                    break;
                // Change starts on the current-PIN entry; ValidateCurrentPin moves to the new-PIN
                // stack on a match.
                case PinViewType.CHANGE:
                    HidePINStack(stackNewPIN);
                    HidePINStack(stackConfirmPIN);
                    ShowPINStack(stackCurrentPIN);
                    break;
                // Clear needs no typing: the pad is hidden, the server clear runs, and the page
                // pops whether or not it succeeded, since ClearCurrentPIN reports failures by
                // toast instead of throwing.
                case PinViewType.CLEAR:
                    gridPINPad.IsVisible = false;
                    await ClearCurrentPIN();
                    await Navigation.PopAsync();
                    break;
            }
        }

        /// <summary>
        /// Initliazes this instance.
        /// </summary>
        protected override void Initialize()
        {
            // Must run before the handlers below are attached, because it creates the buttons.
            InitializeComponent();
            btnForgotPIN.Clicked += ForgotPinClicked;
            btnCancelPIN.Clicked += CancelPinClicked;
        }

        /// <summary>
        /// Leaves PIN setup without a PIN; the account list is shown when no SelectedId is stored,
        /// otherwise the root page. The back button reuses this in the CREATE flow.
        /// </summary>
        private async void CancelPinClicked(object sender, EventArgs e)
        {
            await btnForgotPIN.ScaleTo(0.95, 50, easing: Easing.CubicOut);
            await btnForgotPIN.ScaleTo(1, 50, easing: Easing.CubicIn);
            if (string.IsNullOrEmpty(Settings.SelectedId))
            {
                App.Current.MainPage = new CustomerAccountListPage();
            }
            else
            {
                App.Current.MainPage = new RootPage();
            }
        }

        /// <summary>
        /// After a yes, the PIN is cleared on the server and in settings, then the app logs out; a
        /// no leaves the page as it is. The back button reuses this in the LOGIN flow.
        /// </summary>
        private async void ForgotPinClicked(object sender, EventArgs e)
        {
            await btnForgotPIN.ScaleTo(0.95, 50, easing: Easing.CubicOut);
            await btnForgotPIN.ScaleTo(1, 50, easing: Easing.CubicIn);
            var respond = await DisplayAlert(
            Resx.AppResources.ForgotPINText, Resx.AppResources.ForgotPINDesc, Resx.AppResources.YesText, Resx.AppResources.NoText);
            if (respond)
            {
                await ClearCurrentPIN();
                await App.Current.Logout();
            }
        }

        /// <summary>
        /// Shows the pin stack.
        /// </summary>
        /// <param name="stackPIN">Stack pin.</param>
        void ShowPINStack(StackLayout stackPIN)
        {
            stackPIN.IsVisible = true;
        }

        /// <summary>
        /// Hides the pin stack.
        /// </summary>
        /// <param name="stackPIN">Stack pin.</param>
        void HidePINStack(StackLayout stackPIN)
        {
            stackPIN.IsVisible = false;
        }

        private async Task ValidateCurrentPin()
        {
            try
            {
                switch (_pinView)
                {
                    case PinViewType.LOGIN:
                        // An empty value means no entry has been accepted yet, so no call is made.
                        if (string.IsNullOrEmpty(_enteredPin) == false)
                        {
                            var pinParams = new Dictionary<string, string>
                            {
                            { "DeviceRef", Settings.DeviceReference },
                            { "Action", _pinView.ToString() },
                             { "CurrentPIN", _enteredPin }
                            };
                            var response = await PerformPINActions(pinParams);
                            // The result code is compared in upper case, so "success" also passes;
                            // a null response or code counts as failure.
                            if (response?.ResultCode?.ToUpper() == "SUCCESS")
                            {
                                // The PIN is saved and the page switched only when ValidAppVersion
                                // returns true; otherwise nothing further happens here.
                                if (App.Current.ValidAppVersion())
                                {
                                    Settings.CurrentPIN = _enteredPin;
                                    if (string.IsNullOrEmpty(Settings.SelectedId))
                                    {
                                        App.Current.MainPage = new CustomerAccountListPage();
                                    }
                                    else
                                    {
                                        App.Current.MainPage = new RootPage();
                                    }
                                }
                            }
                            else
                            {
                                await DisplayAlert(Resx.AppResources.ErrorText, response.ResultMessage, Resx.AppResources.OkText);
                            }
                        }
                        break;
                    case PinViewType.CHANGE:
                        // The CHANGE check is local against the stored PIN, with no server call.
                        if (_enteredPin == Settings.CurrentPIN)
                        {
                            HidePINStack(stackCurrentPIN);
                            HidePINStack(stackConfirmPIN);
                            ShowPINStack(stackNewPIN);
                        }
                        else
                        {
                            await DisplayAlert(Resx.AppResources.IncorrectPINText, Resx.AppResources.IncorrectPINDesc, Resx.AppResources.OkText);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the awaiting command never sees an
                // exception.
                Utils.LogError(ex, GetType().Name, $"Error in PINNumberPage ValidateCurrentPin");
                return;
            }
        }

        private async Task ValidateConfirmPin()
        {
            try
            {
                // Joins the stored digits, so ['5','6','7','8'] becomes "5678".
                var newPin = string.Join("", _newPIN);
                // Sends the PIN held in Settings as CurrentPIN alongside the new one, in both the
                // CREATE and CHANGE flows.
                var pinParams = new Dictionary<string, string>
                {
                    { "DeviceRef", Settings.DeviceReference },
                    { "Action", _pinView.ToString() },
                    { "CurrentPIN", Settings.CurrentPIN },
                    { "NewPIN", newPin }
                };
                var response = await PerformPINActions(pinParams);
                var code = response?.ResultCode?.ToUpper();
                if (code == "SUCCESS")
                {
                    // PIN use is switched on and the new PIN stored locally before any navigation.
                    Settings.UsePIN = true;
                    Settings.CurrentPIN = newPin;
                    // CREATE replaces the main page the same way login does; CHANGE pops back to
                    // the page beneath.
                    if (_pinView == PinViewType.CREATE)
                    {
                        if (string.IsNullOrEmpty(Settings.SelectedId))
                        {
                            App.Current.MainPage = new CustomerAccountListPage();
                        }
                        else
                        {
                            App.Current.MainPage = new RootPage();
                        }
                    }
                    else
                    {
                        await Navigation.PopAsync();
                    }
                }
                else
                {
                    // Prefers the server's message and falls back to the resource text when it is
                    // null.
                    if (response?.ResultMessage != null)
                    {
                        Utils.ShowToast(ToastNotificationType.Error, response.ResultMessage, Constants.ToastTimeSpan, Resx.AppResources.ErrorText);
                    }
                    else
                    {
                        Utils.ShowToast(ToastNotificationType.Error, Resx.AppResources.UnableSetNewPinText, Constants.ToastTimeSpan, Resx.AppResources.ErrorText);
                    }
                    // Returns to the new-PIN stack so the user can start the new PIN again.
                    HidePINStack(stackCurrentPIN);
                    HidePINStack(stackConfirmPIN);
                    ShowPINStack(stackNewPIN);
                }

            }
            catch (Exception ex)
            {
                Utils.LogError(ex, GetType().Name, $"Error in PINNumberPage ValidateConfirmPin ");
                return;
            }
        }

        private async Task ClearCurrentPIN()
        {
            try
            {
                // Only the current PIN is sent. Action is CLEAR when reached from OnAppearing but
                // LOGIN when reached through ForgotPinClicked.
                var pinParams = new Dictionary<string, string>
                {
                    { "DeviceRef", Settings.DeviceReference },
                    { "Action", _pinView.ToString() },
                    { "CurrentPIN", Settings.CurrentPIN }
                };
                var response = await PerformPINActions(pinParams);
                if (response?.ResultCode?.ToUpper() == "SUCCESS")
                {
                    // Local PIN data is erased only after the server reports success; on failure
                    // Settings stays unchanged.
                    Settings.CurrentPIN = string.Empty;
                    Settings.UsePIN = false;
                }
                else
                {
                    if (response?.ResultMessage != null)
                    {
                        Utils.ShowToast(ToastNotificationType.Error, response.ResultMessage, Constants.ToastTimeSpan, Resx.AppResources.ErrorText);
                    }
                    else
                    {
                        Utils.ShowToast(ToastNotificationType.Error, Resx.AppResources.UnableClearPINText, Constants.ToastTimeSpan, Resx.AppResources.ErrorText);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception gives the user the same fallback toast as a failed response, and is
                // also logged with the device reference.
                Utils.ShowToast(ToastNotificationType.Error, Resx.AppResources.UnableClearPINText, Constants.ToastTimeSpan, Resx.AppResources.ErrorText);
                Utils.LogError(ex, GetType().Name, $"Error in PINNumberPage ClearCurrentPIN DeviceRef {Settings.DeviceReference}");
                return;
            }
        }

        /// <summary>
        /// Starts from a new BaseModel that is returned as is when the inner call returns early for
        /// busy or throws; callers treat any code other than SUCCESS as failure.
        /// </summary>
        private async Task<BaseModel> PerformPINActions(Dictionary<string, string> paramsDictionary)
        {
            var pinResult = new BaseModel();
            // Check device is connected or not
            await App.ExecuteIfConnected(async () =>
            {
                bool showAlert = false;
                // IsBusy keeps calls from overlapping; a request made while one is running returns
                // the default result straight away.
                if (ViewModel.IsBusy)
                    return;
                try
                {
                    ViewModel.IsBusy = true;
                    ViewModel.IndicatorMsg = Resx.AppResources.ValidatingCredentialsIndicator;
                    layoutActivityIndicator.IsVisible = true;
                    // The indicator is made visible before it is scaled up, so the animation can
                    // be seen.
                    await layoutActivityIndicator.ScaleTo(1, Constants.AnimationSpeed, easing: Easing.CubicIn);

                    // The Begin/End operation pair is passed with the parameter dictionary, and
                    // the reply is typed as Message.
                    var result = await App.CallMobileApiAuthenticatedAsync<Message>(App.MobileApi.BeginPerformPINOperations, App.MobileApi.EndPerformPINOperations,
                        paramsDictionary);

                    // The as cast yields null when the reply is not a BaseModel, which is why
                    // callers use null-conditional access.
                    pinResult = (result as BaseModel);
                }
                catch (Exception ex)
                {
                    showAlert = true;
                    Utils.LogError(ex, GetType().Name, $"Error in PINNumberPage PerformPINActions DeviceRef {Settings.DeviceReference}");
                }
                finally
                {
                    // The finally always hides the indicator and clears IsBusy, even after an
                    // exception, so the next call is not blocked.
                    await layoutActivityIndicator.ScaleTo(0, Constants.AnimationSpeed, easing: Easing.CubicOut);
                    layoutActivityIndicator.IsVisible = false;
                    ViewModel.IsBusy = false;
                }

                // The toast comes after the finally, so the indicator is already gone when it
                // shows.
                if (showAlert)
                {
                    Utils.ShowToast(ToastNotificationType.Error, Resx.AppResources.ExceptionDesc, Constants.ToastTimeSpan, Resx.AppResources.ErrorText);
                }
            });
            return pinResult;
        }


        /// <summary>
        /// Returning true always suppresses the default back action; the flow decides what back
        /// means instead.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            switch (_pinView)
            {
                case PinViewType.CREATE:
                    // Passing null is acceptable because neither click handler reads its sender or
                    // arguments.
                    CancelPinClicked(null, null);
                    break;
                case PinViewType.LOGIN:
                    ForgotPinClicked(null, null);
                    break;
                default:
                    // Not awaited, because this override must return synchronously.
                    Navigation.PopAsync();
                    break;
            }

            return true;
        }

    }
}
