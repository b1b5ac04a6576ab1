/*
 * Loads a panel's responsible people from the API by panel id and exposes them both as a flat list
 * and grouped by Group. Refreshing replaces the whole collection, then raises change notifications
 * for both properties on the main thread.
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

namespace MobileApp.View.PanelInfo
{
	public class PanelResponsiblesViewModel : ViewModelBase
	{
		private string _panelId;
		private ObservableCollection<Responsible> _responsibles = new ObservableCollection<Responsible>();
		public PanelResponsiblesViewModel(string panelId)
		{
			_panelId = panelId;
		}
		/// <summary>
		/// Builds a new Command on each read; IsRefreshing stays true while the fetch runs.
		/// </summary>
		public ICommand RefreshCommand => new Command(async () =>
		{
			IsRefreshing = true;
			await RefreshPanelResponsiblesDataAsync();
			IsRefreshing = false;
		});

		public ObservableCollection<Responsible> Responsibles
		{
			get
			{
				return _responsibles;
			}
		}
		public ObservableCollection<Grouping<string, Responsible>> ListOfResponsibles
		{
			get
			{
				// Rebuilt on every read; a Group of 2 gets the header AppResource.Group, a space,
				// then 2.
				return Responsibles != null
				? Responsibles.ToList().GroupBy(p => p.Group).Select(g => new Grouping<string, Responsible>( $"{AppResource.Group} {g.Key}" , g)).ToObservableCollection()
				: new ObservableCollection<Grouping<string, Responsible>>();
			}

		}

		public async Task RefreshPanelResponsiblesDataAsync()
		{
			await LoadPanelResponsiblesDataAsync();
		}

		private async Task LoadPanelResponsiblesDataAsync()
		{
			// Swaps in a new collection, so bindings only see it once UpdateProps raises
			// notifications.
			_responsibles = await APIHelper.GetPanelInfo<Responsible>(_panelId, "get_panel_responsibles");


			Device.BeginInvokeOnMainThread(() =>
			{
				UpdateProps();
			});
		}
		private void UpdateProps()
		{
			OnPropertyChanged(nameof(Responsibles));
			OnPropertyChanged(nameof(ListOfResponsibles));
		}
	}
}
