/*
 * Maps contract interfaces to the model classes that implement them, so Json.NET can build real
 * objects where a reply declares only an interface. RepositoryBase puts this resolver in its
 * shared settings, so every reply it reads goes through this map, including interfaces nested deep
 * inside lists and members.
 */
using System;
using System.Collections.Generic;
using MobileApp.Contracts.Models;
using MobileApp.Contracts.Models.ReportStructure;
using MobileApp.Models.ReportStructure;
using Newtonsoft.Json.Serialization;

namespace MobileApp.Models.Deserialization
{
    /// <summary>
    /// Reads every contract interface as its model class, so API replies fill interface-typed
    /// members and lists. Writing is untouched: values are written as their own types.
    /// </summary>
    public class ConcreteTypeContractResolver : DefaultContractResolver
    {
        /// <summary>
        /// Static, so all resolver instances share one map. An interface with no entry here keeps
        /// its own contract instead of being swapped for a class.
        /// </summary>
        static readonly Dictionary<Type, Type> ConcreteTypes = new Dictionary<Type, Type>
        {
            { typeof(IReportModel), typeof(ReportModel) },
            { typeof(IReportStructureModel), typeof(ReportStructureModel) },
            { typeof(IReportSectionModel), typeof(ReportSectionModel) },
            { typeof(IReportQuestionModel), typeof(ReportQuestionModel) },
            { typeof(IReportQuestionPartModel), typeof(ReportQuestionPartModel) },
            { typeof(IVisibilityConditionModel), typeof(VisibilityConditionModel) },
            { typeof(IElementOptionModel), typeof(ElementOptionModel) },
            { typeof(IReportAnswerModel), typeof(ReportAnswerModel) },
            { typeof(IReportAnswerPartModel), typeof(ReportAnswerPartModel) },
            { typeof(IReportSaveResponse), typeof(ReportSaveResponse) },
            { typeof(IStringFieldModel), typeof(StringFieldModel) },
            { typeof(IInternalReportLink), typeof(InternalReportLink) },
            { typeof(ICalculatedPitchRating), typeof(CalculatedPitchRating) },
            { typeof(IMatchModel), typeof(MatchModel) },
            { typeof(IMatchReportPreviewModel), typeof(MatchReportPreviewModel) },
            { typeof(IUser), typeof(User) },
        };

        public override JsonContract ResolveContract(Type type)
        {
            // Types not in the map, such as List<IMatchModel> itself, pass through unchanged. The
            // list's item type is resolved by its own call, where IMatchModel is swapped for
            // MatchModel.
            return base.ResolveContract(ConcreteTypes.TryGetValue(type, out var concrete) ? concrete : type);
        }
    }
}
