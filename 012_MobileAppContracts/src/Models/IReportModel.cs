/*
 * A full match report as loaded for display or editing: its parts, each holding sections, plus the
 * match, completion and read-only flags.
 */
using System;
using System.Collections.Generic;

namespace MobileApp.Contracts.Models
{
    public interface IReportModel
    {
        List<IReportStructureModel> ReportParts { get; set; }

        Guid MatchId { get; set; }

        int? ReportId { get; set; }

        bool IsCompleted { get; set; }
        bool IsReadonly { get; set; }

        string ReportName { get; set; }
        string Description { get; set; }

        IStringFieldModel ExternalLink { get; set; }

        IMatchModel Match { get; set; }
    }
}
