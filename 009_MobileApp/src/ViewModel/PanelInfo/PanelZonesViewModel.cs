/*
 * Loads one panel's zones with the get_panel_zones request and shows them as sections keyed by
 * Group_, optionally limited to zones in a problem state. The filter is applied on read, so
 * toggling IsProblemFiltering re-derives Zones and ListOfZones from the last loaded collection
 * without another request.
 */
using MobileApp.Extensions;
using MobileApp.Helpers;
using MobileApp.Enums;
using MobileApp.Model;
using MobileApp.Resources;
using MobileApp.ViewModels;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using System.Collections.Generic;

namespace MobileApp.ViewModel.PanelInfo
{
    public class PanelZonesViewModel : ViewModelBase
    {
        string _panelId;
        bool _isProblemFiltering;
        ObservableCollection<PanelZone> _zones = new ObservableCollection<PanelZone>();
        /// <summary>
        /// Statuses counted as problems by the filter: alarm, fire and trouble.
        /// </summary>
        List<ZoneStatus> _troubleStatusList = new List<ZoneStatus>
        {
            ZoneStatus.Zone_Alarm, ZoneStatus.Zone_Fire, ZoneStatus.Zone_Trouble };
        public PanelZonesViewModel(string panelId)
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
                    await RefreshPanelZonesDataAsync();
                    IsRefreshing = false;
                });
            }
        }
        public ObservableCollection<PanelZone> Zones
        {
            get
            {
                if (_isProblemFiltering)
                {
                    return _zones
                        .Where(z => _troubleStatusList.Contains((ZoneStatus)z.Status))
                        .ToObservableCollection();
                }
                // Without the filter, the loaded collection itself is returned, not a copy.
                return _zones;
            }
        }
        public ObservableCollection<Grouping<string, PanelZone>> ListOfZones
        {
            get
            {
                if (Zones != null)
                {
                    // When filtering is on, this groups the filtered view, so sections with no
                    // problem zones disappear. For example, a single fire zone in group 3 leaves
                    // one section headed with the group word plus " 3".
                    return Zones
                        .ToList()
                        .GroupBy(p => p.Group_)
                        .Select(g => new Grouping<string, PanelZone>(
                            AppResource.Group + " " + g.Key.ToString(), g))
                            .ToObservableCollection();
                }
                else
                    return new ObservableCollection<Grouping<string, PanelZone>>();
            }
        }
        public async Task RefreshPanelZonesDataAsync()
        {
            await LoadPanelZonesDataAsync();
        }
        public bool IsProblemFiltering
        {
            get => _isProblemFiltering;
            set
            {
                _isProblemFiltering = value;
                // Raised straight from the setter, on the caller's thread, so the bound lists
                // recompute at once; IsProblemFiltering itself is not notified.
                UpdateProps();
            }
        }
        private async Task LoadPanelZonesDataAsync()
        {
            _zones = await APIHelper.GetPanelInfo<PanelZone>(_panelId, "get_panel_zones");
            Device.BeginInvokeOnMainThread(() => { UpdateProps(); });
        }
        private void UpdateProps()
        {
            OnPropertyChanged("Zones");
            OnPropertyChanged("ListOfZones");
        }
    }
}
