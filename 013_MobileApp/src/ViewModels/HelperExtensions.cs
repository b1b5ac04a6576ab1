/*
 * Matches a report structure to an answer set when ReportId, ReportType and ReportUniqueId all
 * agree. Two nulls count as equal, and strings compare ordinally, so case matters.
 */
using MobileApp.Contracts.Models;
using MobileApp.Contracts.Models.ReportStructure;
using System;

namespace MobileApp.ViewModels
{
    public static class HelperExtensions
    {
        public static bool EqualsAnswer(this IReportStructureModel model, IReportPartAnswersModel answerModel)
        {
            // A null on only one side never matches.
            if ((model.ReportId == null && answerModel.ReportId == null || model.ReportId == answerModel.ReportId)
                && (model.ReportType == null && answerModel.ReportType == null || model.ReportType?.Equals(answerModel.ReportType, StringComparison.Ordinal) == true)
                && (model.ReportUniqueId == null && answerModel.ReportUniqueId == null || model.ReportUniqueId?.Equals(answerModel.ReportUniqueId, StringComparison.Ordinal) == true))
                return true;
            return false;
        }
    }
}
