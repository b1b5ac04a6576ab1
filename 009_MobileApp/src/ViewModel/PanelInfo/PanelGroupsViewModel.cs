/*
 * Loads one panel's groups with the get_panel_groups request and presents them both as a flat list
 * and as sections keyed by each item's Group_ value. The section list is rebuilt from Groups on
 * every read, so after each load both properties are notified on the main thread.
 */
using MobileApp.Extensions;
using MobileApp.Helpers;
using MobileApp.Model;
using MobileApp.Resources;
using MobileApp.ViewModels;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
namespace MobileApp.ViewModel.PanelInfo
{
    public class PanelGroupsViewModel : ViewModelBase
    {
        string _panelId;
        ObservableCollection<PanelGroup> _groups = new ObservableCollection<PanelGroup>();
        public PanelGroupsViewModel(string panelId)
        {
            _panelId = panelId;
        }
        public ICommand RefreshCommand
        {
            get
            {
                return new Command(async () =>
                {
                    IsRefreshing = true;
                    await RefreshPanelGroupsDataAsync();
                    IsRefreshing = false;
                });
            }
        }
        public ObservableCollection<PanelGroup> Groups => _groups;
        /// <summary>
        /// Built anew on each get. GroupBy keeps first-appearance order, so items with Group_ 1, 1,
        /// 2 give two sections: the localized group word plus " 1" with two items, then " 2" with
        /// one. A null Groups gives an empty collection.
        /// </summary>
        public ObservableCollection<Grouping<string, PanelGroup>> ListOfGroups
        {
            get
            {
                if (Groups != null)
                {
                    return Groups
                        .ToList()
                        .GroupBy(p => p.Group_)
                        .Select(g => new Grouping<string, PanelGroup>(
                            AppResource.Group + " " + g.Key.ToString(), g))
                            .ToObservableCollection();
                }
                else return new ObservableCollection<Grouping<string, PanelGroup>>();
            }
        }
        public async Task RefreshPanelGroupsDataAsync()
        {
            await LoadPanelGroupsDataAsync();
        }
        private async Task LoadPanelGroupsDataAsync()
        {
            // The loaded collection replaces the field rather than filling the old one, which is
            // why both properties must be re-notified.
            _groups = await APIHelper.GetPanelInfo<PanelGroup>(_panelId, "get_panel_groups");
            Device.BeginInvokeOnMainThread(() => { UpdateProps(); });
        }
        private void UpdateProps()
        {
            OnPropertyChanged("Groups");
            OnPropertyChanged("ListOfGroups");
        }
    }
}
