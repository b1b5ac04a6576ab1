/*
 * One nested sub-question within a question, with its own input type, options, value labels and
 * required flag, plus an optional condition on another question's answer that controls whether it
 * shows.
 */
using System;
using System.Collections.Generic;
using MobileApp.Contracts.Enums;

namespace MobileApp.Contracts.Models.ReportStructure
{
    public interface IReportQuestionPartModel
    {
        int Index { get; set; }
        string Question { get; set; }
        string LowestValueLabel { get; set; }
        string HighestValueLabel { get; set; }
        List<IElementOptionModel> Options { get; set; }
        ReportQuestionType MobileQuestionType { get; set; }
        bool IsRequired { get; set; }

        string LinkingQuestionId { get; set; }
        IVisibilityConditionModel VisibilityCondition { get; set; }
        Guid? QuestionPartId { get; set; }
    }
}
