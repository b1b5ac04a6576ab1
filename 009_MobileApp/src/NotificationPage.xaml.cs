/*
 * Shows one notification. The constructor stores its id and description and sets the page title.
 * Once the page is loaded, it sends the id to the mobile API's update-device-notification call and
 * shows the description that comes back. OnLoaded guards the call with the view model's IsBusy
 * flag and shows an activity indicator, which UpdateNotificationStatus hides and clears in its
 * finally block whether the call succeeds or throws. A result coded as an error shows a toast with
 * the server's message, while an exception is logged and a generic error toast follows after
 * cleanup.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileApp.Resx;
using Models = ValtaTra.Engage.Models;

namespace MobileApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationPageXaml : BaseContentPage<BaseViewModel>
    {
        #region < Constructor >
        public NotificationPageXaml() : base () {
        }
        #endregion
    }
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NotificationPage : NotificationPageXaml
    {
        #region < Properties >
        private int _notificationId;
        private string _notificationDesc;
        #endregion
            
        #region < Constructor >
        public NotificationPage(int notificationId, string notificationTitle, string notificationDesc) {
            NavigationPage.SetHasNavigationBar(this, true);
            // An id of zero or less asks the navigation stack to pop this page, and the arguments
            // are still stored below.
            if (notificationId <= 0) {
                this.Navigation.PopAsync();
            }
            Title = notificationTitle;
            _notificationId = notificationId;
            _notificationDesc = notificationDesc;
            Initialize();
        }
        #endregion

        #region < Methods >
        protected override void Initialize() {
            InitializeComponent();
        }

        protected override void OnAppearing() {
            base.OnAppearing();
            // Right-to-left layouts align the description to the end edge, and other directions
            // keep the alignment set in XAML.
            if (ViewModel.LayoutDirection == "RTL") {
                lblNotificationDesc.HorizontalTextAlignment = TextAlignment.End;
            }
        }

        protected async override void OnLoaded() {
            base.OnLoaded();
            await App.ExecuteIfConnected(async () => {

                // IsBusy stops a second load from starting while one is running, and
                // UpdateNotificationStatus resets it in its finally block.
                if (ViewModel.IsBusy) {
                    return;
                }
                ViewModel.IsBusy = true;
                ViewModel.IndicatorMsg = AppResources.LoadingIndicator;

                layoutActivityIndicator.IsVisible = true;
                await layoutActivityIndicator.ScaleTo(1, Constants.AnimationSpeed, Easing.CubicIn);

                await UpdateNotificationStatus();
            });
            
        }
        
        private async Task UpdateNotificationStatus() {
            bool showAlert = false; ;
            try {

                var parameters = new Dictionary<string, string>();
                parameters.Add("NotificationID", _notificationId.ToString());
                // The id goes in a single NotificationID parameter as text, so id 42 is sent as
                // "42".
                ValtaTra.Engage.Models.Notification notification = (ValtaTra.Engage.Models.Notification)await App.CallMobileApiAuthenticatedAsync(
                    App.MobileApi.BeginUpdateDeviceNotification, App.MobileApi.EndUpdateDeviceNotification, parameters);

                // ResultCode is upper-cased before the comparison, so "error" and "Error" also
                // take the toast branch.
                if (notification.ResultCode.ToUpper() != "ERROR") {
                    lblNotificationDesc.Text = notification.Descr;
                }
                else {
                    Utils.ShowToast(Plugin.Toasts.ToastNotificationType.Error, notification.ResultMessage, Constants.ToastTimeSpan, AppResources.ErrorText);
                }
                
                await notificationStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn);

            }
            catch (Exception ex) {
                showAlert = true;
                Utils.LogError(ex, this.GetType().Name, "Error in NotificationPage UpdateNotificationStatus " + App.CurrentUser?.PartyCode);

            }
            finally {
                await layoutActivityIndicator.ScaleTo(0, Constants.AnimationSpeed, Easing.CubicOut);
                layoutActivityIndicator.IsVisible = false;
                ViewModel.IsBusy = false;
            }

            // This toast waits until after the finally block, so the indicator is hidden and
            // IsBusy cleared before the user sees the error.
            if (showAlert){
                Utils.ShowToast(Plugin.Toasts.ToastNotificationType.Error, AppResources.ExceptionDesc, Constants.ToastTimeSpan, AppResources.ErrorText);
            }

        }
        #endregion
    }
}
