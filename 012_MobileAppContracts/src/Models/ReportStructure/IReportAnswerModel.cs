/*
 * The answer to one question: a chosen option, comments and, for nested questions, grouped answer
 * parts, with nullable response and report ids.
 */
using System.Collections.Generic;

namespace MobileApp.Contracts.Models.ReportStructure
{
    public interface IReportAnswerModel
    {
        int? QuestionResponseId { get; set; }
        int? ReportId { get; set; }
        int QuestionId { get; set; }
        string UniqueId { get; set; }
        int OptionId { get; set; }
        string OptionGroupName { get; set; }
        string Comments { get; set; }
        List<List<IReportAnswerPartModel>> AnswerParts { get; set; }
    }
}
