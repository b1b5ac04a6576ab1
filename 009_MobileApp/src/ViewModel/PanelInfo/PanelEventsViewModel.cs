/*
 * Loads one panel's event list through APIHelper.GetPanelInfo with the get_panel_events request
 * name and exposes it as Events. Each load swaps in a new collection rather than changing the old
 * one, so an Events notification is raised on the main thread for bindings to pick up the new
 * instance.
 */
using MobileApp.Helpers;
using MobileApp.Model;
using MobileApp.ViewModels;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
namespace MobileApp.ViewModel.PanelInfo
{
    public class PanelEventsViewModel : ViewModelBase
    {
        string _panelId;
        ObservableCollection<PanelEvent> _events = new ObservableCollection<PanelEvent>();
        public PanelEventsViewModel(string panelId)
        {
            _panelId = panelId;
        }
        public ICommand RefreshCommand =>
            new Command(async () =>
            {
                IsRefreshing = true;
                await RefreshPanelEventsDataAsync();
                IsRefreshing = false;
            });
        public ObservableCollection<PanelEvent> Events => _events;
        public async Task RefreshPanelEventsDataAsync()
        {
            await LoadPanelEventsDataAsync();
        }
        private async Task LoadPanelEventsDataAsync()
        {
            _events = await APIHelper.GetPanelInfo<PanelEvent>(_panelId, "get_panel_events");
            Device.BeginInvokeOnMainThread(() => { UpdateProps(); });
        }
        private void UpdateProps() { OnPropertyChanged("Events"); }
    }
}
