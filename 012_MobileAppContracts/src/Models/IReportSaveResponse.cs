/*
 * Outcome of a save: a success flag, a message for either result and the report status after the
 * save.
 */
using MobileApp.Contracts.Enums;

namespace MobileApp.Contracts.Models
{
    public interface IReportSaveResponse
    {
        bool SaveSuccessful { get; set; }
        string SuccessMsg { get; set; }
        string ErrorMsg { get; set; }
        ReportStatus ReportStatus { get; set; }
    }
}
