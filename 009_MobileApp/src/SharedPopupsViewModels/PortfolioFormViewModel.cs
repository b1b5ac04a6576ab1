/*
 * Runs the create-or-edit form for a portfolio, which the user sees as a folder. When navigation
 * passes a "SelectedPortfolio", the form edits it and preloads its name; without one, saving
 * creates a new portfolio. The save command checks the name, sets two preference flags and calls
 * the portfolio repository with a fresh token. It then reports the outcome with a toast, records
 * an analytics event on success and navigates back. A new portfolio reaches the rest of the app
 * through PortfolioAdditionEvent, while an edit is written onto the selected DTO.
 */
using Application.MobileApp.Configurations;
using Application.MobileApp.DTOs;
using Application.MobileApp.Enums;
using Application.MobileApp.Events;
using Application.Shared.Helpers;
using Application.Shared.PortfolioRequests;
using Application.Shared.PortfolioResponses;
using Domain.Enums;
using MobileApp.ViewModels;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Analytics = Microsoft.AppCenter.Analytics.Analytics;

namespace MobileApp.SharedPopupsViewModels
{
    public class PortfolioFormViewModel : BasePortfolioViewModel, INavigatedAware
    {
        #region ViewModel data blocks

        private string _name;
        #endregion ViewModel data blocks

        #region Binding properties

        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged(nameof(Name));
                }
            }
        }
        #endregion Binding properties

        #region DelegateCommand

        public DelegateCommand SaveFolderAsyncCommand { get; set; }
        #endregion DelegateCommand

        #region Constructor

        public PortfolioFormViewModel(IEventAggregator eventAggregator, INavigationService navigationService) : base(eventAggregator, navigationService) => InitializeCommands();
        #endregion Constructor

        #region Private methods

        private void InitializeCommands() => SaveFolderAsyncCommand = new DelegateCommand(async () => await SaveFolderAsync().ConfigureAwait(true));

        /// <summary>
        /// IsBusy guards against double taps; it and the activity indicator are reset on every exit
        /// path below.
        /// </summary>
        private async Task SaveFolderAsync()
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;
            SetPrincipalActivityIndicatorVisibility(true);

            // Only null or empty names are rejected, so a name made of spaces passes through to
            // the repository.
            if (string.IsNullOrEmpty(_name))
            {
                IsBusy = false;
                SetPrincipalActivityIndicatorVisibility(false);
                ToastMessage = "El nombre de la carpeta es requerido";
                ShowWarningToast();
                return;
            }

            // These flags are written before the outcome is known, so they stay set even when the
            // API call fails.
            Preferences.Set("IsComeFromPopup", true);
            Preferences.Set("IsReload", true);

            // A null SelectedPortfolio means none was passed on navigation, which is how the form
            // tells create from edit.
            if (SelectedPortfolio is null)
            {
                await CreatePortfolioAsync().ConfigureAwait(false);
            }
            else
            {
                await UpdatePortfolioAsync().ConfigureAwait(true);
            }

            // Navigation back happens whether or not the request succeeded; a failure is reported
            // only by the toast.
            _ = await NavigationService.GoBackAsync().ConfigureAwait(false);
            IsBusy = false;
            SetPrincipalActivityIndicatorVisibility(false);
        }

        /// <summary>
        /// Sends the new name for the selected portfolio's Id. On any response code other than Ok
        /// it shows an error toast and leaves SelectedPortfolio untouched; on Ok it writes the name
        /// onto the DTO and turns on its notification indicator.
        /// </summary>
        private async Task UpdatePortfolioAsync()
        {
            string tempToken = await GetToken().ConfigureAwait(true);
            UpdatePortfolioRequest tempRequest = new UpdatePortfolioRequest(SelectedPortfolio.Id, _name);
            (APIResponseCodeType, object) tempResponse = await UnitOfWork.PortfolioRepository.UpdateAsync(tempRequest, tempToken).ConfigureAwait(true);

            if (!tempResponse.Item1.Equals(APIResponseCodeType.Ok))
            {
                ToastMessage = "Por el momento no es posible actualizar la carpeta";
                ShowDangerToast();
                return;
            }
            SelectedPortfolio.IsNotificationIndicatorVisible = true;
            SelectedPortfolio.Name = _name;
            ToastMessage = "Carpeta actualizada correctamente";
            ShowSuccessToast();

            // The analytics property uses the user Id as its key and the full name as its value.
            Analytics.TrackEvent("editPortfolio", new Dictionary<string, string>() { { UserConfigurations.Id, UserConfigurations.FullName } });
        }

        /// <summary>
        /// Creates the portfolio from the typed name, then builds the DTO from the Id and Name the
        /// server returns, with an empty project list, and publishes it so listeners can add it.
        /// </summary>
        private async Task CreatePortfolioAsync()
        {
            string tempToken = await GetToken().ConfigureAwait(true);
            CreatePortfolioRequest tempRequest = new CreatePortfolioRequest(_name);
            (APIResponseCodeType, object) tempResponse = await UnitOfWork.PortfolioRepository.CreateAsync(tempRequest, tempToken).ConfigureAwait(true);

            if (!tempResponse.Item1.Equals(APIResponseCodeType.Ok))
            {
                ToastMessage = "Por el momento no es posible crear la carpeta";
                ShowDangerToast();
                return;
            }

            CreatePortfolioResponse tempDataResponse = DeserializationHelpers.DeserializeData<CreatePortfolioResponse>(tempResponse.Item2);

            PortfolioDTO tempPortfolioDTO = new PortfolioDTO()
            {
                CreatorId = UserConfigurations.Id,
                Id = tempDataResponse.Id,
                IsNotificationIndicatorVisible = true,
                IsVisible = true,
                IsOptionsButtonVisible = true,
                Name = tempDataResponse.Name,
                Projects = new List<ProjectDTO>()
            };

            EventAggregator.GetEvent<PortfolioAdditionEvent>().Publish(tempPortfolioDTO);
            ToastMessage = "Carpeta creada correctamente";
            ShowSuccessToast();

            Analytics.TrackEvent("createPortfolio", new Dictionary<string, string>() { { UserConfigurations.Id, UserConfigurations.FullName } });
        }
        #endregion Private methods

        #region Prism

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Set as soon as the popup opens, whether or not the form is saved later.
            Preferences.Set("IsComeFromPopup", true);

            if (parameters.TryGetValue("SelectedPortfolio", out PortfolioDTO tempSelectedPortfolio))
            {
                SelectedPortfolio = tempSelectedPortfolio;
                Name = tempSelectedPortfolio.Name;
            }
        }
        #endregion Prism
    }
}
