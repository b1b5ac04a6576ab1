/*
 * One part of a report, named and typed, holding its sections and the ids that saved answers use
 * to match back to it.
 */
using System.Collections.Generic;

namespace MobileApp.Contracts.Models
{
    public interface IReportStructureModel
    {
        string Name { get; set; }
        List<IReportSectionModel> ReportSections { get; set; }
        string ReportType { get; set; }     // Observation | Graphics | Presentation
        int? ReportId { get; set; }
        string ReportUniqueId { get; set; }
    }
}
