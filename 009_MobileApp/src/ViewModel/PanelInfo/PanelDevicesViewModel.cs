/*
 * Loads one panel's devices, a Central and a LunDevice, through APIHelper.GetPanelDevices and
 * exposes them and their names for binding. Each refresh replaces the whole PanelDevices object,
 * then raises notifications for every dependent property on the main thread.
 */
using MobileApp.Helpers;
using MobileApp.Model;
using MobileApp.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
namespace MobileApp.ViewModel.PanelInfo
{
    public class PanelDevicesViewModel : ViewModelBase
    {
        String _panelId;
        PanelDevices _panelDevices = new PanelDevices();
        public PanelDevicesViewModel(String panelId)
        {
            _panelId = panelId;
        }
        public PanelDevices PanelDevices
        {
            get => _panelDevices;
        }
        public ObservableCollection<DeviceChannels> DeviceChannels
        {
            // Null when no LunDevice is loaded; the ?. keeps the getter from throwing in that
            // case.
            get => _panelDevices.LunDevice?.DeviceChannels;
        }
        public Boolean HasDevices
        {
            // True when at least one of the two devices came back from the server.
            get => Central != null || LunDevice != null;
        }
        public String LunDeviceName
        {
            get => _panelDevices.LunDevice?.DeviceName;
        }
        public String CentralDeviceName
        {
            get => _panelDevices.Central?.DeviceName;
        }
        public PanelCentral Central
        {
            get => PanelDevices.Central;
        }
        public PanelLunDevice LunDevice
        {
            get => PanelDevices.LunDevice;
        }
        public async Task RefreshPanelDevicesDataAsync()
        {
            await LoadPanelDevicesDataAsync();
        }
        private async Task LoadPanelDevicesDataAsync()
        {
            _panelDevices = await APIHelper.GetPanelDevices(_panelId);
            // The object is swapped first, and notifications are then posted to the main thread so
            // every getter reads the new instance.
            Device.BeginInvokeOnMainThread(() => { UpdateProps(); });
        }
        private void UpdateProps()
        {
            OnPropertyChanged("PanelDevices");
            OnPropertyChanged("DeviceChannels");
            OnPropertyChanged("LunDeviceName");
            OnPropertyChanged("CentralDeviceName");
            OnPropertyChanged("Central");
            OnPropertyChanged("LunDevice");
            OnPropertyChanged("HasDevices");
        }
    }
}
