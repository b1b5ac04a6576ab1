/*
 * A match with its two teams, start and end times, its overall report status and previews of the
 * reports attached to it.
 */
using System;
using System.Collections.Generic;
using MobileApp.Contracts.Enums;

namespace MobileApp.Contracts.Models
{
    public interface IMatchModel
    {
        Guid MatchId { get; set; }
        ReportStatus ReportStatus { get; set; }
        string Team1Name { get; set; }
        string Team2Name { get; set; }
        DateTime DateStart { get; set; }
        DateTime DateEnd { get; set; }
        bool? IsTeam1 { get; set; }
        List<IMatchReportPreviewModel> MatchReports { get; set; }
    }
}
