/*
 * Loads one panel's pictures of a given type through APIHelper.GetPanelPictures and presents them
 * as sections for a grouped list. Only the "schema" type shows per-group headers; other types use
 * the all-groups header. Each load replaces the collection and posts notifications for the list,
 * its sections and the visibility flag to the main thread.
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
    public class PanelPicturesViewModel : ViewModelBase
    {
        string _panelId;
        string _pictureType;
        ObservableCollection<PanelPicture> _pictures = new ObservableCollection<PanelPicture>();
        public PanelPicturesViewModel(string panelId, string pictureType)
        {
            _panelId = panelId;
            _pictureType = pictureType;
        }
        public ICommand RefreshCommand
        {
            get
            {
                return new Command(async () =>
                {
                    IsRefreshing = true;
                    await RefreshPanelPicturesDataAsync();
                    IsRefreshing = false;
                });
            }
        }
        public ObservableCollection<PanelPicture> Pictures => _pictures;
        /// <summary>
        /// There is still one section per distinct Group value when not grouping: pictures in
        /// groups 1 and 2 of a non-schema type give two sections that both carry the AllGroups
        /// header.
        /// </summary>
        public ObservableCollection<Grouping<string, PanelPicture>> ListOfPictures
        {
            get
            {
                if (Pictures != null)
                {
                    return Pictures
                        .ToList()
                        .GroupBy(p => p.Group)
                        .Select(g => new Grouping<string, PanelPicture>(
                            IsGrouping ? AppResource.Group + " " + g.Key.ToString() : AppResource.AllGroups, g))
                            .ToObservableCollection();
                }
                else return new ObservableCollection<Grouping<string, PanelPicture>>();
            }
        }
        /// <summary>
        /// True once the loaded collection holds at least one picture; it starts false because the
        /// initial collection is empty.
        /// </summary>
        public bool IsShowImageList => _pictures.Any();
        public async Task RefreshPanelPicturesDataAsync()
        {
            await LoadPanelPicturesDataAsync();
        }
        /// <summary>
        /// The type passed to the constructor decides the headers; the comparison is exact and
        /// case-sensitive.
        /// </summary>
        private bool IsGrouping => _pictureType == "schema";
        private async Task LoadPanelPicturesDataAsync()
        {
            _pictures = await APIHelper.GetPanelPictures<PanelPicture>(_panelId, _pictureType);
            Device.BeginInvokeOnMainThread(() => { UpdateProps(); });
        }
        private void UpdateProps()
        {
            OnPropertyChanged("Pictures");
            OnPropertyChanged("ListOfPictures");
            OnPropertyChanged("IsShowImageList");
        }
    }
}
