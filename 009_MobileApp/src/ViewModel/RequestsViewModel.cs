using MobileApp.Dictionaries;
using MobileApp.Extensions;
using MobileApp.Helpers;
using MobileApp.Model;
using MobileApp.Resources;
using MobileApp.View;
using MobileApp.ViewModels;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace MobileApp.ViewModel
{
    /// <summary>
    /// Модель для представления списка заявок
    /// </summary>
    public class RequestsViewModel : ViewModelBase
    {
        #region Variables
        private bool _isLoading;
        #endregion

        #region Constructors
        /// <summary>
        /// Конструктор
        /// </summary>
        public RequestsViewModel()
        {
            // The shared dictionaries, such as the performers list used on the details page, are
            // loaded when this view model is created.
            DictionariesRepo.getInstance().LoadAll();
        }
        #endregion

        #region Binding Commands
        /// <summary>
        /// Обработчик команды при обновлении списка заявок
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                return new Command(async () =>
                {
                    IsRefreshing = true;
                    await RefreshRequestsList();
                    IsRefreshing = false;
                });
            }
        }
        #endregion

        #region Binding props
        /// <summary>
        /// Модель с лист заявок
        /// </summary>
        public RequestsModel RequestsModel { get; set; } = new RequestsModel();

        /// <summary>
        /// Список заявок
        /// </summary>
        public ObservableCollection<Request> Requests
        {
            get { return RequestsModel.RequestsList; }
        }

        /// <summary>
        /// Заголовок формы - Список заявок
        /// </summary>
        public string RequestsTitle
        {
            // The title shows the number of requests, and 0 before the first load, e.g. three
            // requests give "… - 3".
            get { return AppResource.RequestsUpper + " - " + (RequestsModel.RequestsList != null ? RequestsModel.RequestsList.Count.ToString() : "0"); }
        }

        /// <summary>
        /// Статус списка заявок в данный момент в загрузке
        /// </summary>
        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }

            set
            {
                _isLoading = value;

                RaisePropertyChanged();
                OnPropertyChanged("LoadingText");
            }
        }

        /// <summary>
        /// Тект меняется в соответствии со статусом загрузки
        /// </summary>
        public string LoadingText
        {
            get
            {
                // The same label says "loading" while fetching and "not found" otherwise; the
                // IsLoading setter raises this property's change event too.
                return IsLoading ? AppResource.Loading : AppResource.RequestsNotFound;
            }
        }

        /// <summary>
        /// проверка, что нет ни одной заявки
        /// </summary>
        public bool RequestsIsEmpty
        {
            get { return RequestsModel.RequestsList == null || RequestsModel.RequestsList.Count == 0; }
        }

        /// <summary>
        /// проверка, что есть хотя бы одна заявка
        /// </summary>
        public bool RequestsIsFill
        {
            get { return RequestsModel.RequestsList != null && RequestsModel.RequestsList.Count > 0; }
        }

        /// <summary>
        /// Обработчик при выборе заявки
        /// </summary>
        /// <param name="value">Выбранная заявка из списка</param>
        public Request RequestItem
        {
            get
            {
                // Always returns null so that the list never keeps a selection, and tapping the
                // same request again still calls the setter.
                return null;
            }

            set
            {
                _requestItem = value;

                // Each selection opens a new tabbed details page built for that request.
                var item = (RequestTabbedView)System.Activator.CreateInstance(typeof(RequestTabbedView), _requestItem);
                Application.Current.MainPage.Navigation.PushAsync(item);

                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// выбранная заявка в списке
        /// </summary>
        private Request _requestItem { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Метод обновления списка заявок
        /// </summary>
        /// <returns>задача на обновление</returns>
        public async Task RefreshRequestsList()
        {
            //статус обработки списка в работе
            Device.BeginInvokeOnMainThread(() =>
            {
                IsLoading = true;
            });

            //обновляем значения заявок исполнителя
            RequestsModel.RequestsList = await APIHelper.GetPerformerRequests();

            //сортировка заявок по их важности от большего
            if (RequestsModel.RequestsList.Any())
            {
                // Sorted by RequestImportance, highest first; OrderByDescending keeps the server
                // order among requests of equal importance.
                RequestsModel.RequestsList = RequestsModel.RequestsList.OrderByDescending(r => r.RequestImportance).ToObservableCollection();
            }

            //в главном потоке обновляем данные в форме
            Device.BeginInvokeOnMainThread(() =>
            {
                IsLoading = false;

                OnPropertyChanged("Requests");
                OnPropertyChanged("RequestsIsEmpty");
                OnPropertyChanged("RequestsIsFill");
                OnPropertyChanged("RequestsTitle");
            });
        }
        #endregion
    }
}
