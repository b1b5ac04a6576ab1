/*
 * Summary of one report on a match: its name, its status and the type and unique ids used to load
 * it.
 */
using MobileApp.Contracts.Enums;

namespace MobileApp.Contracts.Models
{
    public interface IMatchReportPreviewModel
    {
        string ReportName { get; set; }
        ReportStatus ReportStatus { get; set; }
        string ReportUniqueId { get; set; }
        string ReportTypeId { get; set; }
    }
}
