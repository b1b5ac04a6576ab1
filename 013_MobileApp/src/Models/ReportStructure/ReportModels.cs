/*
 * Model classes for a report's structure, its answers and the save reply, as exchanged with the
 * API. The tree runs report, report parts, sections, questions. Each question carries its options,
 * its nested question parts and its answer, and nested answers are held as a list of lists of
 * parts. Reading fills every interface-typed member through ConcreteTypeContractResolver's map.
 * ReportPartAnswersModel has no entry in that map.
 */
using System;
using System.Collections.Generic;
using MobileApp.Contracts.Enums;
using MobileApp.Contracts.Models;
using MobileApp.Contracts.Models.ReportStructure;

namespace MobileApp.Models.ReportStructure
{
    /// <summary>
    /// A whole report as the API returns it; the interface-typed members are filled with the
    /// classes below by ConcreteTypeContractResolver.
    /// </summary>
    public class ReportModel : IReportModel
    {
        public List<IReportStructureModel> ReportParts { get; set; }
        public Guid MatchId { get; set; }
        public int? ReportId { get; set; }
        public bool IsCompleted { get; set; }
        public bool IsReadonly { get; set; }
        public string ReportName { get; set; }
        public string Description { get; set; }
        public IStringFieldModel ExternalLink { get; set; }
        /// <summary>
        /// Built as MatchModel, from the match classes in Models, through the same map.
        /// </summary>
        public IMatchModel Match { get; set; }
    }

    public class ReportStructureModel : IReportStructureModel
    {
        public string Name { get; set; }
        /// <summary>
        /// Each section in the list is read as ReportSectionModel, and its questions as
        /// ReportQuestionModel, so the whole tree is concrete after reading.
        /// </summary>
        public List<IReportSectionModel> ReportSections { get; set; }
        public string ReportType { get; set; }
        public int? ReportId { get; set; }
        public string ReportUniqueId { get; set; }
    }

    public class ReportSectionModel : IReportSectionModel
    {
        public int SectionId { get; set; }
        public string SectionName { get; set; }
        public string ShortLabel { get; set; }
        public string Description { get; set; }
        public string Guidelines { get; set; }
        public bool IncludeInCalculation { get; set; }
        public List<IReportQuestionModel> Questions { get; set; }
        public int Order { get; set; }
        public IInternalReportLink InternalReportLink { get; set; }
        public IStringFieldModel ExternalReportLink { get; set; }
    }

    public class ReportQuestionModel : IReportQuestionModel
    {
        public int QuestionId { get; set; }
        public int ElementSetId { get; set; }
        public string UniqueId { get; set; }
        public string Code { get; set; }
        public string Question { get; set; }
        public string Description { get; set; }
        public string DuplicateLabel { get; set; }
        public IStringFieldModel ExternalInfoLink { get; set; }
        public string LowestValueLabel { get; set; }
        public string HighestValueLabel { get; set; }
        /// <summary>
        /// Starts as an empty list, so a question whose reply leaves out options still has a list
        /// to enumerate and bind.
        /// </summary>
        public List<IElementOptionModel> Options { get; set; } = new List<IElementOptionModel>();
        public List<IReportQuestionPartModel> NestedQuestions { get; set; }
        /// <summary>
        /// Both nested lists are read with ReportAnswerPartModel items. The outer list groups
        /// parts, and each inner list holds one group of answer parts for the nested questions.
        /// </summary>
        public List<List<IReportAnswerPartModel>> NestedAnswers { get; set; }
        /// <summary>
        /// Read as ReportAnswerModel, or left null when the reply carries no answer.
        /// </summary>
        public IReportAnswerModel Answer { get; set; }
        public ReportQuestionType MobileQuestionType { get; set; }
        public bool IsReadonly { get; set; }
        public bool IsPitchRatingQuestion { get; set; }
        public List<int> PitchRatingCalculationQuestionsIds { get; set; }
        /// <summary>
        /// Nullable, so a reply without this field leaves it null rather than false.
        /// </summary>
        public bool? IsRequired { get; set; }
    }

    /// <summary>
    /// Shown by the pickers through ToString, so an option reads as its label.
    /// </summary>
    public class ElementOptionModel : IElementOptionModel
    {
        public int OptionId { get; set; }
        public string Label { get; set; }
        public int Value { get; set; }
        public int Order { get; set; }
        public string GroupName { get; set; }

        /// <summary>
        /// A null Label makes the option show as null text.
        /// </summary>
        public override string ToString() => Label;
    }

    public class ReportAnswerModel : IReportAnswerModel
    {
        public int? QuestionResponseId { get; set; }
        public int? ReportId { get; set; }
        public int QuestionId { get; set; }
        public string UniqueId { get; set; }
        public int OptionId { get; set; }
        public string OptionGroupName { get; set; }
        public string Comments { get; set; }
        /// <summary>
        /// Same list-of-lists shape as NestedAnswers on the question, read with
        /// ReportAnswerPartModel items.
        /// </summary>
        public List<List<IReportAnswerPartModel>> AnswerParts { get; set; }
    }

    /// <summary>
    /// QuestionPartId names the nested question the part answers.
    /// </summary>
    public class ReportAnswerPartModel : IReportAnswerPartModel
    {
        public string AnswerText { get; set; }
        public int OptionId { get; set; }
        public int Index { get; set; }
        /// <summary>
        /// Nullable, so a part sent without a question part id stays null.
        /// </summary>
        public Guid? QuestionPartId { get; set; }
    }

    /// <summary>
    /// The answers of one report part sent on save; IsCompleted stays null unless the report is
    /// being completed.
    /// </summary>
    public class ReportPartAnswersModel : IReportPartAnswersModel
    {
        public string ReportType { get; set; }
        public int? ReportId { get; set; }
        public string ReportUniqueId { get; set; }
        public bool? IsCompleted { get; set; }
        /// <summary>
        /// Items are declared by interface. On writing, each one is written as its runtime type,
        /// since the resolver only changes reading.
        /// </summary>
        public List<IReportAnswerModel> Answers { get; set; }
    }

    public class ReportSaveResponse : IReportSaveResponse
    {
        /// <summary>
        /// SuccessMsg and ErrorMsg travel alongside the flag; the class itself does not check that
        /// they agree with it.
        /// </summary>
        public bool SaveSuccessful { get; set; }
        public string SuccessMsg { get; set; }
        public string ErrorMsg { get; set; }
        public ReportStatus ReportStatus { get; set; }
    }

    public class StringFieldModel : IStringFieldModel
    {
        public string Label { get; set; }
        public string Value { get; set; }
        public bool Authorize { get; set; }
    }

    public class InternalReportLink : IInternalReportLink
    {
        public string ReportType { get; set; }
        public Guid MatchId { get; set; }
        public string Title { get; set; }
        public string LinkText { get; set; }
    }
}
