/*
 * Lists matches from the service, filtered by CompletedMatches, and keeps stale responses out of
 * the list. A counter bumped by ResetAllData tags each fetch. LoadMatches applies results, or
 * rethrows errors, only if the counter is unchanged when the call returns. Load and refresh share
 * that path and report failures through DisplayErrorMessage.
 */
using MobileApp.Contracts.Services;
using MobileApp.Helpers;
using MobileApp.ViewModels.Base;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MobileApp.ViewModels
{
    public class MatchReportsListingViewModel : FeedBaseViewModel
    {
        private readonly IMatchReportsService _matchesService;
        /// <summary>
        /// Generation counter: each ResetAllData increments it, which invalidates any fetch started
        /// earlier.
        /// </summary>
        private int _VMUseId = 0;
        private bool _completedMatches = false;
        public bool CompletedMatches
        {
            get { return _completedMatches; }
            // ResetAllData runs before the new value is stored and only when the value changes.
            // Switching between open and completed matches therefore empties the list and bumps
            // the generation.
            set { if (_completedMatches != value) { ResetAllData(); } _completedMatches = value; }
        }


        public MatchReportsListingViewModel(IMatchReportsService matchesService)
        {
            _matchesService = matchesService;
        }

        ObservableCollection<MatchViewModel> _matches;
        public ObservableCollection<MatchViewModel> Matches
        {
            get { return _matches ?? (_matches = new ObservableCollection<MatchViewModel>()); }
            set { Set(() => Matches, ref _matches, value); }
        }

        private Command _refreshCmd;
        public Command RefreshCommand
        {
            get { return _refreshCmd ?? (_refreshCmd = new Command(async () => await RefreshFeed())); }
        }

        public override async Task LoadDataAsync()
        {
            if (!Matches.Any())
                IsLoading = true;

            try
            {
                await LoadMatches();
                IsLoading = false;
            }
            catch (Exception ex)
            {
                ExceptionHelper.Handle(ex, "Error loading reports listing");
                IsLoading = false;
                DisplayErrorMessage("Sorry, there was an error loading the Reports listing");
            }
        }

        public override void ResetAllData()
        {
            // Example: a fetch starts while the counter is 3. Toggling CompletedMatches makes it
            // 4, so that fetch's results and errors are discarded when it completes.
            _VMUseId += 1;
            ResetErrorMessage();
            HaveDataInFeed = false;
            _matches = new ObservableCollection<MatchViewModel>();
        }

        private async Task RefreshFeed()
        {
            try
            {
                IsRefreshing = true;
                await LoadMatches();
                IsRefreshing = false;
            }
            catch (Exception ex)
            {
                ExceptionHelper.Handle(ex);
                IsRefreshing = false;
                DisplayErrorMessage("Sorry, there was an error refreshing the Reports listing");
            }
        }

        private async Task LoadMatches()
        {
            // This is captured before the await, so the checks after it can tell whether a reset
            // happened in the meantime.
            int currentId = _VMUseId;
            try
            {
                var matches = await _matchesService.GetMatches(CompletedMatches);


                if (_VMUseId == currentId)
                {
                    Matches = new ObservableCollection<MatchViewModel>(matches.Select(m =>
                    {
                        return new MatchViewModel(m);
                    }));
                    HaveDataInFeed = Matches?.Any() == true;
                }
            }
            catch (Exception ex)
            {
                // Errors from a superseded fetch are swallowed, so they raise no message for a
                // list that has since been reset.
                if (_VMUseId == currentId)
                    throw ex;
            }

        }
    }
}
