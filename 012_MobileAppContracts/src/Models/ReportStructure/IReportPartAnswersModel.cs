/*
 * The answers for one report part, keyed by the same type and ids as the part, and sent as a list
 * on save.
 */
using System.Collections.Generic;

namespace MobileApp.Contracts.Models.ReportStructure
{
    public interface IReportPartAnswersModel
    {
        string ReportType { get; set; }   //Observation | Graphics | Presentation
        int? ReportId { get; set; }
        string ReportUniqueId { get; set; }
        List<IReportAnswerModel> Answers { get; set; }
    }
}
