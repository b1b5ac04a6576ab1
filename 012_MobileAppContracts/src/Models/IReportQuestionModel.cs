/*
 * One question inside a report section, with its text, the options or nested sub-questions that
 * shape the input, the saved answer and the input type that decides how it is shown.
 */
using System.Collections.Generic;
using MobileApp.Contracts.Enums;
using MobileApp.Contracts.Models.ReportStructure;

namespace MobileApp.Contracts.Models
{
    public interface IReportQuestionModel
    {
        int QuestionId { get; set; }
        int ElementSetId { get; set; }
        string UniqueId { get; set; }
        string Code { get; set; }
        string Question { get; set; }
        string Description { get; set; }
        string DuplicateLabel { get; set; }
        IStringFieldModel ExternalInfoLink { get; set; }
        string LowestValueLabel { get; set; }
        string HighestValueLabel { get; set; }
        List<IElementOptionModel> Options { get; set; }
        List<IReportQuestionPartModel> NestedQuestions { get; set; }
        List<List<IReportAnswerPartModel>> NestedAnswers { get; set; }
        IReportAnswerModel Answer { get; set; }
        ReportQuestionType MobileQuestionType { get; set; }
        
        bool IsReadonly { get; set; }
        
        bool IsPitchRatingQuestion { get; set; }

        /// <summary>
        /// Ids of the other questions whose answers feed the pitch rating calculation when this is
        /// a pitch rating question.
        /// </summary>
        List<int> PitchRatingCalculationQuestionsIds { get; set; }

        /// <summary>
        /// Nullable, so a requirement that was never set stays apart from an explicit false.
        /// </summary>
        bool? IsRequired { get; set; }
    }
}
