/*
 * Sends remote commands to one panel and shows its stand state. Each command builds a string
 * dictionary holding a RemoteCommandType name and the panel id. It sends the dictionary through
 * APIHelper.SendRemoteCommand on a worker task and hands the boolean result to ProcessResult on
 * the main thread. A successful send reloads the stand state before the success alert; a failed
 * send only shows an error alert. The to-stand and from-stand commands also send the login saved
 * in secure storage.
 */
using Acr.UserDialogs;
using System;
using System.Collections.Generic;
using MobileApp.Helpers;
using MobileApp.Model.PanelInfo;
using MobileApp.ViewModels;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using MobileApp.Enums;
using MobileApp.Resources;

namespace MobileApp.ViewModel.PanelInfo
{
    public class PanelRemoteControlViewModel : ViewModelBase
    {
        string _panelId;
        /// <summary>
        /// Starts as an empty state object so bindings have something to read before the first
        /// load.
        /// </summary>
        PanelStandState _panel_stand_state = new PanelStandState();
        TimePromptConfig _timePromptConfig;
        public PanelRemoteControlViewModel(string panelId)
        {
            _panelId = panelId;
        }
        public ICommand RefreshCommand =>
            new Command(async () =>
            {
                IsRefreshing = true;
                await RefreshRemoteControlStateAsync();
                IsRefreshing = false;
            });
        public ICommand ToStandsCommand =>
            new Command(() => {
                // The prompt opens with two minutes selected on a 24-hour clock. The chosen span
                // is sent as the to-stand command's metadata entry.
                _timePromptConfig = new TimePromptConfig
                {
                    Title = AppResource.TimeInStands,
                    Use24HourClock = true,
                    CancelText = AppResource.Cancel,
                    OkText = "OK",
                    SelectedTime = TimeSpan.FromMinutes(2)
                };

                Task.Run(async () =>
                {
                    await UserDialogs.Instance.TimePromptAsync(_timePromptConfig)
                    .ContinueWith(task =>
                    {
                        // Only a confirmed prompt sends the command; cancelling does nothing
                        // further.
                        if (task.Result.Ok)
                            PanelToStand(task.Result.SelectedTime);
                    });
                });
            });
        public ICommand FromStandsCommand =>
            new Command(() => {
                Task.Run(async () =>
                {
                    Dictionary<string, string> metadata = new Dictionary<string, string>();
                    metadata.Add("command", RemoteCommandType.RC_FROM_STAND.ToString());
                    metadata.Add("panel_id", _panelId);
                    // Reads the login stored under the user key, the same key LoginViewModel
                    // writes after a successful login.
                    metadata.Add("user", await SecureStorage.GetAsync(AppConstants.UserLoginKey));
                    bool result = await APIHelper.SendRemoteCommand(metadata);
                    Device.BeginInvokeOnMainThread(async () => { await ProcessResult(result); });
                });
            });
        public ICommand SignalLevelCommand =>
            new Command(() => {
                Task.Run(async () =>
                {
                    // The signal level, report and firmware update commands carry only the command
                    // name and panel id, with no user entry.
                    bool result = await APIHelper.SendRemoteCommand(new Dictionary<string,string> {
                        { "command", RemoteCommandType.RC_SIGNAL.ToString() },
                        { "panel_id", _panelId }});
                    Device.BeginInvokeOnMainThread(async () => { await ProcessResult(result); });
                });
            });
        public ICommand ReportCommand =>
            new Command(() => {
                Task.Run(async () =>
                {
                    bool result = await APIHelper.SendRemoteCommand(new Dictionary<string,string> {
                        { "command", RemoteCommandType.RC_REPORT.ToString() },
                        { "panel_id", _panelId }});
                    Device.BeginInvokeOnMainThread(async () => { await ProcessResult(result); });
                });
            });
        public ICommand RemoteUpdateCommand =>
            new Command(() => {
                Task.Run(async () =>
                {
                    bool result = await APIHelper.SendRemoteCommand(new Dictionary<string,string> {
                        { "command", RemoteCommandType.RC_UPDATE_FIRMWARE.ToString() },
                        { "panel_id", _panelId }});
                    Device.BeginInvokeOnMainThread(async () => { await ProcessResult(result); });
                });
            });
        public PanelStandState PanelStandState => _panel_stand_state;
        public async Task RefreshRemoteControlStateAsync()
        {
            await LoadRemoteControlStateAsync();
        }
        private async Task LoadRemoteControlStateAsync()
        {
            _panel_stand_state = await APIHelper.GetPanelStandState(_panelId);
            Device.BeginInvokeOnMainThread(() => 
            {
                // Notifications are posted to the main thread and skipped when the loaded state is
                // null.
                if (_panel_stand_state != null)
                    UpdateProps();
            });
        }
        private void UpdateProps() { OnPropertyChanged("PanelStandState"); }
        private void PanelToStand(TimeSpan time)
        {
            Task.Run(async () =>
            {
                Dictionary<string, string> metadata = new Dictionary<string, string>();
                metadata.Add("command", RemoteCommandType.RC_TO_STAND.ToString());
                metadata.Add("panel_id", _panelId);
                metadata.Add("user", await SecureStorage.GetAsync(AppConstants.UserLoginKey));
                // Formats the span as two-digit hours, minutes and seconds, so the default two
                // minutes becomes "00:02:00". The backslashes escape the colons, as TimeSpan
                // custom formats require.
                metadata.Add("metadata", time.ToString("hh\\:mm\\:ss"));
                bool result = await APIHelper.SendRemoteCommand(metadata);
                Device.BeginInvokeOnMainThread(async () => { await ProcessResult(result); });
            });
        }
        private async Task ProcessResult(bool result)
        {
            if (result)
            {
                // The state is reloaded before the alert so the page can reflect the command's
                // effect.
                await LoadRemoteControlStateAsync();
                await Application.Current.MainPage.DisplayAlert(AppResource.Message, AppResource.RemoteCommandSendSuccess, "OK");
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(AppResource.Error, AppResource.RemoteCommandSendFail, "OK");
            }
        }
    }
}
