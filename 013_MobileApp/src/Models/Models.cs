/*
 * Plain data classes for matches, users, log entries and menu rows, plus the request and template
 * types the views pass around. The match and user classes are what ConcreteTypeContractResolver
 * builds for their interfaces when API replies are read. Log is what LogRepository writes as one
 * JSON line and reads back.
 */
using System;
using System.Collections.Generic;
using MobileApp.Contracts.Enums;
using MobileApp.Contracts.Models;

namespace MobileApp.Models
{
    public class MatchModel : IMatchModel
    {
        public Guid MatchId { get; set; }
        public ReportStatus ReportStatus { get; set; }
        public string Team1Name { get; set; }
        public string Team2Name { get; set; }
        public DateTime DateStart { get; set; }
        public DateTime DateEnd { get; set; }
        public bool? IsTeam1 { get; set; }
        /// <summary>
        /// Filled with MatchReportPreviewModel items, because the resolver maps the list's
        /// interface item type.
        /// </summary>
        public List<IMatchReportPreviewModel> MatchReports { get; set; }
    }

    public class MatchReportPreviewModel : IMatchReportPreviewModel
    {
        public string ReportName { get; set; }
        public ReportStatus ReportStatus { get; set; }
        public string ReportUniqueId { get; set; }
        public string ReportTypeId { get; set; }
    }

    public class User : IUser
    {
        public string UserLoginName { get; set; }
        public string UserFirstName { get; set; }
        public string UserLastName { get; set; }
        public string UserEmail { get; set; }
        /// <summary>
        /// Starts empty, so a user read from a reply without roles still has a list to enumerate.
        /// </summary>
        public List<string> Roles { get; set; } = new List<string>();
        /// <summary>
        /// The trim removes the joining space when a part is missing. A user with only a first name
        /// gets just that name, and with neither name gets an empty string.
        /// </summary>
        public string FullName => $"{UserFirstName} {UserLastName}".Trim();
    }

    public class Log : ILog
    {
        public int LogId { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Kept as text; LogRepository writes it in local time to the millisecond.
        /// </summary>
        public string Timestamp { get; set; }
    }

    /// <summary>
    /// A menu row; NavigationAction runs when the row names no page key.
    /// </summary>
    public class MenuItem : IMenuItem
    {
        public string Icon { get; set; }
        public string DisplayName { get; set; }
        public string NavigationPageKey { get; set; }
        public bool IsTabletOnly { get; set; }
        public bool IsPhoneOnly { get; set; }
        public bool IsModalDialog { get; set; }
        public Func<string> DynamicNavigationPageKey { get; set; }
        public Action NavigationAction { get; set; }
    }

    /// <summary>
    /// Opens one chosen report of a match on the match report page.
    /// </summary>
    public class ReportLoadRequest
    {
        public Guid MatchId { get; set; }
        public string ReportTypeId { get; set; }
        public string ReportUniqueId { get; set; }
    }

    /// <summary>
    /// The row template the report listing chose for a question.
    /// </summary>
    public enum ListingDataTemplateType
    {
        Unknown,
        Text,
        Number,
        MultiChoiceDropdown,
        MultiChoiceRadioButtons,
        Modal
    }
}
