using MobileApp.Helpers;
using MobileApp.Model;
using MobileApp.ViewModels;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace MobileApp.ViewModel.Requests
{
    /// <summary>
    /// Представление для лога по заявке
    /// </summary>
    public class RequestChangelogViewModel : ViewModelBase
    {
        #region Variables
        private long _requestId;
        private ObservableCollection<RequestChangelog> _changelogList = new ObservableCollection<RequestChangelog>();
        #endregion

        #region Constructors
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="requestId">код заявки</param>
        public RequestChangelogViewModel(long requestId)
        {
            _requestId = requestId;
        }
        #endregion

        #region Commands
        /// <summary>
        /// Обработчик команды для обновления информации по заявке
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                return new Command(async () =>
                {
                    IsRefreshing = true;
                    await RefreshRequestChangelogDataAsync();
                    IsRefreshing = false;
                });
            }
        }
        #endregion

        #region Props
        /// <summary>
        /// Список событий по заявке
        /// </summary>
        public ObservableCollection<RequestChangelog> ChangelogList
        {
            get
            {
                return _changelogList;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Метод обновления информации по заявке
        /// </summary>
        /// <returns>задача обновления</returns>
        public async Task RefreshRequestChangelogDataAsync()
        {
            await LoadPanelChangelogDataAsync();
        }

        /// <summary>
        /// Метод загрузки информации по логу заявки
        /// </summary>
        /// <returns>задача на обновления информации</returns>
        private async Task LoadPanelChangelogDataAsync()
        {
            // This replaces the collection rather than filling it, so the view sees new items only
            // through the change event raised in UpdateProps.
            _changelogList = await APIHelper.GetRequestChangelogs(_requestId);

            Device.BeginInvokeOnMainThread(() =>
            {
                UpdateProps();
            });
        }

        /// <summary>
        /// Обновление свойств формы
        /// </summary>
        private void UpdateProps()
        {
            OnPropertyChanged("ChangelogList");
        }
        #endregion
    }
}
