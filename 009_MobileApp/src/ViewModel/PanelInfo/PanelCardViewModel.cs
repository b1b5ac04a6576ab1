/*
 * Holds one panel's summary card for binding. The name given at construction shows at once, and
 * the rest is filled from APIHelper.GetPanelCardInfo when RefreshPanelDataAsync is called with a
 * panel id. Each load replaces the whole Panel object and copies the stored name back onto it. It
 * then raises change notifications on the main thread so bound views re-read every derived
 * property.
 */
using MobileApp.Helpers;
using MobileApp.Model;
using MobileApp.ViewModels;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
namespace MobileApp.ViewModel.PanelInfo
{
    public class PanelCardViewModel : ViewModelBase
    {
        String _panelName;
        Panel _panel = new Panel();
        String _panelId;
        public PanelCardViewModel(String panelName)
        {
            _panelName = panelName;
            _panel.PanelName = panelName;
        }
        public Panel Panel
        {
            get => _panel;
        }
        public Boolean IsPanelLocationAwailable
        {
            // True only when both coordinates are present. ShowOnMapCommand reads both with
            // .Value, which throws when either is null, so the map action depends on this being
            // true.
            get =>
                _panel.Latitude.HasValue && 
                _panel.Longtitude.HasValue;
        }
        public ICommand RefreshCommand
        {
            get
            {
                return new Command(async () =>
                {
                    IsRefreshing = true;
                    // Uses the id last requested for loading, since the default panel object holds
                    // only the name until a load succeeds.
                    await RefreshPanelDataAsync(_panelId);
                    IsRefreshing = false;
                });
            }
        }
        public ICommand ShowOnMapCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await MapHelper.NavigateToBuilding(
                        _panelName,
                        new Point(_panel.Latitude.Value, _panel.Longtitude.Value));
                });
            }
        }
        public String LastTest =>
            !_panel.LastTest.HasValue ? "-" : _panel.LastTest.Value.ToString("HH:mm:ss dd.MM.yyyy");
        public async Task RefreshPanelDataAsync(String panelId)
        {
            _panelId = panelId;
            await LoadPanelDataAsync(panelId);
        }
        private async Task LoadPanelDataAsync(String panelId)
        {
            _panel = await APIHelper.GetPanelCardInfo(panelId);
            // The name passed to the constructor is written onto each freshly loaded object, so it
            // overrides whatever the loaded object held.
            _panel.PanelName = _panelName;
            // The field is replaced off the UI thread, and notifications are then posted to the
            // main thread so bindings read the new object.
            Device.BeginInvokeOnMainThread(() => { UpdateProps(); });
        }
        private void UpdateProps()
        {
            OnPropertyChanged("Panel");
            OnPropertyChanged("LastTest");
            OnPropertyChanged("ListOfGroups");
            OnPropertyChanged("GroupsListHeight");
            OnPropertyChanged("IsPanelLocationAwailable");
        }
    }
}
