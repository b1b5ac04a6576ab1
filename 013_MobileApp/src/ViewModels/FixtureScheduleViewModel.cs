/*
 * Shows a list of fixtures fetched from the match reports service, turning each into a
 * MatchViewModel with basic info shown. LoadDataAsync and RefreshCommand both go through
 * LoadMatches and differ only in which busy flag they raise. Failures are logged and passed to
 * DisplayErrorMessage, which shows an alert if the feed already holds data and inline text if it
 * does not.
 */
using MobileApp.Contracts.Services;
using MobileApp.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MobileApp.ViewModels
{
    public class FixtureScheduleViewModel : FeedBaseViewModel
    {
        private readonly IMatchReportsService _matchesService;

        public FixtureScheduleViewModel(IMatchReportsService matchesService)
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
            // The full loading state is shown only when the list is empty, so reloading a filled
            // list keeps the current items visible.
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
                DisplayErrorMessage("Sorry, there was an error loading the Fixtures listing");
            }
        }

        public override void ResetAllData()
        {
            ResetErrorMessage();
            // This sets the field directly, so no Matches change notification is raised here.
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
                DisplayErrorMessage("Sorry, there was an error refreshing the Fixtures listing");
            }
        }

        private async Task LoadMatches()
        {
            var matches = await _matchesService.GetFixtures();
            Matches = new ObservableCollection<MatchViewModel>(matches.Select(m => new MatchViewModel(m) { ShowBasicInfo = true }));
            // The HaveDataInFeed setter also clears any inline error, so a successful load removes
            // an earlier message. An empty result leaves it false, so later errors show inline
            // instead of as an alert.
            HaveDataInFeed = Matches?.Any() == true;
        }
    }
}
