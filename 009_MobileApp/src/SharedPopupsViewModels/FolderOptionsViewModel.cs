/*
 * Drives a popup that offers delete, edit and view-details actions for one selected folder, which
 * is either a portfolio or a project (subfolder). OnNavigatedTo reads the folder id, the portfolio
 * flag and the edit flag from the navigation parameters. The commands then branch on the portfolio
 * flag to choose the repository, the analytics event name and the popup to open next. Edit and
 * details close this popup and then publish an OpenPopupEvent for a listener to open the next
 * popup. Delete asks for confirmation, calls the API, sets reload preferences and publishes
 * FolderEliminationEvent before going back, and IsBusy blocks re-entry into all three actions.
 */
using Acr.UserDialogs;
using Application.MobileApp.Configurations;
using Application.MobileApp.Events;
using Application.Shared.PortfolioRequests;
using Application.Shared.ProjectRequests;
using Domain.Enums;
using Microsoft.AppCenter.Analytics;
using MobileApp.ViewModels;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace MobileApp.SharedPopupsViewModels
{
    public class FolderOptionsViewModel : BaseViewModel, INavigatedAware
    {
        /// <summary>
        /// Set from the SelectedFolderId parameter. If that parameter is absent, it stays null and
        /// is passed as null into the delete request.
        /// </summary>
        private string _foolderId;
        private bool _isEditOrDeleteButtonVisible;
        /// <summary>
        /// Defaults to false, so a missing IsPortfolioSelected parameter makes every action treat
        /// the folder as a project.
        /// </summary>
        private bool _isPortfolio;
        private bool _isViewDetailsButtonVisible;
        /// <summary>
        /// OnNavigatedTo sets this and IsViewDetailsButtonVisible as opposites, so the popup shows
        /// either the edit/delete buttons or the details button.
        /// </summary>
        public bool IsEditOrDeleteButtonVisible
        {
            get
            {
                return _isEditOrDeleteButtonVisible;
            }
            set
            {
                if (_isEditOrDeleteButtonVisible != value)
                {
                    _isEditOrDeleteButtonVisible = value;
                    RaisePropertyChanged(nameof(IsEditOrDeleteButtonVisible));
                }
            }
        }

        public bool IsViewDetailsButtonVisible
        {
            get
            {
                return _isViewDetailsButtonVisible;
            }
            set
            {
                if (_isViewDetailsButtonVisible != value)
                {
                    _isViewDetailsButtonVisible = value;
                    RaisePropertyChanged(nameof(IsViewDetailsButtonVisible));
                }
            }
        }

        public DelegateCommand DeleteFolderAsyncCommand { get; private set; }
        public DelegateCommand OpenFolderFormPopupAsyncCommand { get; private set; }
        public DelegateCommand OpenFolderDetailsPopupAsyncCommand { get; private set; }

        public FolderOptionsViewModel(IEventAggregator eventAggregator, INavigationService navigationService)
            : base(eventAggregator, navigationService)
        {
            InitializeCommands();
        }

        private async Task DeleteFolderAsync()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            // This Spanish noun appears in the confirmation text, the dialog title and the failure
            // toast, for example "carpeta" for a portfolio.
            var folderTypeName = _isPortfolio ? "carpeta" : "subcarpeta";

            if (_isPortfolio)
            {
                // The event is tracked before the confirmation dialog, so it is logged even when
                // the user cancels.
                Analytics.TrackEvent("deletePortfolio", new Dictionary<string, string> { { UserConfigurations.Id, UserConfigurations.FullName } });
            }
            else
            {
                Analytics.TrackEvent("deleteProject", new Dictionary<string, string> { { UserConfigurations.Id, UserConfigurations.FullName } });
            }

            string confirmDeleteFolderMessage = $"¿Estás seguro de querer eliminar esta {folderTypeName}? Se eliminará también todo su contenido";
            var isResultPositive = await UserDialogs.Instance.ConfirmAsync(confirmDeleteFolderMessage,
                                                                            $"Eliminar {folderTypeName}",
                                                                            "Eliminar",
                                                                            "Cancelar").ConfigureAwait(true);

            // Cancelling must clear IsBusy here because the method returns before the resets at
            // its end.
            if (!isResultPositive)
            {
                IsBusy = false;
                return;
            }

            SetPrincipalActivityIndicatorVisibility(true);

            var userToken = await GetToken().ConfigureAwait(true);

            // Because the variable is dynamic, it can hold either request type, and the
            // DeleteByIdAsync call is bound at runtime. This also makes the response dynamic, so
            // Item1 is resolved at runtime too.
            dynamic deleteFolderRequest = _isPortfolio
                                        ? (object)new DeletePortfolioByIdRequest(_foolderId)
                                        : new DeleteProjectByIdRequest(_foolderId);

            var response = _isPortfolio
                            ? await UnitOfWork.PortfolioRepository.DeleteByIdAsync(deleteFolderRequest, userToken).ConfigureAwait(true)
                            : await UnitOfWork.ProjectRepository.DeleteByIdAsync(deleteFolderRequest, userToken).ConfigureAwait(true);

            // Any code other than OK counts as failure. The busy flag and the indicator are
            // cleared before the danger toast, and the popup stays open so the user can retry.
            if (!response.Item1.Equals(APIResponseCodeType.OK))
            {
                IsBusy = false;
                SetPrincipalActivityIndicatorVisibility(false);
                ToastMessage = $"Por el momento no es posible eliminar esta {folderTypeName}";
                ShowDangerToast();
                return;
            }
            // These persisted flags are written before the event and the back navigation, so the
            // page underneath can read them once the popup closes.
            Preferences.Set("IsComeFromPopup", true);
            Preferences.Set("IsReload", true);
            EventAggregator.GetEvent<FolderEliminationEvent>().Publish();
            // The busy flag and the activity indicator are cleared only after the back navigation
            // completes.
            await NavigationService.GoBackAsync().ConfigureAwait(false);
            IsBusy = false;
            SetPrincipalActivityIndicatorVisibility(false);
        }

        private void InitializeCommands()
        {
            // Each async method is wrapped in a lambda because DelegateCommand takes a plain
            // action.
            DeleteFolderAsyncCommand = new DelegateCommand(async () => await DeleteFolderAsync().ConfigureAwait(true));
            OpenFolderFormPopupAsyncCommand = new DelegateCommand(async () => await OpenFolderFormPopupAsync().ConfigureAwait(true));
            OpenFolderDetailsPopupAsyncCommand = new DelegateCommand(async () => await OpenFolderDetailsPopupAsync().ConfigureAwait(true));
        }

        private async Task OpenFolderFormPopupAsync()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            // This popup is dismissed first, so the next popup is requested only after this one is
            // gone.
            await NavigationService.GoBackAsync().ConfigureAwait(true);

            if (_isPortfolio)
            {
                EventAggregator.GetEvent<OpenPopupEvent>().Publish(PopupName.PortfolioForm);
            }
            else
            {
                EventAggregator.GetEvent<OpenPopupEvent>().Publish(PopupName.SubfolderForm);
            }

            IsBusy = false;
        }

        private async Task OpenFolderDetailsPopupAsync()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            await NavigationService.GoBackAsync().ConfigureAwait(true);

            if (_isPortfolio)
            {
                EventAggregator.GetEvent<OpenPopupEvent>().Publish(PopupName.PortfolioDetails);
            }
            else
            {
                EventAggregator.GetEvent<OpenPopupEvent>().Publish(PopupName.SubfolderDetails);
            }

            IsBusy = false;
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // The flag is set on arrival as well as after a successful delete.
            Preferences.Set("IsComeFromPopup", true);
            if (parameters.TryGetValue("SelectedFolderId", out string id))
            {
                _foolderId = id;
            }

            if (parameters.TryGetValue("IsPortfolioSelected", out bool isPortfolioSelected))
            {
                _isPortfolio = isPortfolioSelected;
            }

            // Without IsFolderForEdit, both visibility flags keep their previous values, which
            // start as false, so no action buttons show.
            if (parameters.TryGetValue("IsFolderForEdit", out bool isFolderForEdit))
            {
                IsEditOrDeleteButtonVisible = isFolderForEdit;
                IsViewDetailsButtonVisible = !isFolderForEdit;
            }
        }
    }
}
