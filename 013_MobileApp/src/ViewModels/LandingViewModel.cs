/*
 * Drives the landing page. LoadDataAsync reads the stored full name and the overdue matches,
 * wrapping each match in a MatchViewModel. Setting OverdueMatches also raises the derived
 * properties, so the view switches between the single-match card and the several-matches link with
 * no further calls. Each command is created on first read and then kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MobileApp.Contracts.Services;
using MobileApp.Helpers;
using MobileApp.Services;
using MobileApp.ViewModels.Base;
using Xamarin.Forms;

namespace MobileApp.ViewModels
{
    /// <summary>
    /// The dashboard: a welcome, the main navigation and the matches whose reports are overdue
    /// (one is opened directly, several through the reports listing).
    /// </summary>
    public class LandingViewModel : AppViewModelBase
    {
        private readonly IMatchReportsService _matchesService;
        private string _fullName;
        private List<MatchViewModel> _overdueMatches = new List<MatchViewModel>();
        private Command _navigateToMatchReports;
        private Command _navigateToFixtures;
        private Command _navigateToArchives;
        private Command _viewSingleOverdueCmd;
        private Command _viewMultipleOverdueCmd;

        public LandingViewModel(IMatchReportsService matchesService)
        {
            _matchesService = matchesService;
        }

        /// <summary>
        /// While true, an unauthorized reply to the overdue check does not send the user back to
        /// login (set for the landing page opened right after login).
        /// </summary>
        public bool SuppressUnauthorizedError { get; set; }

        public string FullName
        {
            get => _fullName;
            set => Set(() => FullName, ref _fullName, value);
        }

        public List<MatchViewModel> OverdueMatches
        {
            get => _overdueMatches;
            set
            {
                // Null becomes an empty list, so the derived properties never see null. After null
                // or a failed load, the count is 0 and both Show flags are false.
                Set(() => OverdueMatches, ref _overdueMatches, value ?? new List<MatchViewModel>());
                RaisePropertyChanged(() => OverdueMatch);
                RaisePropertyChanged(() => NumOverdueReports);
                RaisePropertyChanged(() => ShowOverdueMatch);
                RaisePropertyChanged(() => ShowMultipleOverdueMatches);
            }
        }

        /// <summary>
        /// Null when nothing is overdue; with one match, it is the match ViewSingleOverdueCmd
        /// opens.
        /// </summary>
        public MatchViewModel OverdueMatch => _overdueMatches.FirstOrDefault();

        public int NumOverdueReports => _overdueMatches.Count;

        public bool ShowOverdueMatch => NumOverdueReports == 1;

        public bool ShowMultipleOverdueMatches => NumOverdueReports > 1;

        public Command NavigateToMatchReports => _navigateToMatchReports ?? (_navigateToMatchReports = CreateNavCmd(NavigationHelper.ReportsListingViewKey));

        public Command NavigateToFixtures => _navigateToFixtures ?? (_navigateToFixtures = CreateNavCmd(NavigationHelper.FixtureScheduleViewKey));

        public Command NavigateToArchives => _navigateToArchives ?? (_navigateToArchives = CreateNavCmd(NavigationHelper.ReportArchiveViewKey));

        /// <summary>
        /// The null check makes the command do nothing when no match is loaded.
        /// </summary>
        public Command ViewSingleOverdueCmd => _viewSingleOverdueCmd ?? (_viewSingleOverdueCmd = new Command(() => OverdueMatch?.NavigateToReport.Execute(null)));

        /// <summary>
        /// Opens the same listing page as NavigateToMatchReports, but through its own command
        /// instance.
        /// </summary>
        public Command ViewMultipleOverdueCmd => _viewMultipleOverdueCmd ?? (_viewMultipleOverdueCmd = CreateNavCmd(NavigationHelper.ReportsListingViewKey));

        public override async Task LoadDataAsync()
        {
            FullName = await Settings.Fullname();
            try
            {
                // The flag is passed on, so the service decides how an unauthorized reply is
                // handled.
                var matches = await _matchesService.GetReportOverdueMatches(SuppressUnauthorizedError);
                OverdueMatches = matches.Select(m => new MatchViewModel(m)).ToList();
            }
            catch (Exception ex)
            {
                // Any failure the service lets through is handled here and leaves the list empty,
                // so the page still shows its name and navigation.
                ExceptionHelper.Handle(ex, "Error loading overdue matches");
                OverdueMatches = null;
            }
        }

        /// <summary>
        /// Empties the name and the list; through the setter, the count and both flags reset as
        /// well.
        /// </summary>
        public override void ResetAllData()
        {
            FullName = null;
            OverdueMatches = null;
        }
    }
}
