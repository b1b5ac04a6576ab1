/*
 * Points to another report by report type and match id, with a title and link text.
 */
using System;

namespace MobileApp.Contracts.Models
{
    public interface IInternalReportLink
    {
        string ReportType { get; set; }
        Guid MatchId { get; set; }
        string Title { get; set; }
        string LinkText { get; set; }
    }
}
