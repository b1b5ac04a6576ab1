/*
 * Describes one question part of a report as read from JSON, together with the condition that
 * controls its visibility. Its interface-typed members carry converter attributes so Json.NET
 * builds ElementOptionModel and VisibilityConditionModel instances behind them.
 */
using System;
using System.Collections.Generic;
using MobileApp.Contracts.Enums;
using MobileApp.Contracts.Models;
using Newtonsoft.Json;
using MobileApp.Models.Deserialization;
using MobileApp.Contracts.Models.ReportStructure;

namespace MobileApp.Models.ReportStructure
{
    public class ReportQuestionPartModel : IReportQuestionPartModel
    {
        public int Index { get; set; }
        public string Question { get; set; }
        public string LowestValueLabel { get; set; }
        public string HighestValueLabel { get; set; }
        /// <summary>
        /// The options array is read as ElementOptionModel items and exposed as an interface list;
        /// a JSON null leaves Options null.
        /// </summary>
        [JsonConverter(typeof(ConcreteListTypeConverter<ElementOptionModel, IElementOptionModel>))]
        public List<IElementOptionModel> Options { get; set; }
        public ReportQuestionType MobileQuestionType { get; set; }
        public bool IsRequired { get; set; }
        public string LinkingQuestionId { get; set; }
        /// <summary>
        /// A VisibilityConditionModel is created and then populated from the object; a JSON null
        /// gives null.
        /// </summary>
        [JsonConverter(typeof(ConcreteTypeConverter<VisibilityConditionModel>))]
        public IVisibilityConditionModel VisibilityCondition { get; set; }
        public Guid? QuestionPartId { get; set; }
    }

    public class VisibilityConditionModel : IVisibilityConditionModel
    {
        public string QuestionId { get; set; }
        public int OptionId { get; set; }
    }
}
