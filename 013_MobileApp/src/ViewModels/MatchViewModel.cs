/*
 * Wraps a single match model for display, deriving name, status, date and button text from it. It
 * also offers commands that navigate to the match report screen. Every derived property reads the
 * stored model, and all but StatusText dereference it without a null check, so a model is expected
 * from the constructor onwards.
 */
using MobileApp.Contracts.Enums;
using MobileApp.Contracts.Models;
using MobileApp.Helpers;
using MobileApp.Models;
using MobileApp.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace MobileApp.ViewModels
{
    public class MatchViewModel : AppViewModelBase
    {
        private IMatchModel _match = null;
        public IMatchModel Match
        {
            get { return _match; }
            set
            {
                // These derived properties read the model, so they are re-raised whenever it is
                // replaced.
                Set(() => Match, ref _match, value);
                RaisePropertyChanged(() => StatusText);
                RaisePropertyChanged(() => MatchName);
                RaisePropertyChanged(() => MatchDateDescription);
            }
        }

        public MatchViewModel(IMatchModel match)
        {
            Match = match;
        }

        public void UpdateStatus(ReportStatus newStatus)
        {
            // This changes the model object in place rather than replacing it, so the Match setter
            // does not run and only StatusText is re-raised.
            Match.ReportStatus = newStatus;
            RaisePropertyChanged("StatusText");
        }

        public string StatusText => _match?.ReportStatus.ToFriendlyString();

        public string MatchName => _match.Team1Name + " v " + _match.Team2Name;
        public FormattedString FormattedMatchName
        {
            get
            {
                var formatted = new FormattedString();
                // When IsTeam1 has a value, exactly one team name is bold: Team1 when true, Team2
                // when false. With no value, the whole "Team1 v Team2" text is bold.
                if (_match.IsTeam1 != null)
                {
                    formatted.Spans.Add(new Span { Text = _match.Team1Name, FontAttributes = _match.IsTeam1.Value ? FontAttributes.Bold : FontAttributes.None });
                    formatted.Spans.Add(new Span { Text = " v " });
                    formatted.Spans.Add(new Span { Text = _match.Team2Name, FontAttributes = _match.IsTeam1.Value ? FontAttributes.None : FontAttributes.Bold });
                }
                else
                {
                    formatted.Spans.Add(new Span { Text = MatchName, FontAttributes = FontAttributes.Bold });

                }
                return formatted;
            }
        }


        public string Team1Name => _match.Team1Name;

        public string Team2Name => _match.Team2Name;

        public string ViewReportButtonText => _match.ReportStatus == ReportStatus.Completed ? "View Report" : "Complete Report";

        public bool HasMultipleReports => _match.MatchReports?.Any() == true;
        public List<IMatchReportPreviewModel> MatchReports => _match.MatchReports;

        public bool ShowBasicInfo { get; set; }

        public string MatchDateDescription
        {
            get
            {
                // An unset start date yields an empty description.
                if (_match.DateStart == default(DateTime)) return string.Empty;

                // A start at hour 0 is treated as having no time, so no time is appended.
                var timeFormat = _match.DateStart.Hour == 0 ? string.Empty : " h:mm tt";
                var dateFormat = "ddd d MMM";
                // The year is added only when the start falls outside the current year.
                var yearDateFormat = _match.DateStart.Year == DateTime.Now.Year ? dateFormat : "ddd d MMM yyy";

                // An end date matters only when it falls on a different day from the start. In
                // that case the start gets its time but never a year, and the end gets the year
                // rule but no time, giving the shape "ddd d MMM h:mm tt - ddd d MMM".
                if (_match.DateEnd != default(DateTime))
                {
                    //match has dates on different days
                    if (_match.DateStart.Date != _match.DateEnd.Date)
                        return _match.DateStart.ToString(dateFormat + timeFormat) + " - " + _match.DateEnd.ToString(yearDateFormat);
                }
                return _match.DateStart.ToString(yearDateFormat + timeFormat) ?? "";
            }
        }

        private Command _navigationReportCmd;
        public Command NavigateToReport
        {
            // This navigates with the bare MatchId. NavigateToSpecificReport instead sends a
            // ReportLoadRequest naming the report type and unique id of the chosen preview.
            get { return _navigationReportCmd ?? (_navigationReportCmd = new Command(() => NavigationHelper.NavigateTo("matchReport", Match.MatchId))); }
        }

        private Command<IMatchReportPreviewModel> _navigationSpecificReportCmd;
        public Command<IMatchReportPreviewModel> NavigateToSpecificReport
        {
            get { return _navigationSpecificReportCmd ?? (_navigationSpecificReportCmd = new Command<IMatchReportPreviewModel>(param => NavigateToMatchReport(param))); }
        }

        private void NavigateToMatchReport(IMatchReportPreviewModel model)
        {
            NavigationHelper.NavigateTo("matchReport",
                new ReportLoadRequest
                {
                    MatchId = Match.MatchId,
                    ReportTypeId = model.ReportTypeId,
                    ReportUniqueId = model.ReportUniqueId
                });
        }
    }
}
